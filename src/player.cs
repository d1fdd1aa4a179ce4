using UnityEngine;

/// <summary>
/// The player's leader, on the object named PlayerTarget. Its children are the points its zombies
/// walk to. It makes and counts the player's horde and moves by the Horizontal and Vertical axes.
/// </summary>
public class player : MonoBehaviour
{
    // The live size of the player's horde.
    public static int zombieCountTemp;
    // The player's own zombie: zombie.zombieHit spares it while the horde has others.
    public static GameObject cloneP;
    public GameObject[] zombieObj;
    public Texture zombieColor;
    public float speed;
    private bool beginDO;
    private bool loseDO;

    public void begin()
    {
        cloneP = addZombie();
        beginDO = true;
    }
    public GameObject addZombie()
    {
        GameObject newOBJ = Instantiate(zombieObj[0], transform.position, Quaternion.identity);
        zombie _zombie = newOBJ.GetComponent<zombie>();
        _zombie.target = transform;
        _zombie.isPlayer = true;
        _zombie.zombieObj = zombieObj;
        _zombie.body.material.mainTexture = zombieColor;
        zombieAdd();
        return newOBJ;
    }
    public void zombieAdd()
    {
        zombieCountTemp++;
    }
    public void zombieDown()
    {
        zombieCountTemp--;
        if (zombieCountTemp <= 0 && !loseDO)
        {
            loseDO = true;
            GameObject.FindGameObjectWithTag("gameManage").GetComponent<gameManage>().gameLose();
        }
    }
    void Update()
    {
        if (beginDO)
        {
            transform.Translate(new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical")) * speed * Time.deltaTime);
        }
    }
}
