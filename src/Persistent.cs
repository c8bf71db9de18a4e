/*
 * Keeps one object alive across scene loads, holding the ad texture, the hit sound and the toast
 * text, next to static flags and store links that other scripts read. The first instance to wake
 * becomes self and is kept; any later copy, as a rebuilt menu scene makes, destroys itself. Toast
 * shows a message for three seconds, counted down in Update by frame time, and the setGraphics
 * methods choose a quality level and the bike prefab name.
 */
using UnityEngine;

public class Persistent : MonoBehaviour
{
public static Persistent self;
public static bool disableIAS = false;
public static bool disableAds = false;
public static bool testing = false;
public static bool shownRateScreen = false;
public static string rateURL = "market://details?id=com.example.motorbike";
public static string moreGamesURL = "market://search?q=pub:Example";
public static float toastTimer = 0;

public GUITexture adTexture;
public AudioSource hitSource;
public GUIText toastText;

static bool created = false;

void Awake()
{
    if(!created)
    {
        DontDestroyOnLoad(gameObject);
        created = true;
        self = this;
    }
    else
    {
        Destroy(gameObject);
    }
}

void Update()
{
    if(toastTimer > 0)
    {
        toastTimer -= Time.deltaTime;
        if(toastTimer <= 0)
            toastText.gameObject.SetActive(false);
    }
}

public static void Toast(string inString)
{
    // Needs self, so a Persistent must have woken before any toast is shown.
    self.toastText.text = inString;
    self.toastText.gameObject.SetActive(true);
    toastTimer = 3;
}

public static void setGraphicsFast()
{
    QualitySettings.SetQualityLevel(0);
    Menu_LevelSelect.bikeString = "MotorcycleCSM";
}

public static void setGraphicsFancy()
{
    QualitySettings.SetQualityLevel(QualitySettings.names.Length - 1);
    Menu_LevelSelect.bikeString = "MotorcycleCSM";
}

public static void setGraphicsBikini()
{
    QualitySettings.SetQualityLevel(QualitySettings.names.Length - 1);
    Menu_LevelSelect.bikeString = "MotorcycleBikini";
}

public void disableUI()
{
    ControlHandler.hideControls();
    adTexture.gameObject.SetActive(false);
}
}
