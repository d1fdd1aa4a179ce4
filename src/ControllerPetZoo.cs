using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// A zombie's mover: its NavMeshAgent walks it to the point that zombie gives.
/// </summary>
public class ControllerPetZoo : MonoBehaviour
{
    public NavMeshAgent agent;

    public void SetDestination(Vector3 point)
    {
        agent.SetDestination(point);
    }
}
