using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The label over a rival leader: shows nameText in its child Text and stays above parentObj.
/// </summary>
public class name : MonoBehaviour
{
    [HideInInspector]
    public string nameText;
    [HideInInspector]
    public Transform parentObj;
    public float height = 3;

    void Start()
    {
        GetComponentInChildren<Text>().text = nameText;
    }
    void Update()
    {
        if (parentObj)
        {
            transform.position = parentObj.position + new Vector3(0, height, 0);
        }
    }
}
