/*
 * Draws a floating health bar above its object while a flag is on. hit lowers HP and recover does
 * not; both turn the flag on and start a three-second timer, except a hit that empties HP, which
 * hides the bar. A shared counter makes only the last pending timer turn the flag off. OnGUI sizes
 * the bar from the full health captured just after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HPshow : MonoBehaviour
{
    [HideInInspector]
    public bool isPlayer;
    GameObject cameraOBJ;
    [HideInInspector]
    public float HP = 100;//为player、zombie、enemy初始化血量（确保在生成时血量数值足够）
    float HPAll;
    public Texture2D blood_red;
    public Texture2D blood_green;
    public Texture2D blood_black;
    private bool bloodPlayDO;
    int bloodPlayCount;
    // Start is called before the first frame update
    void Start()
    {
        cameraOBJ = GameObject.FindGameObjectWithTag("MainCamera");
        StartCoroutine(waitHP());
    }
    /// <summary>
    /// HPAll takes the value of HP 0.1 s after Start, so an HP that other code sets within that
    /// window counts as full health.
    /// </summary>
    IEnumerator waitHP()
    {
        yield return new WaitForSeconds(0.1f);
        HPAll = HP;
    }
    public void hit(float HPdown)
    {
        HP -= HPdown;
        if (HP <= 0)
        {
            HP = 0;
            bloodPlayDO = false;
        }
        else
        {
            bloodPlayDO = true;
            StartCoroutine(waitBloodPlay());
        }
    }
    IEnumerator waitBloodPlay()
    {
        // Example: hits at 0 s and 2 s raise the count to 2. At 3 s it drops to 1 and the bar
        // stays; at 5 s it reaches 0 and the bar hides.
        bloodPlayCount++;
        yield return new WaitForSeconds(3);
        // Only the timer of the latest hit or recover hides the bar.
        bloodPlayCount--;
        if (bloodPlayCount == 0)
        {
            bloodPlayDO = false;
        }
    }
    public void recover()
    {
        bloodPlayDO = true;
        StartCoroutine(waitBloodPlay());
    }
    private void OnGUI()
    {
        if (bloodPlayDO)
        {
            Vector3 WorldPosition = new Vector3(transform.position.x, transform.position.y + 2, transform.position.z);
            Vector2 ScreenPosition = cameraOBJ.GetComponent<Camera>().WorldToScreenPoint(WorldPosition);
            // WorldToScreenPoint measures y from the bottom, but GUI rectangles measure it from
            // the top, so y is flipped.
            ScreenPosition = new Vector2(ScreenPosition.x, Screen.height - ScreenPosition.y);
            float bloodWidth = Screen.width * HPAll / 2 / 1280; //根据总血量的大小来调整血条的宽度，除2是为了设置总血量为1时血条不至于太弱小你可以自己调整
            float bloodHeight = bloodWidth / 10;//设置宽高比
            if (HP < 0)
            {
                HP = 0;
            }
            // Example: on a 1280-wide screen with HPAll 100, the bar is 50 px wide and 5 px high;
            // at HP 40, 20 px of it are filled.
            float realBlood = (bloodWidth * HP) / HPAll;//通过代码不停的改变绿色血条的宽度到达减血的视觉效果
            GUI.DrawTexture(new Rect(ScreenPosition.x - bloodWidth / 2, ScreenPosition.y - bloodHeight, bloodWidth, bloodHeight), blood_black);//黑色底图，写在外面则正常血条没有背景色
            if (isPlayer)
            {
                GUI.DrawTexture(new Rect(ScreenPosition.x - bloodWidth / 2, ScreenPosition.y - bloodHeight, realBlood, bloodHeight), blood_green);//绿色
            }
            else
            {
                GUI.DrawTexture(new Rect(ScreenPosition.x - bloodWidth / 2, ScreenPosition.y - bloodHeight, realBlood, bloodHeight), blood_red);//红色
            }
        }
    }
}
