// The host's part, as Unity plays it: builds scene 0 and scene 1 (blank placeholders: objects, sizes
// and positions only) and the prefabs, starts the IAS ad server stand-in, loads scene 0, then runs
// frames and reads one command a line: click NAME, touch NAME, key NAME, move X, frames N, screen.
using System;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Example
{
    // Real time a frame takes, so that downloads go on between frames as in a running game.
    public static int frameMillis = 20;
    /// <summary>
    /// Counts the buttons made since the menu scene began building; Button uses it to give each
    /// button its own place, and BuildMenus resets it so a rebuilt scene gets the same layout.
    /// </summary>
    static int buttonCount;

    public static void Main()
    {
        Start();
        string line;
        // Ends at the end of input or once Application.Quit has set Host.quit; the flag is checked
        // before each read, so a command that quits ends the loop before another line is read.
        while (!Host.quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Run(line);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException)
            {
                Console.WriteLine(e.Message);
            }
        }
    }

    public static void Start()
    {
        IASConnect.jsonURL = IASServer.Start() + "ad/15.json";
        // Scene 0 holds only an object with LoadingScript, and scene 1 is built by BuildMenus;
        // Host.Load runs each builder after destroying the old scene's root objects.
        Host.scenes[0] = () => Make("Loading").AddComponent<LoadingScript>();
        Host.scenes[1] = BuildMenus;
        Application.LoadLevel(0);
        // 25 frames of 20 ms give about half a second of real time, so downloads started while
        // loading can make progress.
        Frames(25);
    }

    public static void Run(string inLine)
    {
        Console.WriteLine("> " + inLine);
        // Split into at most two parts, so the argument keeps its spaces: "click Main Camera"
        // gives the argument "Main Camera"; an empty line falls to the default case.
        string[] words = inLine.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "click":
            case "touch":
                // Find returns only active objects, so a button on a hidden panel is reported as
                // missing.
                GameObject go = GameObject.Find(arg);
                if (go == null)
                {
                    Console.WriteLine("no active object named " + arg);
                    return;
                }
                Press(ScreenPoint(go), words[0] == "touch");
                break;
            case "key":
                // Down and up go in separate frames, because Host.Frame clears both key sets at
                // the end of every frame.
                KeyCode key = Enum.Parse<KeyCode>(arg);
                Input.keysDown.Add(key);
                Host.Frame();
                Input.keysUp.Add(key);
                Host.Frame();
                break;
            case "move":
                // The bike is the clone of the prefab named by Menu_LevelSelect.bikeString; with
                // no such active object the loop is skipped and only the closing frames run.
                GameObject bike = GameObject.Find(Menu_LevelSelect.bikeString + "(Clone)");
                float x = float.Parse(arg);
                while (bike != null && bike.transform.position.x != x)
                {
                    Vector3 b = bike.transform.position;
                    // Steps at most one unit per frame, so a trigger on the way is met in its own
                    // frame: from x 0 to 2.5 the bike goes to 1, then 2, then 2.5.
                    b.x = Math.Abs(x - b.x) <= 1 ? x : b.x + Math.Sign(x - b.x);
                    bike.transform.position = b;
                    Host.Frame();
                }
                break;
            case "frames":
                // This and the cases below return, skipping the 25 closing frames.
                Frames(int.Parse(arg));
                return;
            case "screen":
                // Prints every active object's name, then the text of each active GUIText that is
                // not empty.
                Console.WriteLine("active: " + string.Join(", ", Host.scene.Where(o => o.activeInHierarchy).Select(o => o.name)));
                foreach (GUIText t in Host.scene.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<GUIText>()).Where(t => t != null && t.text != ""))
                    Console.WriteLine(t.gameObject.name + ": " + t.text);
                return;
            default:
                Console.WriteLine("commands: click NAME, touch NAME, key NAME, move X, frames N, screen");
                return;
        }
        // Clicks, touches, keys and moves are followed by 25 frames so scene loads, downloads and
        // timers can settle before the next command.
        Frames(25);
    }

    static void Frames(int inCount)
    {
        for (int i = 0; i < inCount && !Host.quit; i++)
        {
            Thread.Sleep(frameMillis);
            Host.Frame();
        }
    }

    // Where the object is on the screen: a GUI element's middle, or under the camera.
    public static Vector3 ScreenPoint(GameObject inObject)
    {
        // For a GUITexture the point is its transform's screen fraction times the screen size plus
        // the middle of its inset: at x .05 with inset (-30, -15, 60, 30) on an 800-pixel-wide
        // screen, 40 - 30 + 30 gives 40, the same middle that HitTest uses.
        GUITexture gt = inObject.GetComponent<GUITexture>();
        if (gt == null)
            return Camera.main.WorldToScreenPoint(inObject.transform.position);
        Vector3 p = gt.transform.position;
        return new Vector3(p.x * Screen.width + gt.pixelInset.x + gt.pixelInset.width / 2, p.y * Screen.height + gt.pixelInset.y + gt.pixelInset.height / 2, 0);
    }

    // Pressed and released over the point, by mouse, or by a finger on a phone platform.
    static void Press(Vector3 inPoint, bool inTouch)
    {
        // The platform is saved and put back after the two frames, so a touch looks like Android
        // only while it is handled.
        RuntimePlatform platform = Application.platform;
        if (inTouch)
        {
            Application.platform = RuntimePlatform.Android;
            // A touch is only the Began phase, sent in the first frame.
            Input.touches = new[] { new Touch { position = new Vector2(inPoint.x, inPoint.y), phase = TouchPhase.Began } };
        }
        else
        {
            Input.mousePosition = inPoint;
            Input.mouseDown = true;
        }
        Host.Frame();
        // The release comes in the second frame and only for the mouse; Host.Frame has already
        // cleared mouseDown and the touches.
        Input.mouseUp = !inTouch;
        Host.Frame();
        Application.platform = platform;
        // The pointer is then parked off screen, so later frames press no button.
        Input.mousePosition = new Vector3(-1, -1, 0);
    }

    /// <summary>
    /// Positions are world units for scene objects but screen fractions for GUI elements, which
    /// Button and the text objects rely on.
    /// </summary>
    static GameObject Make(string inName, GameObject inParent = null, float inX = 0, float inY = 0, bool inActive = true)
    {
        GameObject go = new GameObject(inName);
        if (inParent != null)
            go.transform.parent = inParent.transform;
        go.transform.position = new Vector3(inX, inY, 0);
        go.SetActive(inActive);
        return go;
    }

    // A GUI button with its MenuButton flag set, each in a place of its own.
    static GameObject Button(string inName, GameObject inParent, string inFlag = null)
    {
        // Ten buttons a row: button n (from 0) goes to x (n % 10 + .5) / 10 and y .9 less .1 for
        // each full row, so button 12 lands at x .25, y .8; the x is worked out before the count
        // goes up.
        GameObject go = Make(inName, inParent, (buttonCount % 10 + .5f) / 10, .9f - buttonCount++ / 10 * .1f);
        go.AddComponent<GUITexture>().pixelInset = new Rect(-30, -15, 60, 30);
        // Sets the MenuButton bool field named by the flag, or by the name plus "Button"
        // (moreGames gives moreGamesButton); the field must exist, since GetField otherwise gives
        // null.
        typeof(MenuButton).GetField(inFlag ?? inName + "Button").SetValue(go.AddComponent<MenuButton>(), true);
        return go;
    }

    static GameObject Panel(string inName, GameObject inParent, params string[] inButtons)
    {
        // Panels start hidden, so their buttons can't be found or pressed until the game shows the
        // panel.
        GameObject go = Make(inName, inParent, 0, 0, false);
        foreach (string b in inButtons)
            Button(b, go);
        return go;
    }

    static GameObject Box(string inName, GameObject inParent, float inX, float inY, float inSize)
    {
        GameObject go = Make(inName, inParent, inX, inY);
        // localScale is the box's size in the collider overlap and raycast tests.
        go.transform.localScale = new Vector3(inSize, inSize, 1);
        go.AddComponent<Collider>();
        return go;
    }

    static void BuildMenus()
    {
        // Reset so that every rebuild of the scene gives the same button layout.
        buttonCount = 0;
        GameObject cam = Make("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraFollow2D>();

        GameObject persistent = Make("Persistent");
        Persistent keep = persistent.AddComponent<Persistent>();
        keep.hitSource = persistent.AddComponent<AudioSource>();
        // The ad button starts hidden and gets a larger inset than the other buttons.
        keep.adTexture = Button("adTexture", persistent, "adButton").GetComponent<GUITexture>();
        keep.adTexture.pixelInset = new Rect(-64, -32, 128, 64);
        keep.adTexture.gameObject.SetActive(false);
        keep.toastText = Make("toast", persistent, .5f, .5f, false).AddComponent<GUIText>();

        Make("IASConnect").AddComponent<IASConnect>();

        GameObject intro = Make("Intro");
        Menu_Intro menuIntro = intro.AddComponent<Menu_Intro>();
        // LevelSelect is a hidden root, so the Menu_LevelSelect added to it below does not wake
        // until the object is shown.
        menuIntro.levelSelect = Make("LevelSelect", null, 0, 0, false);
        foreach (string b in new[] { "fast", "fancy", "bikini" })
            Button(b, intro);
        menuIntro.moreGamesButton = Button("moreGames", intro);

        Menu_LevelSelect levelSelect = menuIntro.levelSelect.AddComponent<Menu_LevelSelect>();
        for (int i = 1; i <= 20; i++)
            Box(i.ToString(), levelSelect.gameObject, (i - 1) % 5 * 3 - 6, 3.5f - (i - 1) / 5 * 2.2f, 2).AddComponent<MeshRenderer>();
        Box("undo", levelSelect.gameObject, 7.5f, -4, 1).AddComponent<MeshRenderer>();
        levelSelect.loadingScreen = Make("loadingScreen", null, .5f, .5f, false);
        levelSelect.loadingScreen.AddComponent<GUIText>().text = "Loading...";
        levelSelect.mobControls = Make("controls", null, 0, 0, false).AddComponent<mobileControlsCS>();
        Button("restartIngame", levelSelect.mobControls.gameObject, "restartIngame");
        Button("exitIngame", levelSelect.mobControls.gameObject, "exitIngame");
        // A second moreGames button, hidden and outside any panel, held by the level select.
        levelSelect.moreGamesButton = Button("moreGames", null).GetComponent<GUITexture>();
        levelSelect.moreGamesButton.gameObject.SetActive(false);
        levelSelect.phoneText = Make("phoneText", null, .5f, .95f).AddComponent<iPhoneTextCS>();
        levelSelect.phoneText.gameObject.AddComponent<GUIText>();

        GameObject ingame = Make("Ingame");
        Menu_Ingame menuIngame = ingame.AddComponent<Menu_Ingame>();
        menuIngame.WinScreen = Panel("WinScreen", ingame, "next", "menu");
        menuIngame.WinScreenLastLevel = Panel("WinScreenLastLevel", ingame, "next", "menu");
        menuIngame.RestartScreen = Panel("RestartScreen", ingame, "restart", "menu", "submit", "highScores");
        menuIngame.RestartScreenBasic = Panel("RestartScreenBasic", ingame, "restart", "menu");
        menuIngame.MenuBackground = Panel("MenuBackground", ingame);
        menuIngame.enjoyScreen = Panel("enjoyScreen", ingame, "yesEnjoy", "noRate");
        menuIngame.rateScreen = Panel("rateScreen", ingame, "yesRate", "noRate");
        menuIngame.clickGuard = Make("clickGuard", ingame, 0, 0, false);
        menuIngame.clickGuard.AddComponent<GUITexture>();
        menuIngame.endCoin = Make("endCoin", ingame, 0, 0, false);
        menuIngame.endCoin.AddComponent<MeshRenderer>();
        // Each of these Menu_Ingame GUIText fields, found by name through reflection, gets a text
        // object inside the restart screen.
        foreach (string t in new[] { "medalText1", "medalText2", "bestScore1", "bestScore2", "myScore1", "myScore2" })
            typeof(Menu_Ingame).GetField(t).SetValue(menuIngame, Make(t, menuIngame.RestartScreen).AddComponent<GUIText>());

        // The hazard sits 45 units right and the finish 15 left of the origin; Prefab takes both
        // out of the scene, so they only appear as clones.
        GameObject hazard = Host.Prefab(Box("hazard", null, 45, 0, 1));
        GameObject finish = Host.Prefab(Box("finish", null, -15, 0, 1));
        hazard.GetComponent<Collider>().isTrigger = finish.GetComponent<Collider>().isTrigger = true;
        finish.tag = "Finish";
        for (int i = 1; i <= 20; i++)
            Host.Prefab(Make("lev_" + i), "lev_" + i).AddComponent<Wrapper>().pieces = new[] { hazard, finish };
        foreach (string b in new[] { "MotorcycleCSM", "MotorcycleBikini" })
            Host.Prefab(Box(b, null, 0, 0, 1), b).AddComponent<Motorcycle_Controller>();
    }
}
