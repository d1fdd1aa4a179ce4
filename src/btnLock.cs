using System.Collections;
using UnityEngine;

/// <summary>
/// A button's cooldown. Cooldown seconds after begin() it gives gameManage the button named
/// btnName back.
/// </summary>
public class btnLock : MonoBehaviour
{
    [HideInInspector]
    public string btnName;
    [HideInInspector]
    public float Cooldown;

    public void begin()
    {
        StartCoroutine(waitCooldown());
    }
    IEnumerator waitCooldown()
    {
        // gameManage sets btnName and Cooldown right after begin(), so they are read a frame later.
        yield return null;
        yield return new WaitForSeconds(Cooldown);
        gameManage manage = GameObject.FindGameObjectWithTag("gameManage").GetComponent<gameManage>();
        if (btnName == "btnRecover")
        {
            manage.btnRecoverDO = true;
        }
        else if (btnName == "btnAddZombie")
        {
            manage.btnAddZombieDO = true;
        }
    }
}
