/*
 * Holds the in-game overlay panels (win, restart, rate and enjoy screens) as a single instance
 * reached through static methods. The first instance survives scene loads, and any later one
 * destroys itself. showRestartScreen also updates the stored best distance and medal and writes
 * them to paired text fields.
 */
using UnityEngine;

public class Menu_Ingame : MonoBehaviour
{
	/// <summary>
	/// Indexed by the stored medal value, which showRestartScreen sets between 0 and 4.
	/// </summary>
	public static string[] medalNames = new string[]{"Bronze", "Silver", "Gold", "Platinum", "Awesome", "Cheater"};
public static Menu_Ingame self;

public GameObject WinScreen;
public GameObject WinScreenLastLevel;
public GameObject RestartScreen;
public GameObject MenuBackground;
public GameObject enjoyScreen;
public GameObject rateScreen;
public GameObject clickGuard;
public GameObject RestartScreenBasic;
public GameObject endCoin;

public GUIText medalText1;
public GUIText medalText2;
public GUIText bestScore1;
public GUIText bestScore2;
public GUIText myScore1;
public GUIText myScore2;

static bool created = false;

public static void clearMe()
{
    if(self != null)
    {
        self.WinScreen.SetActive(false);
        self.WinScreenLastLevel.SetActive(false);
        self.RestartScreen.SetActive(false);
        self.MenuBackground.SetActive(false);
        self.enjoyScreen.SetActive(false);
        self.rateScreen.SetActive(false);
        self.clickGuard.SetActive(false);
        self.endCoin.SetActive(false);

        self.RestartScreenBasic.SetActive(false);
    }
}

void Awake()
{
    if(!created)
    {
        DontDestroyOnLoad(gameObject);
        created = true;
    
        self = this;
        
        if(clickGuard != null)
        {
            // Stretches the guard texture over the whole screen, as measured at startup.
            clickGuard.GetComponent<GUITexture>().pixelInset = new Rect(0, 0, Screen.width, Screen.height);
        }
    }
    else
    {
        Destroy(gameObject);
    }
}

public static void showEnjoyScreen()
{
    Persistent.self.disableUI();
    self.enjoyScreen.SetActive(true);
    self.clickGuard.SetActive(true);
}

public static void showRateScreen()
{
    clearMe();
    iPhoneTextCS.clearMe();
    
    ControlHandler.hideControls();
    AdHandler.hideAdverts();
    
    self.rateScreen.SetActive(true);
	self.clickGuard.SetActive(true);
}

/// <summary>
/// Level 20 gets its own win screen.
/// </summary>
public static void showLevelPassed()
{
    if(Menu_LevelSelect.currentLevelID != 20)
        self.WinScreen.SetActive(true);
    else
        self.WinScreenLastLevel.SetActive(true);
}

public static void showRestartScreenBasic()
{
    self.RestartScreenBasic.SetActive(true);
}

public static void showRestartScreen()
{
    self.RestartScreen.SetActive(true);
    self.endCoin.SetActive(true);
    
    float distanceTraveled = Mathf.Floor(Motorcycle_Controller.bikePos);

    float best = PlayerPrefs.GetFloat("best",0);
    
    int medal = PlayerPrefs.GetInt("medal", 0);
    
    // Best and medal change only on a new best. Example: bikePos 57.8 floors to 57; if best was
    // 30, best becomes 57 and medal becomes 2 (Gold), since 57 is above 40 but not above 100.
    // Because best only rises, the medal never drops.
    if(distanceTraveled > best)
    {
        best = distanceTraveled;
        PlayerPrefs.SetFloat("best",best);
    
        if(best > 20)
            medal = 1;
        if(best > 40)
            medal = 2;
        if(best > 100)
            medal = 3;
        if(best > 200)
            medal = 4;
    
        PlayerPrefs.SetInt("medal",medal);
    }

    string medalString = "Medal: " + medalNames[medal];

    self.medalText1.text = medalString;
    self.medalText2.text = medalString;

    string bestString = best + "m";
    self.bestScore1.text = bestString;
    self.bestScore2.text = bestString;

    string myString = distanceTraveled + "m";
    self.myScore1.text = myString;
    self.myScore2.text = myString;



    switch(medal)
    {
        case 0:
        default:
        // sharedMaterial changes the material asset itself, so every renderer using it takes the
        // new color.
        self.endCoin.renderer.sharedMaterial.color = new Color(.6f,.48f,.15f);
        break;
        case 1:
        self.endCoin.renderer.sharedMaterial.color = new Color(.8f,.8f,.8f);
        break;
        case 2:
        self.endCoin.renderer.sharedMaterial.color = new Color(1.2f,.96f,.06f);
        break;
        case 3: 
        self.endCoin.renderer.sharedMaterial.color = new Color(5,5,6);
        break;
        case 4:
        self.endCoin.renderer.sharedMaterial.color = new Color(1.2f,.3f,.6f);
        break;
        
    }
}
}
