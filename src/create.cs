using UnityEngine;

/// <summary>
/// Keeps the arena stocked with people: one every createCD seconds at a random spot within range,
/// while peopleNum is under peopleMax. zombie lowers peopleNum when it turns a person.
/// </summary>
public class create : MonoBehaviour
{
    public static int peopleNum;
    public GameObject peopleObj;
    public int peopleMax;
    public float createCD;
    public float range;
    private float timeTemp;

    void Update()
    {
        if (Time.time > timeTemp && peopleNum < peopleMax)
        {
            timeTemp = Time.time + createCD;
            Vector3 pos = transform.position + new Vector3(Random.Range(-range, range), 0, Random.Range(-range, range));
            Instantiate(peopleObj, pos, Quaternion.identity);
            peopleNum++;
        }
    }
}
