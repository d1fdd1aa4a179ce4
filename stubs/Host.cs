// Stand-in for the Unity engine: its loop, time, input, screen, GUI, saved prefs and resources.
// Host is the host program's side, not Unity's API: it registers scenes and resources, makes
// prefabs, loads a scene, runs game time, presses keys, sets axes and reads the frame's GUI draws.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Host
{
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
    internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
    internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
    internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
    internal static List<(Rect rect, Texture texture)> drawing = new List<(Rect, Texture)>();
    internal static string sceneToLoad;
    static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
    static readonly List<Routine> routines = new List<Routine>();
    static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
    static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
    static float fixedTime;
    static int frame;

    class Routine
    {
        public MonoBehaviour owner;
        public IEnumerator steps;
        public float wake;
        public int frame;
    }

    public static string Scene { get; private set; }
    public static List<(Rect rect, Texture texture)> Draws { get; private set; } = new List<(Rect, Texture)>();

    public static void RegisterScene(string name, Action build) => scenes[name] = build;
    public static void RegisterResource(string path, Object asset) => resources[path] = asset;
    public static void PressKey(KeyCode key) => keysPressed.Add(key);
    public static void SetAxis(string axis, float value) => axes[axis] = value;
    // A prefab is kept out of the scene: its scripts don't run, tag searches don't see it, and a
    // scene load leaves it.
    public static GameObject MakePrefab(GameObject go)
    {
        Transform[] all = go.GetComponentsInChildren<Transform>();
        objects.RemoveAll(o => all.Contains(o.transform));
        return go;
    }
    public static void LoadScene(string name)
    {
        sceneToLoad = null;
        objects.ToList().ForEach(Kill);
        routines.Clear();
        destroyQueue.Clear();
        touching.Clear();
        Scene = name;
        scenes[name]();
    }
    // Frames of 1/60 s; while timeScale is 0 they pass but game time stands.
    public static void Run(float seconds)
    {
        for (int i = (int)Math.Round(seconds * 60); i > 0; i--)
        {
            Frame();
        }
    }

    static void Frame()
    {
        frame++;
        float now = Time.time + Time.timeScale / 60f;
        Time.deltaTime = 0.02f;
        while (fixedTime + 0.02f <= now)
        {
            Time.time = fixedTime += 0.02f;
            Send("FixedUpdate");
            Triggers();
        }
        Time.time = now;
        Time.deltaTime = Time.timeScale / 60f;
        keysDown.Clear();
        keysDown.UnionWith(keysPressed);
        keysPressed.Clear();
        Send("Update");
        foreach (Routine r in routines.ToList())
        {
            if (!r.owner || !r.owner.gameObject.activeInHierarchy || r.frame < frame && Time.time >= r.wake && !Step(r))
            {
                routines.Remove(r);
            }
        }
        drawing = new List<(Rect, Texture)>();
        Send("OnGUI");
        Draws = drawing;
        foreach ((Object obj, float time) d in destroyQueue.Where(d => d.time <= Time.time).ToList())
        {
            destroyQueue.Remove(d);
            Kill(d.obj);
        }
        if (sceneToLoad != null)
        {
            LoadScene(sceneToLoad);
        }
    }

    static IEnumerable<T> Active<T>() => objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>();
    static List<Behaviour> Live(bool started) => Active<Behaviour>().Where(b => b.started == started && b.enabled).ToList();
    // Start runs once, before the first FixedUpdate or Update, never inside Instantiate.
    static void StartPending()
    {
        for (List<Behaviour> pending = Live(false); pending.Count > 0; pending = Live(false))
        {
            foreach (Behaviour b in pending)
            {
                b.started = true;
                Call(b, "Start");
            }
        }
    }
    // Messages are found by name, private ones too, and go to enabled scripts on active objects.
    static void Send(string message)
    {
        StartPending();
        foreach (Behaviour b in Live(true).Where(b => b && b.enabled && b.gameObject.activeInHierarchy))
        {
            Call(b, message);
        }
    }
    static void Call(Behaviour b, string message, params object[] args)
    {
        if (!messages.TryGetValue((b.GetType(), message), out MethodInfo method))
        {
            messages[(b.GetType(), message)] = method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }
        try
        {
            method?.Invoke(b, args);
        }
        catch (TargetInvocationException e)
        {
            // As in Unity, a script's exception is logged and the loop goes on.
            Console.Error.WriteLine(e.InnerException);
        }
    }

    // Each enabled sphere is at its object's position; a pair that begins to overlap sends
    // OnTriggerEnter to the scripts of both, and enters again only after it has parted.
    static void Triggers()
    {
        StartPending();
        List<SphereCollider> spheres = Active<SphereCollider>().Where(s => s.enabled).ToList();
        HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
        for (int i = 0; i < spheres.Count; i++)
        {
            for (int j = i + 1; j < spheres.Count; j++)
            {
                float reach = spheres[i].radius * spheres[i].transform.localScale.x + spheres[j].radius * spheres[j].transform.localScale.x;
                if ((spheres[i].transform.position - spheres[j].transform.position).sqrMagnitude < reach * reach)
                {
                    now.Add((spheres[i], spheres[j]));
                }
            }
        }
        List<(Collider, Collider)> entered = now.Except(touching).ToList();
        touching = now;
        foreach ((Collider a, Collider b) in entered)
        {
            Enter(a, b);
            Enter(b, a);
        }
    }
    static void Enter(Collider self, Collider other)
    {
        foreach (MonoBehaviour m in self.gameObject.components.OfType<MonoBehaviour>().ToList())
        {
            if (m.started && m.enabled && self.enabled && other.enabled && self.gameObject.activeInHierarchy && other.gameObject.activeInHierarchy)
            {
                Call(m, "OnTriggerEnter", other);
            }
        }
    }

    // A coroutine runs to its first yield at once; WaitForSeconds counts game time, null a frame.
    internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
    {
        Routine r = new Routine { owner = owner, steps = steps };
        if (Step(r))
        {
            routines.Add(r);
        }
    }
    static bool Step(Routine r)
    {
        r.frame = frame;
        if (!r.steps.MoveNext())
        {
            return false;
        }
        r.wake = r.steps.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        return true;
    }

    // A field that points into the original's hierarchy points at the copy; scripts start fresh and
    // each renderer gets its own material when read.
    internal static GameObject Clone(GameObject original)
    {
        Dictionary<Object, Object> map = new Dictionary<Object, Object>();
        GameObject clone = Copy(original, null, map);
        clone.name = original.name + "(Clone)";
        foreach (Component copy in map.Values.OfType<Component>().Where(c => !(c is Transform)))
        {
            for (Type t = copy.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(copy) is Object o && map.TryGetValue(o, out Object mapped))
                    {
                        f.SetValue(copy, mapped);
                    }
                }
            }
        }
        return clone;
    }
    static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
    {
        GameObject go = new GameObject(original.name, original.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes) { tag = original.tag, active = original.active };
        go.transform.Attach(parent);
        go.transform.localPosition = original.transform.localPosition;
        go.transform.localRotation = original.transform.localRotation;
        go.transform.localScale = original.transform.localScale;
        map[original] = go;
        map[original.transform] = go.transform;
        foreach (Component c in original.components.Where(c => !(c is Transform)))
        {
            Component copy = c.Copy();
            map[c] = copy;
            if (copy is Behaviour b)
            {
                b.started = false;
            }
            if (copy is Renderer r)
            {
                r.own = false;
            }
            go.Attach(copy);
        }
        foreach (Transform child in original.transform.children)
        {
            Copy(child.gameObject, go.transform, map);
        }
        return go;
    }

    // A GameObject goes with its children, their components and coroutines.
    static void Kill(Object o)
    {
        if (o is GameObject go && go)
        {
            go.transform.children.ToList().ForEach(child => Kill(child.gameObject));
            go.transform.Attach(null);
            go.components.ForEach(c => c.destroyed = true);
            objects.Remove(go);
        }
        else if (o is Component c && c)
        {
            c.gameObject.components.Remove(c);
        }
        if (!(o is null))
        {
            o.destroyed = true;
        }
    }
}

public static class Time
{
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
    public static float timeScale { get; set; } = 1;
}

public enum KeyCode
{
    Delete
}

public static class Input
{
    // True in the frame after the host pressed the key.
    public static bool GetKeyDown(KeyCode key) => Host.keysDown.Contains(key);
    public static float GetAxis(string axisName) => Host.axes.TryGetValue(axisName, out float value) ? value : 0;
}

public static class Screen
{
    public static int width => 1280;
    public static int height => 720;
}

// Keeps the frame's draws for the host to show.
public static class GUI
{
    public static void DrawTexture(Rect position, Texture image) => Host.drawing.Add((position, image));
}

public static class Resources
{
    public static Object Load(string path) => Host.resources.GetValueOrDefault(path);
}

// Kept in a file in the working folder, so that progress lasts from one run to the next.
public static class PlayerPrefs
{
    const string FileName = "PlayerPrefs.txt";
    static Dictionary<string, int> values;

    static Dictionary<string, int> Values => values ??= File.Exists(FileName) ? File.ReadAllLines(FileName).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
    public static int GetInt(string key) => Values.GetValueOrDefault(key);
    public static void SetInt(string key, int value)
    {
        Values[key] = value;
        Save();
    }
    public static void DeleteAll()
    {
        Values.Clear();
        Save();
    }
    static void Save() => File.WriteAllLines(FileName, Values.Select(p => p.Key + "=" + p.Value));
}
