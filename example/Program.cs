// The host's loop: loads the game scene and runs it from typed commands, one a line, until the
// input ends.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    const string Help = "commands: wait S | move X Z | key Delete | show | click pause|resume|restart|next|main|recover|addzombie (game scene) | click ingame (main scene)";

    public static void Main()
    {
        // Scenes must register the scene builders before any load, and this first one-frame run
        // lets every script's Start happen before the first typed command.
        Scenes.Register();
        Host.LoadScene("game");
        Host.Run(1 / 60f);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Runs of spaces collapse, and a blank line gives no words, so it is skipped rather
            // than answered with the help text.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 0 && !Do(words))
            {
                Console.WriteLine(Help);
            }
        }
    }

    /// <summary>
    /// Returns false for an unknown command or for wrong or unparsable arguments, and Main then
    /// prints Help. Each accepted command runs its own frames, except move and show.
    /// </summary>
    static bool Do(string[] w)
    {
        switch (w[0])
        {
            // Host.Run rounds seconds times 60 to whole frames, so "wait 0.5" runs 30 frames, and
            // anything under 1/120 s runs none.
            case "wait" when w.Length == 2 && Number(w[1], out float seconds):
                Host.Run(seconds);
                return true;
            // The axes stay set until the next move, so the player keeps walking through later
            // waits. For example, "move 2 -0.5" sets Horizontal to 1 and Vertical to -0.5.
            case "move" when w.Length == 3 && Number(w[1], out float x) && Number(w[2], out float z):
                Host.SetAxis("Horizontal", Mathf.Clamp(x, -1, 1));
                Host.SetAxis("Vertical", Mathf.Clamp(z, -1, 1));
                return true;
            // The press lands in the following frame's key set, so the one frame run here is the
            // frame in which GetKeyDown sees it.
            case "key" when w.Length == 2 && Enum.TryParse(w[1], out KeyCode key):
                Host.PressKey(key);
                Host.Run(1 / 60f);
                return true;
            case "click" when w.Length == 2 && Click(w[1]):
                Host.Run(1 / 60f);
                return true;
            case "show" when w.Length == 1:
                Show();
                return true;
        }
        return false;
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same on any system locale.
    /// </summary>
    static bool Number(string word, out float value)
    {
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    // As the scene's buttons would call.
    static readonly Dictionary<string, Action<gameManage>> buttons = new Dictionary<string, Action<gameManage>>
    {
        ["pause"] = gm => gm.btnPause(),
        ["resume"] = gm => gm.btnResume(),
        ["restart"] = gm => gm.btnRestart(),
        ["next"] = gm => gm.btnNext(),
        ["main"] = gm => gm.btnMain(),
        ["recover"] = gm => gm.btnRecover(Scenes.recoverLock),
        ["addzombie"] = gm => gm.btnAddZombie(Scenes.addZombieLock),
    };

    /// <summary>
    /// After a scene load, the other scene's objects are destroyed and test false. So "ingame" in
    /// the game scene and any button name in the main scene fall through to false, which prints the
    /// help.
    /// </summary>
    static bool Click(string button)
    {
        if (button == "ingame" && Scenes.inGame)
        {
            Scenes.inGame.OnClick();
        }
        else if (Scenes.manage && buttons.ContainsKey(button))
        {
            buttons[button](Scenes.manage);
        }
        else
        {
            return false;
        }
        return true;
    }

    static void Show()
    {
        Console.WriteLine($"scene {Host.Scene}, time {Time.time:F2}, timeScale {Time.timeScale}, banner {(NativeClass.Showing.Count > 0 ? "showing" : "hidden")}");
        // Texts under inactive panels are returned too, so only those active in the hierarchy are
        // printed, labelled parent/name, such as marker3/Text.
        foreach (Text t in Scenes.canvas.GetComponentsInChildren<Text>())
        {
            if (t.gameObject.activeInHierarchy)
            {
                Console.WriteLine($"text {t.transform.parent.name}/{t.name}: {t.text}");
            }
        }
        if (Scenes.inGame)
        {
            Console.WriteLine($"ClickIn panel {On(Scenes.inGame.ClickIn)}, main panel {On(Scenes.inGame.main)}");
        }
        gameManage gm = Scenes.manage;
        // In the main scene the gameManage object has been destroyed, so only the scene line and
        // the menu panels are printed.
        if (!gm)
        {
            return;
        }
        Console.WriteLine($"win panel {On(gm.gameWinUI)}, lose panel {On(gm.gameLoseUI)}");
        Console.WriteLine($"player at {gm.playerTar.position}, horde {player.zombieCountTemp}");
        // The rival at index i is paired with the marker at the same index in showui.
        for (int i = 0; i < gm.otherPlayer.Count; i++)
        {
            enemy e = gm.otherPlayer[i].GetComponent<enemy>();
            GameObject m = gm.showui[i];
            string marker = m.activeSelf ? $"{On(m)}, angle {m.transform.eulerAngles.z:F0}, at {m.GetComponent<RectTransform>().anchoredPosition3D}, text {m.GetComponentInChildren<Text>().text}" : "off";
            string state = e ? $"at {e.transform.position}, scale {e.transform.localScale.x}, horde {e.zombieCountTemp}" : "gone";
            Console.WriteLine($"rival {e.nameText} {state}; marker {marker}");
        }
        Console.WriteLine($"people {GameObject.FindGameObjectsWithTag("people").Length} (create.peopleNum {create.peopleNum})");
        // HP bars are counted from the last frame's GUI draws by the texture names that
        // Scenes.Blank gave them.
        int green = Host.Draws.FindAll(d => d.texture.name == "blood_green").Count, red = Host.Draws.FindAll(d => d.texture.name == "blood_red").Count;
        Console.WriteLine($"HP bars: {green} green, {red} red");
    }

    /// <summary>
    /// Reads the object's own flag, so a panel under a hidden parent still shows "on".
    /// </summary>
    static string On(GameObject go)
    {
        return go.activeSelf ? "on" : "off";
    }
}
