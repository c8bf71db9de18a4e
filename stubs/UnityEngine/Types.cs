// Stand-in for the Unity engine (UnityEngine), the rest: maths, input, settings, GUI, physics and
// downloads, with only the members that the game's scripts, the example host and the tests call.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public Vector2(float inX, float inY) { x = inX; y = inY; }
    public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float inX, float inY, float inZ) { x = inX; y = inY; z = inZ; }
    public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
    public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
}

public struct Rect
{
    public float x, y, width, height;
    public Rect(float inX, float inY, float inWidth, float inHeight) { x = inX; y = inY; width = inWidth; height = inHeight; }
}

public struct Color
{
    public float r, g, b;
    public Color(float inR, float inG, float inB) { r = inR; g = inG; b = inB; }
}

public struct Ray { public Vector3 origin; }

public struct RaycastHit { public Collider collider; public float distance; }

public class Material { public Color color; }

public class Renderer : Component
{
    public bool enabled = true;
    public Material sharedMaterial = new Material();
}

public class MeshRenderer : Renderer { }

// A box at the transform, localScale its size.
public class Collider : Component
{
    public bool isTrigger;

    internal bool Overlaps(Collider inOther)
    {
        Vector3 d = transform.position - inOther.transform.position;
        Vector3 s = (transform.localScale + inOther.transform.localScale) * .5f;
        return Math.Abs(d.x) < s.x && Math.Abs(d.y) < s.y && Math.Abs(d.z) < s.z;
    }
}

public static class Physics
{
    // The nearest active collider under the ray, which looks along +z.
    public static bool Raycast(Ray inRay, out RaycastHit hit)
    {
        hit = new RaycastHit();
        foreach (Collider c in Host.Colliders())
        {
            Vector3 d = c.transform.position - inRay.origin;
            Vector3 s = c.transform.localScale * .5f;
            if (Math.Abs(d.x) < s.x && Math.Abs(d.y) < s.y && d.z > 0 && (hit.collider == null || d.z < hit.distance))
                hit = new RaycastHit { collider = c, distance = d.z };
        }
        return hit.collider != null;
    }
}

// Orthographic, looking along +z.
public class Camera : Behaviour
{
    public float orthographicSize = 5;

    public static Camera main
    {
        get { return Host.scene.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(); }
    }

    float pixelsPerUnit { get { return Screen.height / 2f / orthographicSize; } }

    public Ray ScreenPointToRay(Vector3 inPoint)
    {
        Vector3 p = transform.position;
        return new Ray { origin = new Vector3(p.x + (inPoint.x - Screen.width / 2f) / pixelsPerUnit, p.y + (inPoint.y - Screen.height / 2f) / pixelsPerUnit, p.z) };
    }

    public Vector3 WorldToScreenPoint(Vector3 inPoint)
    {
        Vector3 p = inPoint - transform.position;
        return new Vector3(p.x * pixelsPerUnit + Screen.width / 2f, p.y * pixelsPerUnit + Screen.height / 2f, p.z);
    }
}

public enum RuntimePlatform { LinuxPlayer, IPhonePlayer, Android }

public static class Application
{
    public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

    public static void LoadLevel(int inIndex)
    {
        Host.Load(inIndex);
    }

    public static void OpenURL(string inURL)
    {
        // Unity opens the URL; this stub only prints it and keeps it in Host.openedURL.
        Console.WriteLine("[OpenURL] " + inURL);
        Host.openedURL = inURL;
    }

    public static void Quit()
    {
        Console.WriteLine("[Application.Quit]");
        Host.quit = true;
    }
}

public static class Resources
{
    public static Object Load(string inPath, Type inType)
    {
        // The type argument is ignored here; Unity returns only an asset of that type.
        return Host.prefabs.TryGetValue(inPath, out GameObject go) ? go : null;
    }
}

public enum KeyCode { Return, Space, R, Escape, F6 }

public enum TouchPhase { Began }

public struct Touch
{
    public Vector2 position;
    public TouchPhase phase;
}

// Set by the host for one frame (the mouse position stays).
public static class Input
{
    public static Vector3 mousePosition;
    public static bool mouseDown, mouseUp;
    public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
    public static Touch[] touches = new Touch[0];

    /// <summary>
    /// Only button 0 is modelled; Unity also reports buttons 1 and 2.
    /// </summary>
    public static bool GetMouseButtonDown(int inButton) { return inButton == 0 && mouseDown; }
    public static bool GetMouseButtonUp(int inButton) { return inButton == 0 && mouseUp; }
    public static bool GetKeyDown(KeyCode inKey) { return keysDown.Contains(inKey); }
    public static bool GetKeyUp(KeyCode inKey) { return keysUp.Contains(inKey); }
}

// Kept in a file, so that they last across runs; a test sets its own path first.
public static class PlayerPrefs
{
    public static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
    static Dictionary<string, string> values;

    static Dictionary<string, string> Values
    {
        get { return values ??= File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>(); }
    }

    public static int GetInt(string inKey, int inDefault = 0) { return Values.TryGetValue(inKey, out string v) ? int.Parse(v) : inDefault; }
    public static float GetFloat(string inKey, float inDefault = 0) { return Values.TryGetValue(inKey, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : inDefault; }
    /// <summary>
    /// Each Set writes the file at once; Unity keeps changes in memory until Save or quit.
    /// </summary>
    public static void SetInt(string inKey, int inValue) { Values[inKey] = inValue.ToString(); Save(); }
    public static void SetFloat(string inKey, float inValue) { Values[inKey] = inValue.ToString(CultureInfo.InvariantCulture); Save(); }
    public static void Save() { File.WriteAllLines(path, Values.Select(p => p.Key + "=" + p.Value)); }
}

public static class QualitySettings
{
    public static string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
    static int level = 3;

    public static int GetQualityLevel() { return level; }
    public static void SetQualityLevel(int inLevel) { level = inLevel; }
}

public static class Screen
{
    /// <summary>
    /// A fixed size; Unity reports the real screen or window size.
    /// </summary>
    public static int width = 800, height = 480;
}

public static class Time
{
    /// <summary>
    /// deltaTime stays at .02 here; in Unity it is the measured length of the last frame.
    /// </summary>
    public static float time, deltaTime = .02f;
}

public static class Debug
{
    public static void Log(object inMessage) { Console.WriteLine(inMessage); }
}

public static class Mathf
{
    public static float Floor(float f) { return (float)Math.Floor(f); }
}

public static class Random
{
    static System.Random random = new System.Random();

    public static int Range(int inMin, int inMax) { return random.Next(inMin, inMax); }
}

public enum TextureFormat { RGB24 }

public class Texture2D : Object
{
    public int width, height;

    public Texture2D(int inWidth, int inHeight, TextureFormat inFormat, bool inMipmap) { width = inWidth; height = inHeight; }
}

// Placed at its transform position times the screen size, plus pixelInset, in pixels.
public class GUITexture : Behaviour
{
    public Texture2D texture;
    public Rect pixelInset;

    public bool HitTest(Vector3 inPoint)
    {
        float x = transform.position.x * Screen.width + pixelInset.x, y = transform.position.y * Screen.height + pixelInset.y;
        return inPoint.x >= x && inPoint.x < x + pixelInset.width && inPoint.y >= y && inPoint.y < y + pixelInset.height;
    }
}

public class GUIText : Behaviour
{
    public string text = "";
}

// No sound device: it counts and prints.
public class AudioSource : Behaviour
{
    public int plays;

    public void Play()
    {
        plays++;
        Console.WriteLine("[sound] " + gameObject.name);
    }
}

// A real HTTP GET of the URL.
public class WWW
{
    static HttpClient client = new HttpClient();
    Task<byte[]> download;

    public WWW(string inURL) { download = client.GetByteArrayAsync(inURL); }

    public bool isDone { get { return download.IsCompleted; } }
    /// <summary>
    /// Only 0 or 1; Unity's progress also gives fractions while downloading.
    /// </summary>
    public float progress { get { return isDone ? 1 : 0; } }
    public byte[] bytes { get { return download.IsCompletedSuccessfully ? download.Result : null; } }
    public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }
    public string error { get { return download.IsFaulted ? download.Exception.InnerException.Message : null; } }

    // Takes the image's size from its PNG header; nothing is drawn.
    public void LoadImageIntoTexture(Texture2D inTexture)
    {
        if (bytes == null || bytes.Length < 24)
            return;
        inTexture.width = BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(16));
        inTexture.height = BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(20));
    }
}
