/*
 * Runs a level. Start fills the reward, name and enemy-count tables, reads the saved level and
 * coins from PlayerPrefs, and spawns rivals at distinct walk points with distinct names and
 * colours, pairing each rival with an on-screen indicator. Each frame, Update turns those
 * indicators toward their rivals and shows their follower counts. Rivals call enemyDie as they
 * fall; the last call schedules the win panel and saves the coin reward and the next level, while
 * gameLose saves the coins and schedules the lose panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class gameManage : MonoBehaviour
{
    public Texture[] zombieColor;
    [HideInInspector]
    public int[] rewardLevel;
    [HideInInspector]
    public int[] enemyCountLevel;
    int enemyCountTemp;
    public int[] zombieCountLevel;
    public Text levelText;
    public GameObject[] zombieObj;
    public player playerScript;
    public GameObject gameWinUI;
    public GameObject gameLoseUI;
    public Text showText;
    public Text coinText;
    public Text overText;
    public Text rewardText;
    [HideInInspector]
    public string[] enemyName;
    public GameObject nameInUI;
    public List<GameObject> showui;
    public List<GameObject> otherPlayer;
    public Transform playerTar;
    public float btnRecoverCD;
    public float btnAddZombieCD;
    [HideInInspector]
    public string[] sceneName;
    public List<Color> TextColor;
    public GameObject controlTis;
    public GameObject playTis;
    int level;
    int levelTempZombieCount;
    int levelTempEnemyCount;
    int coinCount;
    [HideInInspector]
    public bool btnRecoverDO = true;
    [HideInInspector]
    public bool btnAddZombieDO = true;
    public int killZombieNum;
    GameObject[] zombies;
    WaitForSeconds ST = new WaitForSeconds(1.7f);
    string ShowT = "<color=#81C194FF><size=160>被击毁</size></color>";
    string OT1 = "只僵尸，成为了尸王!!!";
    string OT2 = "你击败了";
    /// <summary>
    /// Maps each spawned rival's name to a follower count. Dictionary.Add throws on a repeated key,
    /// so the names must be distinct.
    /// </summary>
    Dictionary<string, int> paiHang = new Dictionary<string, int>();
    void countCheck()
    {
        // Rewards grow by 20 per level, from 50 at level 1 up to 630 at level 30.
        rewardLevel = new int[31];
        rewardLevel[0] = 0;
        rewardLevel[1] = 50;
        rewardLevel[2] = 70;
        rewardLevel[3] = 90;
        rewardLevel[4] = 110;
        rewardLevel[5] = 130;
        rewardLevel[6] = 150;
        rewardLevel[7] = 170;
        rewardLevel[8] = 190;
        rewardLevel[9] = 210;
        rewardLevel[10] = 230;
        //------
        rewardLevel[11] = 250;
        rewardLevel[12] = 270;
        rewardLevel[13] = 290;
        rewardLevel[14] = 310;
        rewardLevel[15] = 330;
        rewardLevel[16] = 350;
        rewardLevel[17] = 370;
        rewardLevel[18] = 390;
        rewardLevel[19] = 410;
        rewardLevel[20] = 430;
        //------
        rewardLevel[21] = 450;
        rewardLevel[22] = 470;
        rewardLevel[23] = 490;
        rewardLevel[24] = 510;
        rewardLevel[25] = 530;
        rewardLevel[26] = 550;
        rewardLevel[27] = 570;
        rewardLevel[28] = 590;
        rewardLevel[29] = 610;
        rewardLevel[30] = 630;
        //------
        enemyName = new string[25];
        enemyName[0] = "朕好萌";
        enemyName[1] = "月色如水";
        enemyName[2] = "豆腐乳丶";
        enemyName[3] = "家庭煮夫";
        enemyName[4] = "各自安好";
        enemyName[5] = "温一壶老酒";
        enemyName[6] = "你不要过来啊";
        enemyName[7] = "面筋哥";
        enemyName[8] = "铁骨铮铮真香侠";
        enemyName[9] = "你选择了圣光";
        enemyName[10] = "保加利鸭妖王";
        //----
        enemyName[11] = "任性的辣条";
        enemyName[12] = "抢了辣条还想跑";
        enemyName[13] = "有种你过来啊";
        enemyName[14] = "撸讯曾说过";
        enemyName[15] = "浪荡摆渡人";
        enemyName[16] = "咖喱gay gay";
        enemyName[17] = "你居然在翔里下毒";
        enemyName[18] = "单身癌晚期";
        enemyName[19] = "叔叔给你糖吃";
        enemyName[20] = "北巷九命猫";
        //----
        enemyName[21] = "你是谁在哪谁打你";
        enemyName[22] = "画凉";
        enemyName[23] = "旅店老板";
        enemyName[24] = "掐指一算明天有雨";
        //----
        enemyCountLevel = new int[8];
        enemyCountLevel[0] = 9;
        enemyCountLevel[1] = 9;
        enemyCountLevel[2] = 9;
        enemyCountLevel[3] = 9;
        enemyCountLevel[4] = 9;
        enemyCountLevel[5] = 9;
        enemyCountLevel[6] = 9;
        enemyCountLevel[7] = 9;
    }
    void Start()
    {
        countCheck();
        level = PlayerPrefs.GetInt("level");
        // A missing key reads as 0, which is treated as a first run and saved as level 1.
        if (level == 0)
        {
            PlayerPrefs.SetInt("level", 1);
            level = 1;
        }
        coinCount = PlayerPrefs.GetInt("coin");
        coinText.text = "" + coinCount;
        GameObject[] enemyPoints = GameObject.FindGameObjectsWithTag("enemyWalkPoint");
        // Each table's index is clamped on its own, so a high saved level reads the last entry;
        // for example, level 12 with 8 enemy counts uses index 7.
        levelTempZombieCount = level;
        if (levelTempZombieCount >= zombieCountLevel.Length)
        {
            levelTempZombieCount = zombieCountLevel.Length - 1;
        }
        levelTempEnemyCount = level;
        if (levelTempEnemyCount >= enemyCountLevel.Length)
        {
            levelTempEnemyCount = enemyCountLevel.Length - 1;
        }
        int countT = 0;
        GameObject[] gos;
        for (int i = 0; i < enemyCountLevel[levelTempEnemyCount]; i++)
        {
            // The chosen walk point is deactivated at the end of each pass, and the tag search
            // finds only active objects, so no two rivals share a start point. This needs at least
            // as many walk points as rivals. The loop after this one reactivates every point
            // captured before it.
            gos = GameObject.FindGameObjectsWithTag("enemyWalkPoint");
            Transform Points = gos[UnityEngine.Random.Range(0, gos.Length)].transform;
            enemy _enemy = UnityEngine.Object.Instantiate((Resources.Load("enemyTarget") as GameObject), Points.position, Quaternion.identity).GetComponent<enemy>();
            _enemy.zombieObj = zombieObj;
            // The int overload excludes the upper bound, so a base count of 10 gives 8 to 11
            // followers.
            _enemy.zombieCount = UnityEngine.Random.Range(zombieCountLevel[levelTempZombieCount] - 2, zombieCountLevel[levelTempZombieCount] + 2);
            // The first zombieColor.Length rivals get textures in order, and any further rivals
            // reuse a random one.
            if (i >= zombieColor.Length)
            {
                _enemy.zombieColor = zombieColor[Random.Range(0, zombieColor.Length)];
            }
            else
            {
                _enemy.zombieColor = zombieColor[i];
            }
            _enemy.level = level;
            // With 25 names and 9 rivals, each slice holds 25 / 9 = 2 names, so rival i picks
            // index 2i or 2i+1; for example, rival 8 gets 16 or 17. The slices never overlap,
            // which keeps the names distinct for paiHang.
            int countStr = Mathf.FloorToInt(enemyName.Length / enemyCountLevel[levelTempEnemyCount]);
            _enemy.nameText = enemyName[Random.Range(i * countStr, i * countStr + countStr)];
            GameObject nameObj = Instantiate(nameInUI, nameInUI.transform.position, Quaternion.identity);
            nameObj.GetComponentInChildren<Text>().text = "  " + _enemy.nameText;
            int colorCount = Random.Range(0, TextColor.Count);
            nameObj.GetComponentInChildren<Text>().color = TextColor[colorCount];
            Color color = TextColor[colorCount];
            // Swapping the picked colour to the end and removing it there takes it out of the
            // pool, so later rivals draw other colours. TextColor must hold at least one entry per
            // rival.
            TextColor[colorCount] = TextColor[TextColor.Count - 1];
            TextColor[TextColor.Count - 1] = color;
            TextColor.Remove(TextColor[TextColor.Count - 1]);
            // Indicator countT gets the colour of the rival's name label and is handed to that
            // rival, which hides it in zombieDown.
            showui[countT].GetComponent<Image>().color = nameObj.GetComponentInChildren<Text>().color;
            _enemy.showUI = showui[countT];
            nameObj.SetActive(true);
            nameObj.transform.SetParent(nameInUI.transform.parent);
            nameObj.transform.localScale = new Vector3(1, 1, 1);
            _enemy.nameInUI = nameObj;
            paiHang.Add(_enemy.nameText, _enemy.zombieCountTemp);
            countT++;
            Points.gameObject.SetActive(false);
        }
        for (int i = 0; i < enemyPoints.Length; i++)
        {
            enemyPoints[i].SetActive(true);
        }
        playerScript.begin();
        // Update pairs otherPlayer[i] with showui[i] and reads its enemy component. The tag search
        // may return rivals in any order, so showui is put in the same order.
        gos = GameObject.FindGameObjectsWithTag("Player");
        foreach (GameObject go in gos)
        {
            if (go.name == "PlayerTarget")
            {
                continue;
            }
            // otherPlayer.Count serves as the slot index, so this assumes the list starts empty
            // and that every other Player-tagged object carries an enemy component.
            showui[otherPlayer.Count] = go.GetComponent<enemy>().showUI;
            otherPlayer.Add(go);
        }
        enemyCountTemp = enemyCountLevel[levelTempEnemyCount];
    }
    public void btnRestart()
    {
        // Static counters and timeScale survive a scene load, so they are reset for the new run.
        Time.timeScale = 1;
        NativeClass.HideBanner(BannerLocation.HomeBanner);
        SceneManager.LoadScene("game");
        create.peopleNum = 0;
        player.zombieCountTemp = 0;
    }
    public void btnPause()
    {
        Time.timeScale = 0;
    }
    public void btnResume()
    {
        Time.timeScale = 1;
    }
    public void btnMain()
    {
        Time.timeScale = 1;
        NativeClass.HideBanner(BannerLocation.HomeBanner);
        SceneManager.LoadScene("main");
        Static.GameStay = 2;
        create.peopleNum = 0;
        player.zombieCountTemp = 0;
    }
    public void btnNext()
    {
        Time.timeScale = 1;
        NativeClass.HideBanner(BannerLocation.HomeBanner);
        SceneManager.LoadScene("game");
        create.peopleNum = 0;
        player.zombieCountTemp = 0;
    }
    public void btnRecover(btnLock btnL)
    {
        // The flag blocks repeat presses, and nothing in this class sets it back to true. btnLock
        // receives the button name and cooldown, and only zombies marked isPlayer recover.
        if (btnRecoverDO)
        {
            btnRecoverDO = false;
            btnL.begin();
            btnL.btnName = "btnRecover";
            btnL.Cooldown = btnRecoverCD;
            zombies = GameObject.FindGameObjectsWithTag("zombie");
            foreach (GameObject zombieGo in zombies)
            {
                zombie _zombie = zombieGo.GetComponent<zombie>();
                if (_zombie.isPlayer)
                {
                    _zombie.recover();
                }
            }
        }
        zombies = null;
    }
    public void btnAddZombie(btnLock btnL)
    {
        if (btnAddZombieDO)
        {
            btnAddZombieDO = false;
            btnL.begin();
            btnL.btnName = "btnAddZombie";
            btnL.Cooldown = btnAddZombieCD;
            playerScript.addZombie();
        }
    }
    IEnumerator waitShowText()
    {
        yield return ST;
        showText.gameObject.SetActive(false);
    }
    public void enemyDie(string enemyName)
    {
        enemyCountTemp--;
        // Turning the text off and on again makes Unity run its enable callbacks anew for each
        // kill. Each kill also starts its own 1.7 s hide timer.
        showText.gameObject.SetActive(false);
        showText.gameObject.SetActive(true);
        showText.text = enemyName + "" + ShowT;
        StartCoroutine(waitShowText());
        if (enemyCountTemp <= 0)
        {
            StartCoroutine(waitGameWin());
            // Example: winning level 3 adds rewardLevel[3] = 90 to the coins held this run, and
            // any level from 30 up adds 630.
            int count = level;
            if (count >= rewardLevel.Length)
            {
                count = rewardLevel.Length - 1;
            }
            PlayerPrefs.SetInt("coin", coinCount + rewardLevel[count]);
            level += 1;
            PlayerPrefs.SetInt("level", level);
        }
    }
    IEnumerator waitGameWin()
    {
        yield return ST;
        gameWinUI.SetActive(true);
        NativeClass.ShowBanner(BannerLocation.HomeBanner);
    }
    public void gameLose()
    {
        StartCoroutine(waitGameLose());
        // On a loss, the saved coins include those gathered through coinAdd, and the saved level
        // stays unchanged.
        PlayerPrefs.SetInt("coin", coinCount);
    }
    IEnumerator waitGameLose()
    {
        yield return ST;
        gameLoseUI.SetActive(true);
        NativeClass.ShowBanner(BannerLocation.HomeBanner);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Delete))
        {
            PlayerPrefs.DeleteAll();
        }
        for (int i = 0; i < otherPlayer.Count; i++)
        {
            // enemy.zombieDown switches off a defeated rival's indicator, so this check skips that
            // rival before its destroyed object is read.
            if (showui[i].activeInHierarchy)
            {
                SetOthersAt(playerTar.position, otherPlayer[i].transform.position, showui[i]);
                showui[i].GetComponentInChildren<Text>().text = otherPlayer[i].GetComponent<enemy>().zombieCountTemp.ToString();
            }
        }
    }
    void SetOthersAt(Vector3 playerPosition, Vector3 otherPosition, GameObject showUI)
    {
        // The ground offset (x, z) is mapped to the screen plane as (x, y). The angle from up
        // takes the sign of the x offset, because Dot(-n, forward) works out to dir.x; for
        // example, a rival straight along +x gives dir (1, 0, 0) and 90 degrees.
        Vector3 dir = new Vector3(otherPosition.x, 0, otherPosition.z) - new Vector3(playerPosition.x, 0, playerPosition.z);
        dir = new Vector3(dir.x, dir.z, 0);
        float angle = Vector3.Angle(new Vector3(0, 1, 0), dir);
        Vector3 n = Vector3.Cross(new Vector3(0, 1, 0), dir);
        angle *= Mathf.Sign(Vector3.Dot(-n, new Vector3(0, 0, 1)));
        showUI.transform.eulerAngles = new Vector3(0, 0, angle);
        // Both components are negated and then clamped. The length max(width, height) - 10 exceeds
        // both clamp limits, so at least one clamp always takes effect and the indicator lands on
        // a frame 50 px inside the half-screen extents around its anchor. Example: on a 1920 x
        // 1080 screen, dir (1, 0) becomes (-910, 0).
        dir = dir.normalized * (Screen.width > Screen.height ? Screen.width - 10 : Screen.height - 10);
        dir.x = Mathf.Clamp(-dir.x, -Screen.width / 2 + 50, Screen.width / 2 - 50);
        dir.y = Mathf.Clamp(-dir.y, -Screen.height / 2 + 50, Screen.height / 2 - 50);
        showUI.GetComponent<RectTransform>().anchoredPosition3D = dir;
    }
    public void coinAdd()
    {
        // Each call adds 2 coins and updates the label. The total is written to PlayerPrefs only
        // on a win or a loss.
        coinCount += 2;
        coinText.text = coinCount.ToString();
    }
    public void NumAdd()
    {
        killZombieNum++;
        overText.text = OT2 + killZombieNum + OT1;
    }
}
