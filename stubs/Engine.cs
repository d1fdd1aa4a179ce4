// Stand-in for the Unity engine: objects, components and the scene graph, with just the members
// that the game's scripts call. It is not Unity; Host.cs runs it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class HideInInspector : Attribute
{
}

public class Object
{
    internal bool destroyed;
    public virtual string name { get; set; }

    // A destroyed Object equals null and is false.
    public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
    public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
    {
        return (T)Instantiate((Object)original, position, rotation);
    }
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
    {
        // Only GameObjects can be cloned in this stub; any other Object fails the cast, unlike
        // Unity, which also clones a component together with its GameObject.
        GameObject clone = Host.Clone((GameObject)original);
        clone.transform.position = position;
        clone.transform.rotation = rotation;
        return clone;
    }
    // At the end of the frame, or t seconds of game time later.
    public static void Destroy(Object obj, float t = 0)
    {
        Host.destroyQueue.Add((obj, Time.time + t));
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public Transform transform;
    internal readonly List<Component> components = new List<Component>();
    internal bool active = true;

    public GameObject(string name, params Type[] components)
    {
        this.name = name;
        transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
        Attach(transform);
        foreach (Type type in components.Where(t => t != typeof(RectTransform)))
        {
            Attach((Component)Activator.CreateInstance(type));
        }
        Host.objects.Add(this);
    }
    internal void Attach(Component c)
    {
        c.gameObject = this;
        components.Add(c);
    }

    public GameObject gameObject => this;
    public bool activeSelf => active;
    public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
    /// <summary>
    /// Only the flag changes: no OnEnable or OnDisable is sent, unlike Unity.
    /// </summary>
    public void SetActive(bool value) => active = value;
    public bool CompareTag(string value) => tag == value;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    /// <summary>
    /// Inactive children are searched too, unlike Unity, where this overload looks only at active
    /// objects.
    /// </summary>
    public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
    // Itself first, then its children depth first.
    public T[] GetComponentsInChildren<T>() => components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
    /// <summary>
    /// Any tag string works here, unlike Unity, which throws for a tag that is not defined.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    // Active scene objects only, in the order made.
    public static GameObject[] FindGameObjectsWithTag(string tag) => Host.objects.Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public string tag => gameObject.tag;
    public bool CompareTag(string value) => gameObject.CompareTag(value);
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    internal Component Copy() => (Component)MemberwiseClone();
}

public class Behaviour : Component
{
    public bool enabled = true;
    internal bool started;
}

public class MonoBehaviour : Behaviour
{
    public void StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
}

// Holds no state, so one can be yielded many times.
public class WaitForSeconds
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

// A child follows its parent's position, rotation and scale.
public class Transform : Component
{
    public Vector3 localPosition;
    internal Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;
    Transform parentTransform;
    internal readonly List<Transform> children = new List<Transform>();

    public Transform parent { get => parentTransform; set => SetParent(value); }
    Vector3 lossyScale => parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
    public Vector3 position
    {
        get => parentTransform is null ? localPosition : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPosition);
        set => localPosition = parentTransform is null ? value : Divide(Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position), parentTransform.lossyScale);
    }
    static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
    public Quaternion rotation
    {
        get => parentTransform is null ? localRotation : parentTransform.rotation * localRotation;
        set => localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
    }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
    public Vector3 forward => rotation * Vector3.forward;
    // Along its own axes.
    public void Translate(Vector3 translation) => position += rotation * translation;
    // Keeps the world position and rotation.
    public void SetParent(Transform newParent)
    {
        Vector3 p = position;
        Quaternion r = rotation;
        Attach(newParent);
        position = p;
        rotation = r;
    }
    internal void Attach(Transform newParent)
    {
        parentTransform?.children.Remove(this);
        parentTransform = newParent;
        newParent?.children.Add(this);
    }
}

public class RectTransform : Transform
{
    public Vector3 anchoredPosition3D;
}

public class Camera : Behaviour
{
    public float fieldOfView = 60;

    // Perspective from the camera's transform, in pixels with y up.
    public Vector3 WorldToScreenPoint(Vector3 p)
    {
        Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
        float f = Screen.height / 2f / (float)Math.Tan(fieldOfView * Math.PI / 360);
        return new Vector3(Screen.width / 2f + local.x * f / local.z, Screen.height / 2f + local.y * f / local.z, local.z);
    }
}

public class Collider : Behaviour
{
}

public class SphereCollider : Collider
{
    public float radius = 0.5f;
}

public class Texture : Object
{
}

public class Texture2D : Texture
{
}

public class Material : Object
{
    public Texture mainTexture;
}

public class Renderer : Component
{
    Material shared;
    internal bool own;

    // As in Unity, the first read gives this renderer its own copy of the material.
    public Material material
    {
        get
        {
            if (!own)
            {
                shared = new Material { mainTexture = shared?.mainTexture };
                own = true;
            }
            return shared;
        }
        set
        {
            shared = value;
            own = true;
        }
    }
}

public class SkinnedMeshRenderer : Renderer
{
}

// Keeps the parameters that the scripts set.
public class Animator : Behaviour
{
    public readonly Dictionary<string, bool> values = new Dictionary<string, bool>();

    public void SetBool(string name, bool value) => values[name] = value;
    /// <summary>
    /// A trigger stays true until it is set again, unlike Unity, which resets it once a transition
    /// uses it.
    /// </summary>
    public void SetTrigger(string name) => values[name] = true;
}
