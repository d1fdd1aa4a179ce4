using UnityEngine;

public class existTime : MonoBehaviour
{
    // Start is called before the first frame update
    public float eTime = 2f;
    /// <summary>
    /// Destroys this object eTime seconds after it starts, by default 2.
    /// </summary>
    void Start()
    {
        Destroy(gameObject, eTime);
    }
}
