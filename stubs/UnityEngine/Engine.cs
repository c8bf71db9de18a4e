// Stand-in for the Unity engine (UnityEngine), objects and life cycle: a plain model of the members
// that the game's scripts, the example host and the tests call. It renders nothing; Host is the
// host program's side (scenes, prefabs, frames), which Unity keeps to itself.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;

    public static void Destroy(Object inObject)
    {
        GameObject go = inObject as GameObject;
        // Unlike Unity, which removes the object at the end of the frame and also destroys
        // components passed to it, this stub removes a GameObject and its children at once and
        // ignores anything else.
        if (go == null)
            return;
        foreach (GameObject child in Host.scene.Where(o => o.transform.parent == go.transform).ToList())
            Destroy(child);
        Host.scene.Remove(go);
        go.inScene = false;
    }

    public static void DestroyImmediate(Object inObject)
    {
        Destroy(inObject);
    }

    public static void DontDestroyOnLoad(Object inObject)
    {
        Host.kept.Add((GameObject)inObject);
    }

    public static Object Instantiate(Object inObject)
    {
        GameObject from = (GameObject)inObject;
        // Unity also clones the children; this stub copies only the object and its components.
        GameObject go = new GameObject(from.name + "(Clone)") { tag = from.tag, activeSelf = from.activeSelf };
        go.transform.position = from.transform.position;
        go.transform.localScale = from.transform.localScale;
        foreach (Component c in from.components)
            go.Attach(c.Copy());
        return go;
    }
}

public class Component : Object
{
    static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
    public GameObject gameObject;
    internal bool awoken, started;

    public Transform transform { get { return gameObject.transform; } }

    public T GetComponent<T>() where T : class
    {
        return gameObject.GetComponent<T>();
    }

    internal Component Copy()
    {
        Component c = (Component)MemberwiseClone();
        c.awoken = c.started = false;
        return c;
    }

    // Calls a script's message (Awake, Update, OnTriggerEnter...); an exception is printed, as Unity does.
    internal void Call(string inMessage, params object[] inArgs)
    {
        if (!methods.TryGetValue((GetType(), inMessage), out MethodInfo m))
            methods[(GetType(), inMessage)] = m = GetType().GetMethod(inMessage, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        try
        {
            m?.Invoke(this, inArgs);
        }
        catch (TargetInvocationException e)
        {
            Console.WriteLine(e.InnerException);
        }
    }
}

public class Behaviour : Component { }

public class MonoBehaviour : Behaviour { }

public class Transform : Component
{
    public Vector3 localPosition;
    public Vector3 localScale = new Vector3(1, 1, 1);
    public Transform parent;

    /// <summary>
    /// position here is the local position with the parent ignored; in Unity it is the world
    /// position.
    /// </summary>
    public Vector3 position { get { return localPosition; } set { localPosition = value; } }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public bool activeSelf = true;
    public Transform transform;
    internal bool inScene = true;
    internal List<Component> components = new List<Component>();

    public GameObject(string inName = "GameObject")
    {
        name = inName;
        transform = new Transform { gameObject = this };
        Host.scene.Add(this);
    }

    public bool activeInHierarchy
    {
        get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
    }

    public Renderer renderer { get { return GetComponent<Renderer>(); } }

    public void SetActive(bool inActive)
    {
        activeSelf = inActive;
        Host.AwakeAll();
    }

    public T AddComponent<T>() where T : Component, new()
    {
        T c = new T();
        Attach(c);
        return c;
    }

    internal void Attach(Component inComponent)
    {
        inComponent.gameObject = this;
        components.Add(inComponent);
        Host.AwakeAll();
    }

    public T GetComponent<T>() where T : class
    {
        return components.OfType<T>().FirstOrDefault();
    }

    public static GameObject Find(string inName)
    {
        return Host.scene.FirstOrDefault(o => o.name == inName && o.activeInHierarchy);
    }
}

// The host program's side: the scenes' builders, the prefabs and the frame loop.
public static class Host
{
    public static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
    public static List<GameObject> scene = new List<GameObject>();
    public static bool quit;
    public static string openedURL;
    internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    internal static HashSet<GameObject> kept = new HashSet<GameObject>();
    static bool building;
    static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

    // Takes an object out of the scene as a prefab, registered for Resources.Load under inPath.
    public static GameObject Prefab(GameObject inObject, string inPath = null)
    {
        Object.Destroy(inObject);
        if (inPath != null)
            prefabs[inPath] = inObject;
        return inObject;
    }

    internal static IEnumerable<Collider> Colliders()
    {
        return scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>());
    }

    internal static void Load(int inIndex)
    {
        foreach (GameObject go in scene.Where(o => o.transform.parent == null && !kept.Contains(o)).ToList())
            Object.Destroy(go);
        building = true;
        scenes[inIndex]();
        building = false;
        AwakeAll();
    }

    internal static void AwakeAll()
    {
        if (building)
            return;
        foreach (Component c in scene.ToList().SelectMany(o => o.components.ToList()))
        {
            if (!c.awoken && c.gameObject.inScene && c.gameObject.activeInHierarchy)
            {
                c.awoken = true;
                c.Call("Awake");
            }
        }
    }

    public static void Frame()
    {
        // Unity may run FixedUpdate zero or several times a frame on its fixed step; this stub
        // calls it once each frame.
        foreach (string message in new[] { "Start", "FixedUpdate", "Update", "LateUpdate" })
        {
            bool start = message == "Start";
            foreach (Component c in scene.ToList().SelectMany(o => o.components.ToList()))
            {
                if (!c.awoken || c.started == start || !c.gameObject.inScene || !c.gameObject.activeInHierarchy)
                    continue;
                c.started = true;
                c.Call(message);
            }
        }
        List<Collider> colliders = Colliders().ToList();
        HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
        foreach (Collider a in colliders.Where(c => !c.isTrigger))
        {
            foreach (Collider trigger in colliders.Where(c => c.isTrigger && c.Overlaps(a)))
            {
                now.Add((a, trigger));
                if (!touching.Contains((a, trigger)))
                    foreach (Component c in a.gameObject.components.ToList())
                        c.Call("OnTriggerEnter", trigger);
            }
        }
        touching = now;
        Time.time += Time.deltaTime;
        Input.keysDown.Clear();
        Input.keysUp.Clear();
        Input.mouseDown = Input.mouseUp = false;
        Input.touches = new Touch[0];
    }
}
