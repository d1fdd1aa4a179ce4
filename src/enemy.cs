/*
 * Drives one rival horde leader. On Start it spawns followers from prefabs picked by level, points
 * each follower at itself and adds a floating name label. After a one-second delay, FixedUpdate
 * moves it toward a target: either a random walk point that changes on a jittered timer or, from a
 * separate jittered scan, the PlayerTarget object, the closest people or the closest Player-tagged
 * object, held for six or seven seconds. zombieAdd and zombieDown change the follower count and
 * rescale the body; at zero the leader reports its name to gameManage and removes itself and its
 * UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class enemy : MonoBehaviour
{
    public int zombieCount;//最大僵尸数量
    [HideInInspector]
    public int level;
    public float speed;//移速
    public float turnCD;//换目标CD

    private float timeTemp_turn;
    public float checkCD;//检测范围间隔
    public float checkDist;//检测僵尸范围
    public float checkPlayerDist;//检测玩家范围

    [HideInInspector]
    public GameObject[] zombieObj;//初始化僵尸用
    public Texture zombieColor;
    [HideInInspector]
    public string nameText;
    public GameObject nameInUI;
    public GameObject showUI;

    private float timeTemp_check;
    private GameObject[] enemyWalkPoint;
    private Transform target;
    private bool fireDO;//查找仇恨间隔
    public int zombieCountTemp;
    private WaitForSeconds WD = new WaitForSeconds(1f);
    private bool beginDO;
    private GameObject nameObj;
    private GameObject closest;
    // Start is called before the first frame update
    void Start()
    {
        // Random.Range with ints excludes the upper bound, so prefabs 0 to level-1 are eligible.
        // Capping level at the array length keeps the index in range; for example, level 5 with 3
        // prefabs picks 0, 1 or 2.
        if (level > zombieObj.Length)
        {
            level = zombieObj.Length;
        }
        if (level == 1)//第一卡小怪
        {
            zombieCount = 2;
        }
        for (int i = 0; i < zombieCount; i++)
        {
            GameObject newOBJ = Instantiate(zombieObj[Random.Range(0, level)], transform.position, Quaternion.identity);
            zombie _zombie = newOBJ.GetComponent<zombie>();
            _zombie.target = transform;
            _zombie.body.material.mainTexture = zombieColor;
            _zombie.zombieObj = zombieObj;
            _zombie.level = level;
        }
        StartCoroutine(waitBegin());
        // The next target change comes turnCD plus or minus half of it from now; for example,
        // turnCD 4 gives 2 to 6 s.
        timeTemp_turn = Time.time + turnCD + Random.Range(-turnCD / 2, turnCD / 2);
        zombieCountTemp = zombieCount;
        scaleCheck();
        name newNAME = Instantiate((Resources.Load("name") as GameObject), transform.position, Quaternion.identity).GetComponent<name>();
        newNAME.nameText = nameText;
        newNAME.parentObj = transform;
        nameObj = newNAME.gameObject;
    }
    IEnumerator waitBegin()
    {
        yield return WD;
        beginDO = true;
        // FindGameObjectsWithTag returns only active objects, so walk points that are inactive at
        // this moment are left out of the cached list.
        enemyWalkPoint = GameObject.FindGameObjectsWithTag("enemyWalkPoint");
    }
    void FixedUpdate()
    {
        if (!beginDO)
        {
            return;
        }
        if (Time.time > timeTemp_turn && !fireDO)
        {
            target = enemyWalkPoint[Random.Range(0, enemyWalkPoint.Length)].transform;
            timeTemp_turn = Time.time + turnCD + Random.Range(-turnCD / 2, turnCD / 2);
        }
        if (Time.time > timeTemp_check && !fireDO)
        {
            // A scan needs an object tagged Player and named PlayerTarget, and the loop stops at
            // the first one. The order of choice is that object within checkPlayerDist, then the
            // closest people, then the closest other Player-tagged object. Each choice sets
            // fireDO, which locks the target.
            for (int i = 0; i < GameObject.FindGameObjectsWithTag("Player").Length; i++)
            {
                if (GameObject.FindGameObjectsWithTag("Player")[i].name == "PlayerTarget")
                {
                    if (Vector3.Distance(GameObject.FindGameObjectsWithTag("Player")[i].transform.position, transform.position) < checkPlayerDist)
                    {
                        target = GameObject.FindGameObjectsWithTag("Player")[i].transform;
                        fireDO = true;
                        StartCoroutine(waitFireOver(7));
                    }
                    else
                    if (FindClosester("people") != null)
                    {
                        target = FindClosester("people").transform;
                        fireDO = true;
                        StartCoroutine(waitFireOver(6));
                    }
                    else
                    if (FindClosester("Player") != null)
                    {
                        target = FindClosester("Player").transform;
                        fireDO = true;
                        StartCoroutine(waitFireOver(7));
                    }
                    break;
                }
            }
            timeTemp_check = Time.time + checkCD + Random.Range(-checkCD / 2, checkCD / 2);
        }
        if (target)
        {
            // Inside FixedUpdate, Time.deltaTime gives the fixed step, so speed is in units per
            // second. The Slerp turns toward the target by 3 times the step each update.
            transform.Translate(Vector3.forward * speed * Time.deltaTime);
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(target.position - transform.position), 3 * Time.deltaTime);
        }
    }

    IEnumerator waitFireOver(int timeCount)
    {
        yield return new WaitForSeconds(timeCount);
        // Releasing fireDO lets walk-point turns resume, and the next scan waits a fresh jittered
        // checkCD.
        fireDO = false;
        timeTemp_check = Time.time + checkCD + Random.Range(-checkCD / 2, checkCD / 2);
    }

    public GameObject FindClosester(string str)
    {
        GameObject[] gos = GameObject.FindGameObjectsWithTag(str);

        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        closest = null;

        foreach (GameObject i in gos)
        {
            Vector3 diff = (i.transform.position - position);
            // Squared distances are compared, including against checkDist, so checkDist 25 admits
            // objects within 5 units. The object itself is skipped, and null is returned when
            // nothing qualifies.
            float curDistance = diff.sqrMagnitude;
            if (curDistance < distance)
            {
                if (i == gameObject)
                {
                    continue;
                }
                if (curDistance >= checkDist)
                {
                    continue;
                }
                closest = i;
                distance = curDistance;
            }
        }
        return closest;
    }
    public void zombieAdd()
    {
        zombieCountTemp++;
        scaleCheck();
    }
    public void zombieDown()
    {
        zombieCountTemp--;
        scaleCheck();
        if (zombieCountTemp <= 0)
        {
            GameObject.FindGameObjectWithTag("gameManage").GetComponent<gameManage>().enemyDie(nameText);
            StartCoroutine(waitDestroy());
            if (showUI)
            {
                showUI.SetActive(false);
            }
            if (nameInUI)
            {
                Destroy(nameInUI);
            }
            Destroy(nameObj);
        }
    }
    IEnumerator waitDestroy()
    {
        yield return WD;//起到碰撞物变动坐标作用
        Destroy(gameObject);
    }
    void scaleCheck()
    {
        // Integer division steps the scale: 0 to 9 followers give scale 1, 10 to 19 give 2, and 25
        // give 3.
        int count = 1 + zombieCountTemp / 10;
        transform.localScale = new Vector3(count, count, count);
    }
}
