using System.Collections;
using UnityEngine;

/// <summary>
/// A zombie's attack. atkShow hits the other zombie at once, then once every atkCD seconds while
/// this one may attack and the other is still up, of another horde and within atkDist.
/// </summary>
public class atk : MonoBehaviour
{
    [HideInInspector]
    public int zombieNum;
    [HideInInspector]
    public Transform target;
    [HideInInspector]
    public float atkCount;
    [HideInInspector]
    public bool unAtk;
    public float atkCD = 1;
    public float atkDist = 1.5f;

    public void atkShow(GameObject other)
    {
        StartCoroutine(waitAtk(other.GetComponent<zombie>()));
    }
    IEnumerator waitAtk(zombie other)
    {
        WaitForSeconds wait = new WaitForSeconds(atkCD);
        while (!unAtk && other && !other.dieDO && !other.recoverDO && other.target != target && Vector3.Distance(other.transform.position, transform.position) <= atkDist)
        {
            other.zombieHit(atkCount, target);
            yield return wait;
        }
    }
}
