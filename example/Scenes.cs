// The host's part: what Unity's "game" and "main" scenes and the prefabs would hold, built in code.
// Textures are blank placeholders. No game rule is here; the scripts do everything.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Register runs once. Game or MainMenu then runs on every load of its scene, after the old objects
/// are gone, and refills the static fields that Program reads.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Five zombie prefabs, where the index is the zombie's zombieNum. The player's leader and
    /// gameManage are both given this same array.
    /// </summary>
    static GameObject[] zombies;
    static GameObject person;
    public static gameManage manage;
    public static create spawner;
    public static btnLock recoverLock, addZombieLock;
    public static InGame inGame;
    public static GameObject canvas;

    public static void Register()
    {
        zombies = new GameObject[5];
        for (int i = 0; i < zombies.Length; i++)
        {
            // With i from 0 to 4, HP runs from 100 to 180 and atkCount from 20 to 40. For example,
            // zombie3 has 160 HP and deals 35.
            zombies[i] = Host.MakePrefab(Zombie(i));
        }
        // The prefab itself is out of the scene, so Program's count of the "people" tag sees only
        // spawned copies.
        person = Host.MakePrefab(new GameObject("people", typeof(SphereCollider)) { tag = "people" });
        GameObject rival = new GameObject("enemyTarget", typeof(enemy)) { tag = "Player" };
        enemy e = rival.GetComponent<enemy>();
        e.speed = 4;
        e.turnCD = 4;
        e.checkCD = 3;
        e.checkDist = 100;
        e.checkPlayerDist = 8;
        // The points are added before MakePrefab so that they go into the prefab with the rival
        // and are copied with every instance.
        Points(rival);
        Host.RegisterResource("enemyTarget", Host.MakePrefab(rival));
        GameObject label = new GameObject("name", typeof(name));
        Child(label, "Text", typeof(Text));
        Host.RegisterResource("name", Host.MakePrefab(label));
        // Registered under these paths, Resources.Load with the same path returns them, while any
        // other path gives null.
        Host.RegisterResource("zhishi", Host.MakePrefab(new GameObject("zhishi")));
        Host.RegisterResource("FX/people_hit", Host.MakePrefab(new GameObject("people_hit", typeof(existTime))));
        Host.RegisterResource("FX/FX_getCoin", Host.MakePrefab(new GameObject("FX_getCoin", typeof(existTime))));
        Host.RegisterScene("game", Game);
        Host.RegisterScene("main", MainMenu);
    }

    static GameObject Zombie(int i)
    {
        // A SphereCollider keeps its default radius of 0.5, so at scale 1 two zombies start
        // touching when their centres come within 1 unit.
        GameObject go = new GameObject("zombie" + i, typeof(SphereCollider), typeof(zombie), typeof(HPshow), typeof(atk), typeof(NavMeshAgent), typeof(Animator)) { tag = "zombie" };
        zombie z = go.GetComponent<zombie>();
        z.zombieNum = i;
        z.HP = 100 + 20 * i;
        z.atkCount = 20 + 5 * i;
        // These fields point into the zombie's own hierarchy, so each clone gets them pointed at
        // its own agent, animator and body.
        z.cpz = go.GetComponent<NavMeshAgent>();
        z.cpz.speed = 6;
        z.ani = go.GetComponent<Animator>();
        z.body = Child(go, "body", typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
        // Every clone's renderer makes its own material copy on first read, so player.addZombie
        // can change a clone's mainTexture without changing the prefab or other zombies.
        z.body.material = new Material();
        HPshow hp = go.GetComponent<HPshow>();
        hp.blood_red = Blank("blood_red");
        hp.blood_green = Blank("blood_green");
        hp.blood_black = Blank("blood_black");
        return go;
    }

    static void Game()
    {
        GameObject playerGo = new GameObject("PlayerTarget", typeof(player)) { tag = "Player" };
        player p = playerGo.GetComponent<player>();
        p.zombieObj = zombies;
        p.zombieColor = Blank("playerColor");
        p.speed = 5;
        Points(playerGo);
        GameObject cam = Child(playerGo, "Main Camera", typeof(Camera));
        cam.tag = "MainCamera";
        // The camera's rotation is stored while the player is still unturned. After the 180° turn,
        // its world position becomes (0, 14, 10), and it looks down and toward -z.
        cam.transform.localPosition = new Vector3(0, 14, -10);
        cam.transform.rotation = Quaternion.Euler(50, 0, 0);
        // Turned so that the camera looks toward -z: world +x is the screen's left, as gameManage's
        // markers take it.
        playerGo.transform.rotation = Quaternion.Euler(0, 180, 0);
        for (int i = 0; i < 12; i++)
        {
            // Twelve points on a circle of radius 30, 30° apart. For example, i = 3 turns (0, 0,
            // 30) by 90° to (30, 0, 0).
            new GameObject("walkPoint" + i) { tag = "enemyWalkPoint" }.transform.position = Quaternion.Euler(0, 30 * i, 0) * new Vector3(0, 0, 30);
        }
        // The spawner sits at the origin, so people appear with x and z in [-35, 35], one every
        // half second, up to 30 at once.
        spawner = new GameObject("create", typeof(create)).GetComponent<create>();
        spawner.peopleObj = person;
        spawner.peopleMax = 30;
        spawner.createCD = 0.5f;
        spawner.range = 35;

        // The canvas must exist before UIText and the markers, since both hang their objects under
        // it.
        canvas = new GameObject("Canvas", typeof(RectTransform));
        GameObject nameList = Child(canvas, "nameList", typeof(RectTransform));
        GameObject nameInUI = Child(nameList, "nameInUI", typeof(RectTransform));
        Child(nameInUI, "Text", typeof(RectTransform), typeof(Text));
        // This is a hidden template row under nameList.
        nameInUI.SetActive(false);
        List<GameObject> showui = new List<GameObject>();
        // Nine markers are made, and there are nine colors and nine TextColor entries below.
        for (int i = 0; i < 9; i++)
        {
            GameObject marker = Child(canvas, "marker" + i, typeof(RectTransform), typeof(Image));
            Child(marker, "Text", typeof(RectTransform), typeof(Text));
            showui.Add(marker);
        }
        Texture[] colors = new Texture[9];
        for (int i = 0; i < colors.Length; i++)
        {
            colors[i] = Blank("color" + i);
        }
        // The tag lets btnLock and player find this object with FindGameObjectWithTag, which sees
        // only active scene objects.
        manage = new GameObject("gameManage", typeof(gameManage)) { tag = "gameManage" }.GetComponent<gameManage>();
        manage.zombieColor = colors;
        manage.zombieCountLevel = new[] { 4, 4, 5, 6, 7, 8, 9, 10, 11, 12 };
        manage.zombieObj = zombies;
        manage.playerScript = p;
        manage.gameWinUI = Child(canvas, "gameWinUI", typeof(RectTransform));
        manage.gameLoseUI = Child(canvas, "gameLoseUI", typeof(RectTransform));
        // Both panels start hidden, and Show reports them through activeSelf.
        manage.gameWinUI.SetActive(false);
        manage.gameLoseUI.SetActive(false);
        manage.showText = UIText("showText");
        manage.showText.gameObject.SetActive(false);
        manage.coinText = UIText("coinText");
        manage.overText = UIText("overText");
        manage.nameInUI = nameInUI;
        manage.showui = showui;
        manage.otherPlayer = new List<GameObject>();
        manage.playerTar = playerGo.transform;
        manage.btnRecoverCD = 10;
        manage.btnAddZombieCD = 15;
        manage.TextColor = new List<Color>
        {
            new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1), new Color(1, 1, 0), new Color(1, 0, 1),
            new Color(0, 1, 1), new Color(1, 0.5f, 0), new Color(0.5f, 0, 1), new Color(0.5f, 0.5f, 0.5f)
        };
        // Program passes these two components to gameManage's btnRecover and btnAddZombie when
        // those buttons are clicked.
        recoverLock = Child(canvas, "btnRecover", typeof(RectTransform), typeof(btnLock)).GetComponent<btnLock>();
        addZombieLock = Child(canvas, "btnAddZombie", typeof(RectTransform), typeof(btnLock)).GetComponent<btnLock>();
    }

    /// <summary>
    /// The menu holds only InGame and its two panels. ClickIn starts shown and main starts hidden.
    /// </summary>
    static void MainMenu()
    {
        canvas = new GameObject("Canvas", typeof(RectTransform));
        inGame = Child(canvas, "InGame", typeof(RectTransform), typeof(InGame)).GetComponent<InGame>();
        inGame.ClickIn = Child(canvas, "ClickIn", typeof(RectTransform));
        inGame.main = Child(canvas, "main", typeof(RectTransform));
        inGame.main.SetActive(false);
    }

    // Points around a leader for its zombies to walk to; they move and spread with it.
    static void Points(GameObject leader)
    {
        for (int i = 0; i < 6; i++)
        {
            // Six points at radius 1.5, 60° apart. For example, i = 1 gives about (1.30, 0, 0.75)
            // relative to the leader.
            Child(leader, "point" + i).transform.localPosition = Quaternion.Euler(0, 60 * i, 0) * new Vector3(0, 0, 1.5f);
        }
    }

    /// <summary>
    /// SetParent keeps world placement, and a new object starts at the origin. That matches the
    /// parents here, which are all still at the origin, and callers set localPosition afterwards.
    /// </summary>
    static GameObject Child(GameObject parent, string name, params System.Type[] components)
    {
        GameObject go = new GameObject(name, components);
        go.transform.SetParent(parent.transform);
        return go;
    }

    static Text UIText(string name)
    {
        return Child(canvas, name, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
    }

    static Texture2D Blank(string name)
    {
        // Only the name matters: Program counts HP bar draws by it.
        return new Texture2D { name = name };
    }
}
