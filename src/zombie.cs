/*
 * Drives one zombie that belongs to a side, either the player or an enemy, given by the transform
 * in `target`. The zombie walks toward a child point of that transform and turns people it touches
 * into new zombies on its own side. It attacks zombies of other sides through the `atk` component.
 * When its health reaches zero it drops into a recovering state with a marker shown above it. A
 * zombie of another side that touches it then recruits it, so `target` must be set before
 * `recoverByOtherZombie` runs. Health and attack come from saved upgrade levels for the player
 * side, and from `level` for enemies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class zombie : MonoBehaviour {
    public int zombieNum;
    public NavMeshAgent cpz;
    public Animator ani;
    public Transform target;
    public float HP;
    float HP_player;
    float hpTemp;
    public float atkCount;
    float atkCount_player;
    float atkCountTemp;
    [HideInInspector]
    public bool recoverDO;
    public SkinnedMeshRenderer body;
    [HideInInspector]
    public bool isPlayer;
    Vector3 pos;
    Transform[] targetPointS;
    Transform targetPoint;
    float timeTemp;
    [HideInInspector]
    public bool dieDO;
    GameObject zhishiObj;
    HPshow hpShow;
    /// <summary>
    /// Tag names, the attack trigger and the resource path of the hit effect.
    /// </summary>
    string people = "people", PlayerTarget = "PlayerTarget", zombie1 = "zombie", atk = "atk", hit = "FX/people_hit";
    public GameObject[] zombieObj;
    [HideInInspector]
    public int level;
    UnityEngine.Object hitPrefab;
    /// <summary>
    /// One cached wait of 0.7 s, shared by the destroy and recover coroutines.
    /// </summary>
    WaitForSeconds DS = new WaitForSeconds(0.7f);
    private void Start()
    {
        // Each saved upgrade level adds 10%, e.g. HP 100 at level 3 gives 100 + 0.3·100 = 130.
        HP_player = HP + PlayerPrefs.GetInt("zombieLifeLevel" + zombieNum) / 10f * HP;
        atkCount_player = atkCount + PlayerPrefs.GetInt("zombieAtkLevel" + zombieNum) / 10f * atkCount;

        // Spawners set `isPlayer` and `level` right after Instantiate, before Start runs, so the
        // stats picked here already match the side.
        hpAndAtkCheck();

        targetPointS = target.GetComponentsInChildren<Transform>();
        // GetComponentsInChildren includes the target's own Transform, so index 0 can be the side
        // root itself.
        targetPoint = targetPointS[UnityEngine.Random.Range(0, targetPointS.Length)];
        // Integer Random.Range excludes its upper bound, so the first retarget happens after 2–5
        // seconds.
        timeTemp = Time.time + UnityEngine.Random.Range(2, 6);

        pos = transform.position;

        hpShow = GetComponent<HPshow>();
        hpShow.isPlayer = isPlayer;
        hpShow.HP = hpTemp;

        hitPrefab = Resources.Load(hit);

        atkCheck();
    }
    private void FixedUpdate()
    {
        if(dieDO||recoverDO)
        {
            return;
        }

        // The run animation follows whether the body moved since the last fixed step.
        if (pos != transform.position)
        {
            ani.SetBool("run", true);
            pos = transform.position;
        }
        else
        {
            ani.SetBool("run", false);
        }
        if (Time.time > timeTemp)
        {
            // `timeTemp` is reset to the current time, so later steps keep passing this check and
            // keep the point at index 1. The target needs at least one child for this index.
            timeTemp = Time.time;
            targetPoint = targetPointS[1];
        }
        if (targetPoint)
        {
            cpz.SetDestination(targetPoint.position);
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if(dieDO)
        {
            return;
        }
        // A downed zombie (`recoverDO`) neither attacks nor converts anyone.
        if (other.CompareTag(people)&& !recoverDO)
        {
            ani.SetTrigger(atk);
            Instantiate(hitPrefab, other.transform.position, Quaternion.identity);

            // The prefab is picked from indices 0 to level−1, so a higher level allows more zombie
            // types.
            zombie zombieNew = Instantiate(zombieObj[UnityEngine.Random.Range(0, level)], other.transform.position, other.transform.rotation).GetComponent<zombie>();
            zombieNew.target = target;
            zombieNew.zombieObj = zombieObj;
            create.peopleNum--;
            other.gameObject.SetActive(false);
            Destroy(other.gameObject);

            if (target.name == PlayerTarget)
            {
                zombieNew.body.material.mainTexture = target.gameObject.GetComponent<player>().zombieColor;
                target.gameObject.GetComponent<player>().zombieAdd();
                zombieNew.isPlayer = true;
                zombieNew.gameObject.GetComponent<HPshow>().isPlayer = true;
            }
            else
            {
                zombieNew.body.material.mainTexture = target.gameObject.GetComponent<enemy>().zombieColor;
                target.gameObject.GetComponent<enemy>().zombieAdd();
            }
        }
        else if (other.CompareTag(zombie1) && !recoverDO && other.GetComponent<zombie>().target != target)
        {
            if (!other.GetComponent<zombie>().recoverDO)
            {
                ani.SetTrigger(atk);
                gameObject.GetComponent<atk>().atkShow(other.gameObject);
            }
            else
            {
                // A downed foe is recruited rather than attacked: it takes this side's target and
                // rejoins.
                zombie zombieTemp = other.GetComponent<zombie>();
                zombieTemp.target = target;
                zombieTemp.recoverByOtherZombie(); 
            }
        }
    }
    public void zombieHit(float atkCount2, Transform targetObj)
    {
        if (recoverDO)
        {
            return;
        }
        // Hits are ignored for the object held in `player.cloneP` while `player.zombieCountTemp`
        // is above 1.
        if (gameObject == player.cloneP.gameObject && player.zombieCountTemp > 1)
        {
            return;
        }
        hpTemp -= atkCount2;
        hpShow.hit(atkCount2);
        if (hpTemp <= 0)
        {
            dieDO = true;
            gameObject.GetComponent<atk>().unAtk = true;
            gameObject.GetComponent<Collider>().enabled = false;
            // `targetObj` is the attacker's side; only kills made by the player side give coins
            // and add to the count.
            if (targetObj.name == PlayerTarget)
            {

                Instantiate(Resources.Load("FX/FX_getCoin") as GameObject, transform.position, Quaternion.identity);

                GameObject.FindGameObjectWithTag("gameManage").GetComponent<gameManage>().coinAdd();
                GameObject.FindGameObjectWithTag("gameManage").GetComponent<gameManage>().NumAdd();
            }
            if (target.name == PlayerTarget)
            {
                target.gameObject.GetComponent<player>().zombieDown();
            }
            else
            {
                target.gameObject.GetComponent<enemy>().zombieDown();
            }
            // Cleared so the downed zombie has no side until a recruiter assigns one.
            target = null;

            cpz.SetDestination(transform.position);

            if ( UnityEngine.Random.Range(0, 100) < 0 )
            {
                ani.SetTrigger("dieReal"); 
                StartCoroutine(waitDestroy());
            }
            else
            {
                ani.SetTrigger("die");
                StartCoroutine(waitRecover());
            }
        }
    }
    IEnumerator waitDestroy()
    {
        yield return DS;
        Destroy(gameObject);
    }
    IEnumerator waitRecover()
    {
        yield return DS;
        // The collider is turned back on so other sides' triggers can reach this zombie and
        // recruit it.
        GetComponent<Collider>().enabled = true;
        recoverDO = true;
        zhishiObj = Instantiate(Resources.Load("zhishi") as GameObject, transform.position, Quaternion.identity);
        // The marker is parented to the zombie so it follows it, and it sits 2.3 units above.
        zhishiObj.transform.SetParent(transform);
        zhishiObj.transform.position += new Vector3(0, 2.3f, 0);
        dieDO = false;
        ani.SetBool("run", false);
        ani.SetTrigger("recover");
    }
    /// <summary>
    /// Restores full health for the current side. It does nothing while the zombie is dead or
    /// downed.
    /// </summary>
    public void recover()
    {
        if (dieDO || recoverDO)
        {
            return;
        }
        hpAndAtkCheck();
        hpShow.HP = hpTemp;
        hpShow.recover();
    }
    public void recoverSkill()
    {
        if (dieDO || recoverDO)
        {
            return;
        }
        // Heals half of the maximum, capped at the maximum: with max 100, 30 becomes 80 and 70
        // becomes 100.
        float hp = hpTemp;
        hpAndAtkCheck();
        hp = hp + hpTemp / 2;
        if (hp > hpTemp)
        {
            hp = hpTemp;
        }
        hpTemp = hp;
        hpShow.HP = hpTemp;
        hpShow.recover();
    }
    public void recoverByOtherZombie()
    {
        targetPointS = target.GetComponentsInChildren<Transform>();
        targetPoint = targetPointS[UnityEngine.Random.Range(0, targetPointS.Length)];
        ani.SetTrigger("stand");
        recoverDO = false;
        // Lets the zombie attack again after being downed.
        gameObject.GetComponent<atk>().unAtk = false;
        Destroy(zhishiObj);
        if (target.name == PlayerTarget)
        {
            body.material.mainTexture = target.gameObject.GetComponent<player>().zombieColor;
            target.gameObject.GetComponent<player>().zombieAdd();
            isPlayer = true;
            hpShow.isPlayer = isPlayer;
        }
        else
        {
            body.material.mainTexture = target.gameObject.GetComponent<enemy>().zombieColor;
            target.gameObject.GetComponent<enemy>().zombieAdd();
            isPlayer = false;
            hpShow.isPlayer = isPlayer;
        }
        // Runs after `isPlayer` is updated, so the stats come from the new side.
        hpAndAtkCheck();
        hpShow.HP = hpTemp;
        atkCheck();
    }
    void hpAndAtkCheck()
    {
        if (isPlayer)
        {
            hpTemp = HP_player;
            atkCountTemp = atkCount_player;
        }
        else
        {
            // Enemy stats grow by level/60 and are floored, e.g. HP 100 at level 30 gives 150.
            hpTemp = Mathf.Floor(HP + HP * level / 60);
            atkCountTemp = Mathf.Floor(atkCount + atkCount * level / 60);
        }
    }
    /// <summary>
    /// Copies the chosen attack value, side and type into the `atk` component, so it must run after
    /// `hpAndAtkCheck`.
    /// </summary>
    void atkCheck()
    {
        atk thisAtk = gameObject.GetComponent<atk>();
        thisAtk.zombieNum = zombieNum;
        thisAtk.target = target;
        thisAtk.atkCount = atkCountTemp;
    }
}
