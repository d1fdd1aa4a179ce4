/*
 * Drives the game's scenes through the Host and checks what the player would see and what gets
 * saved. Each test starts from Load, which clears prefs and static counters, seeds Random with 7,
 * registers the scenes and runs the game scene for 0.2 seconds, then hands back its manager. The
 * helpers below pick rivals, hordes and the player's own zombie out of that world. Tests advance
 * the game with Host.Run spans of seconds, so each assertion sits at a chosen simulated time.
 * Timed events are bracketed by one run that ends just before the event and one that ends just
 * after it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

// The stand-in engine is one static world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A test for each job of shared/JOBS.md, in its order, in the scenes that example/ registers; then
// the rules the jobs rest on.
public class GameTests
{
    /// <summary>
    /// Resets first, because prefs and static fields outlive a scene and a test. peopleNum and
    /// zombieCountTemp go back to zero, banners are cleared, and timeScale is set to 1 so a pause
    /// left by an earlier test cannot freeze this one. The fixed seed makes spawn choices repeat
    /// from run to run.
    /// </summary>
    static gameManage Load(int level, int coin = 0)
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("level", level);
        PlayerPrefs.SetInt("coin", coin);
        Random.InitState(7);
        Time.timeScale = 1;
        create.peopleNum = player.zombieCountTemp = 0;
        NativeClass.Showing.Clear();
        Scenes.Register();
        Host.LoadScene("game");
        Host.Run(0.2f);
        return Scenes.manage;
    }

    static enemy Rival(gameManage gm, int i) => gm.otherPlayer[i].GetComponent<enemy>();
    /// <summary>
    /// A horde is every zombie-tagged object whose target is the leader's transform, so the
    /// player's own zombie counts in the player's horde. The list is a snapshot taken at the call.
    /// </summary>
    static List<zombie> Horde(Transform leader) => GameObject.FindGameObjectsWithTag("zombie").Select(go => go.GetComponent<zombie>()).Where(z => z.target == leader).ToList();
    static zombie Mine() => player.cloneP.GetComponent<zombie>();
    static float HP(zombie z) => z.GetComponent<HPshow>().HP;
    /// <summary>
    /// The rival's name label sits in a non-public field, so it is read by reflection.
    /// </summary>
    static GameObject Label(enemy rival) => (GameObject)typeof(enemy).GetField("nameObj", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(rival);

    /// <summary>
    /// Adds one zombie, lets 0.2 seconds pass for it to appear, and returns the first horde member
    /// that is not the player's own. With several added zombies, the pick follows
    /// FindGameObjectsWithTag's order.
    /// </summary>
    static zombie Added(gameManage gm)
    {
        gm.playerScript.addZombie();
        Host.Run(0.2f);
        return Horde(gm.playerTar).First(z => z != Mine());
    }

    // The player's own zombie, spared while another is added, fights a rival's zombie until it
    // falls; then they are parted.
    static zombie Fell(gameManage gm)
    {
        Added(gm);
        zombie foe = Horde(Rival(gm, 0).transform)[0];
        // With both speeds at zero, the two stay on the same spot for the whole fight instead of
        // walking apart.
        Mine().cpz.speed = foe.cpz.speed = 0;
        foe.transform.position = Mine().transform.position;
        // Steps at 60 frames a second for at most 600 frames, ten simulated seconds, and stops as
        // soon as the foe's dieDO is set.
        for (int i = 0; i < 600 && !foe.dieDO; i++)
        {
            Host.Run(1 / 60f);
        }
        // At (8, 0, 8) the fallen foe no longer touches the player's zombie, until a test brings
        // them together again as Recruit does.
        foe.transform.position = new Vector3(8, 0, 8);
        return foe;
    }

    [Fact]
    public void LevelStart()
    {
        gameManage gm = Load(3, 40);
        Vector3[] points = GameObject.FindGameObjectsWithTag("enemyWalkPoint").Select(p => p.transform.position).ToArray();
        // Each of the nine rivals must stand on a walk point, and Distinct checks that no two
        // share one. First throws if a rival stands on none.
        Assert.Equal(9, gm.otherPlayer.Select(r => points.First(p => p == r.transform.position)).Distinct().Count());
        for (int i = 0; i < 9; i++)
        {
            // Rival i takes one of the two names at indexes 2i and 2i+1; for example, rival 4
            // takes entry 8 or 9.
            Assert.Contains(Rival(gm, i).nameText, new[] { gm.enemyName[2 * i], gm.enemyName[2 * i + 1] });
            Assert.Equal(Rival(gm, i).nameInUI.GetComponentInChildren<Text>().color, gm.showui[i].GetComponent<Image>().color);
        }
        Assert.Equal("40", gm.coinText.text);
        // The player starts with a single zombie, its own.
        Assert.Single(Horde(gm.playerTar));
        Load(0);
        // After a load at level 0, the saved level reads 1.
        Assert.Equal(1, PlayerPrefs.GetInt("level"));
    }

    [Fact]
    public void RivalHorde()
    {
        gameManage gm = Load(1);
        enemy grows = Rival(gm, 0), gone = Rival(gm, 1);
        Assert.All(Horde(grows.transform), z => Assert.Same(grows.zombieColor, z.body.material.mainTexture));
        // Rival 0 starts level 1 with two zombies.
        Assert.Equal(2, Horde(grows.transform).Count);
        for (int i = 0; i < 8; i++)
        {
            grows.zombieAdd();
        }
        // After eight additions on top of those two, rival 0's x scale has reached 2.
        Assert.Equal(2, grows.transform.localScale.x);
        GameObject label = Label(gone);
        // A 1000-point hit, well above a full 100 HP, wipes out rival 1's whole horde in one step.
        Horde(gone.transform).ForEach(z => z.zombieHit(1000, gm.playerTar));
        Host.Run(1 / 60f);
        Assert.Equal(gone.nameText + "<color=#81C194FF><size=160>被击毁</size></color>", gm.showText.text);
        // Destroyed Unity objects compare false, so the label and nameInUI test as destroyed,
        // while showUI is only hidden.
        Assert.False(gone.showUI.activeSelf || label || gone.nameInUI);
        Host.Run(1);
        Assert.False(gone);
        Vector3 start = grows.transform.position;
        // The remaining rival moves on its own within eight seconds.
        Host.Run(8);
        Assert.NotEqual(start, grows.transform.position);
    }

    [Fact]
    public void Infection()
    {
        gameManage gm = Load(1);
        Host.Run(1);
        // With peopleMax at 0, spawning should not shift the count taken on the next lines.
        Scenes.spawner.peopleMax = 0;
        GameObject person = GameObject.FindGameObjectsWithTag("people")[0];
        int people = create.peopleNum;
        // A person placed on the player's zombie is turned: the object is destroyed, peopleNum
        // drops by one, and the player's count goes from 1 to 2.
        person.transform.position = Mine().transform.position;
        Host.Run(0.1f);
        Assert.False(person);
        Assert.Equal(people - 1, create.peopleNum);
        Assert.Equal(2, player.zombieCountTemp);
        zombie turned = Horde(gm.playerTar).Single(z => z != Mine());
        Assert.True(turned.isPlayer);
        Assert.Same(gm.playerScript.zombieColor, turned.body.material.mainTexture);
    }

    [Fact]
    public void Fight()
    {
        gameManage gm = Load(1);
        zombie foe = Fell(gm);
        // Winning that fight raises the coin text from 0 to 2 and leaves the rival with one
        // zombie.
        Assert.Equal("2", gm.coinText.text);
        Assert.Contains("1", gm.overText.text);
        Assert.Equal(1, Rival(gm, 0).zombieCountTemp);
        Host.Run(1);
        // A second later, the fallen foe is recovering and carries a zhishi marker child.
        Assert.True(foe.recoverDO);
        Assert.Contains(foe.GetComponentsInChildren<Transform>(), t => t.name == "zhishi(Clone)");

        // Zombies of one horde leave each other alone.
        zombie added = Horde(gm.playerTar).First(z => z != Mine());
        float hp = HP(added);
        // The added zombie is held still on the player's own zombie for two seconds, and its HP
        // must not change.
        added.cpz.speed = 0;
        added.transform.position = Mine().transform.position;
        Host.Run(2);
        Assert.Equal(hp, HP(added));
    }

    [Fact]
    public void Recruit()
    {
        gameManage gm = Load(1);
        zombie foe = Fell(gm);
        Host.Run(1);
        // Touching the recovering foe brings it into the player's horde with the player's texture.
        // The count becomes three (own, added, recruited) and its HP goes back to 100.
        Mine().transform.position = foe.transform.position;
        Host.Run(0.1f);
        Assert.Same(gm.playerTar, foe.target);
        Assert.Same(gm.playerScript.zombieColor, foe.body.material.mainTexture);
        Assert.Equal(3, player.zombieCountTemp);
        Assert.Equal(100, HP(foe));
    }

    [Fact]
    public void PlayerHorde()
    {
        gameManage gm = Load(2, 10);
        Host.SetAxis("Horizontal", 1);
        Host.Run(1);
        Host.SetAxis("Horizontal", 0);
        // After one second of Horizontal at 1, the player stands at x = -5, checked to one decimal
        // place.
        Assert.Equal(-5, gm.playerTar.position.x, 1);
        Transform rival = Rival(gm, 0).transform;
        zombie mine = Mine(), added = Added(gm);
        mine.zombieHit(1000, rival);
        // While another zombie is in the horde, the player's own zombie survives a killing blow.
        // Once the added one is dead, the same blow kills it.
        Assert.False(mine.dieDO);
        added.zombieHit(1000, rival);
        mine.zombieHit(1000, rival);
        Host.Run(1.6f);
        Assert.False(gm.gameLoseUI.activeSelf);
        Host.Run(0.2f);
        // The lose screen appears between 1.6 and 1.8 seconds after the last death.
        Assert.True(gm.gameLoseUI.activeSelf);
        Assert.NotEmpty(NativeClass.Showing);
        // A loss keeps coin at 10 and level at 2.
        Assert.Equal((10, 2), (PlayerPrefs.GetInt("coin"), PlayerPrefs.GetInt("level")));
    }

    [Theory]
    [InlineData(1, 50)]
    [InlineData(31, 630)]
    public void Win(int level, int reward)
    {
        gameManage gm = Load(level, 5);
        for (int i = 0; i < 9; i++)
        {
            Horde(Rival(gm, i).transform).ForEach(z => z.zombieHit(100000, gm.playerTar));
        }
        // The saved coin equals the coin text plus the reward. For example, at level 31 the prefs
        // hold the shown coins plus 630.
        Assert.Equal(int.Parse(gm.coinText.text) + reward, PlayerPrefs.GetInt("coin"));
        Assert.Equal(level + 1, PlayerPrefs.GetInt("level"));
        Host.Run(1.6f);
        Assert.False(gm.gameWinUI.activeSelf);
        Host.Run(0.2f);
        Assert.True(gm.gameWinUI.activeSelf);
        Assert.NotEmpty(NativeClass.Showing);
    }

    [Fact]
    public void Buttons()
    {
        gameManage gm = Load(1);
        gm.btnPause();
        float paused = Time.time;
        Host.Run(1);
        // While paused, Time.time does not move over a second of Host.Run. After resuming, it
        // advances by nearly the full second.
        Assert.Equal(paused, Time.time);
        gm.btnResume();
        Host.Run(1);
        Assert.True(Time.time > paused + 0.9f);

        // A banner shown before the restart must be gone after it.
        NativeClass.ShowBanner(BannerLocation.HomeBanner);
        gm.btnPause();
        gm.btnRestart();
        Host.Run(0.2f);
        // The restart destroys the old manager, so gm tests false and the later steps use
        // Scenes.manage.
        Assert.False(gm);
        Assert.Empty(NativeClass.Showing);
        Assert.Equal((1, 1), (Time.timeScale, player.zombieCountTemp));
        // After the reload, peopleNum matches the people actually present, so the old count is not
        // carried over.
        Assert.Equal(GameObject.FindGameObjectsWithTag("people").Length, create.peopleNum);

        Scenes.manage.btnPause();
        Scenes.manage.btnNext();
        Host.Run(0.2f);
        Assert.Equal((1, 1), (Time.timeScale, player.zombieCountTemp));

        Scenes.manage.btnMain();
        Host.Run(0.1f);
        // Going to the menu loads main, sets GameStay to 2 and zeroes peopleNum.
        Assert.Equal(("main", 2, 0), (Host.Scene, Static.GameStay, create.peopleNum));
    }

    [Fact]
    public void Recover()
    {
        gameManage gm = Load(1);
        zombie added = Added(gm), foe = Horde(Rival(gm, 0).transform)[0];
        added.zombieHit(50, foe.target);
        foe.zombieHit(50, gm.playerTar);
        gm.btnRecover(Scenes.recoverLock);
        // One press heals the player's zombie to 100, while the rival's zombie is not healed and
        // reads 51.
        Assert.Equal((100, 51), (HP(added), HP(foe)));
        added.zombieHit(50, foe.target);
        // A second press inside btnRecoverCD does nothing. After the cooldown plus 0.1 seconds it
        // heals again.
        gm.btnRecover(Scenes.recoverLock);
        Assert.Equal(50, HP(added));
        Host.Run(gm.btnRecoverCD + 0.1f);
        gm.btnRecover(Scenes.recoverLock);
        Assert.Equal(100, HP(added));
    }

    [Fact]
    public void AddZombie()
    {
        gameManage gm = Load(1);
        gm.btnAddZombie(Scenes.addZombieLock);
        // The second press falls inside btnAddZombieCD, so the count stays at 2 until the cooldown
        // has passed.
        gm.btnAddZombie(Scenes.addZombieLock);
        Assert.Equal(2, player.zombieCountTemp);
        Host.Run(gm.btnAddZombieCD + 0.1f);
        gm.btnAddZombie(Scenes.addZombieLock);
        Assert.Equal(3, player.zombieCountTemp);
    }

    [Fact]
    public void Markers()
    {
        gameManage gm = Load(1);
        // The scene's camera looks toward -z, so world -x is the screen's right.
        Rival(gm, 0).transform.position = gm.playerTar.position + new Vector3(-20, 0, 0);
        // One addition gives rival 0 three zombies, the number its marker shows.
        Rival(gm, 0).zombieAdd();
        Host.Run(1 / 60f);
        GameObject marker = gm.showui[0];
        // With the rival 20 units to the screen's right, the marker is pinned at x 590 and turned
        // to 270 degrees about z.
        Assert.Equal(new Vector3(590, 0, 0), marker.GetComponent<RectTransform>().anchoredPosition3D);
        Assert.Equal(270, marker.transform.eulerAngles.z, 1);
        Assert.Equal("3", marker.GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void HPBars()
    {
        gameManage gm = Load(1);
        zombie foe = Horde(Rival(gm, 0).transform)[0];
        Mine().zombieHit(10, foe.target);
        foe.zombieHit(10, gm.playerTar);
        Host.Run(1 / 60f);
        // One hit on each side draws exactly one green bar and one red bar.
        Assert.Single(Host.Draws, d => d.texture.name == "blood_green");
        Assert.Single(Host.Draws, d => d.texture.name == "blood_red");
        Host.Run(3);
        // After three seconds without hits, no bars are drawn.
        Assert.Empty(Host.Draws);
        foe.zombieHit(10, gm.playerTar);
        foe.zombieHit(1000, gm.playerTar);
        Host.Run(1 / 60f);
        // A zombie killed by the 1000-point hit draws no bar.
        Assert.Empty(Host.Draws);
    }

    [Fact]
    public void DeleteKey()
    {
        Load(4, 30);
        Host.PressKey(KeyCode.Delete);
        Host.Run(1 / 60f);
        // Pressing Delete resets both the saved level and coin to 0.
        Assert.Equal((0, 0), (PlayerPrefs.GetInt("level"), PlayerPrefs.GetInt("coin")));
    }

    [Fact]
    public void MenuPanel()
    {
        Scenes.Register();
        Host.LoadScene("main");
        Scenes.inGame.OnClick();
        // Clicking hides ClickIn and shows main.
        Assert.Equal((false, true), (Scenes.inGame.ClickIn.activeSelf, Scenes.inGame.main.activeSelf));
    }

    [Fact]
    public void Effects()
    {
        Load(1);
        Object fx = Object.Instantiate(Resources.Load("FX/FX_getCoin"), Vector3.zero, Quaternion.identity);
        Host.Run(1.9f);
        Assert.True(fx);
        Host.Run(0.2f);
        // The coin effect removes itself between 1.9 and 2.1 seconds after it is made.
        Assert.False(fx);
    }

    [Fact]
    public void NameLabels()
    {
        enemy rival = Rival(Load(1), 0);
        GameObject label = Label(rival);
        Assert.Equal(rival.nameText, label.GetComponentInChildren<Text>().text);
        rival.transform.position += new Vector3(5, 0, 0);
        Host.Run(1 / 60f);
        // The label follows the rival, three units above it.
        Assert.Equal(rival.transform.position + new Vector3(0, 3, 0), label.transform.position);
    }

    [Fact]
    public void People()
    {
        Load(1);
        Scenes.spawner.peopleMax = 3;
        Host.Run(3);
        // In three seconds, spawning reaches peopleMax 3 and stops there, and peopleNum matches
        // the tagged objects.
        Assert.Equal((3, 3), (create.peopleNum, GameObject.FindGameObjectsWithTag("people").Length));
    }

    [Fact]
    public void HealSkill()
    {
        gameManage gm = Load(1);
        zombie added = Added(gm);
        added.zombieHit(60, Rival(gm, 0).transform);
        added.recoverSkill();
        // From 40 HP, each use heals up to 50 but caps at 100: 40 goes to 90, then 90 goes to 100.
        Assert.Equal(90, HP(added));
        added.recoverSkill();
        Assert.Equal(100, HP(added));
    }

    [Fact]
    public void RivalFindsTheNearestInRangeButNotItself()
    {
        gameManage gm = Load(1);
        enemy rival = Rival(gm, 0);
        // At the start, no other player-tagged object is in range, and the rival's own object is
        // not counted.
        Assert.Null(rival.FindClosester("Player"));
        Rival(gm, 1).transform.position = rival.transform.position + new Vector3(9, 0, 0);
        Rival(gm, 2).transform.position = rival.transform.position + new Vector3(4, 0, 0);
        Assert.Same(Rival(gm, 2).gameObject, rival.FindClosester("Player"));
        Rival(gm, 2).transform.position += new Vector3(7, 0, 0);
        // With rivals at distances 9 and 4, the one at 4 is chosen. Moving rival 2 out to 11 makes
        // rival 1, at 9, the nearest.
        Assert.Same(Rival(gm, 1).gameObject, rival.FindClosester("Player"));
    }
}
