/*
 * Button handler that swaps ClickIn for main, then asks the runtime for a garbage collection.
 */
using UnityEngine;

public class InGame : MonoBehaviour
{
    public GameObject main;
    public GameObject ClickIn;

    public void OnClick()
    {
        ClickIn.gameObject.SetActive(false); //让ClickIn为false
        main.gameObject.SetActive(true); //让main为true
        System.GC.Collect(); // 垃圾回收
    }
}
