/*
 * Runs the intro menu. Each frame it tries to place the bottom-left in-house advert until one
 * succeeds, shows the top-right ad once, and quits on Escape. openLevelSelect switches to the
 * level select and clears the static ad flags, so both ads are placed again on the next visit.
 */
using UnityEngine;

public class Menu_Intro : MonoBehaviour
{
public static Menu_Intro self = null;
bool buttonActive = false;
public GameObject levelSelect = null;
public GameObject moreGamesButton = null;
void Start()
{
    self = this;
        gameObject.SetActive (true);
        // Testing mode wipes the saved rate flag, medal and best distance.
        if(Persistent.testing)
        {
            PlayerPrefs.SetInt("shownRateScreen",0);
            PlayerPrefs.SetInt("medal", 0);
            PlayerPrefs.SetFloat("best",0);
            PlayerPrefs.Save ();
        }
}

static bool addedIAS = false;
static bool addedAdmob = false;

int frameCount = 0;

void Update()
{
    if(Persistent.self != null)
    {
        if(!Persistent.disableIAS && !addedIAS && IASConnect.has_downloaded_adverts)
        {
            addedIAS = IASConnect.simpleAdvert(true);
                if (addedIAS)
                {
                    Persistent.self.adTexture.gameObject.SetActive(true);
                }
            }
            
        if(!Persistent.disableAds && !addedAdmob)
        {
            addedAdmob = true;
            AdHandler.showTopRightAdvert(true, false);
        }
    }
    
    if(Input.GetKeyUp(KeyCode.Escape))
    {
        // Quits only when the key release follows a key press seen here.
        if(escWasDown)
            Application.Quit();
        escWasDown = false;
    }
    if(Input.GetKeyDown(KeyCode.Escape))
        escWasDown = true;
    
    frameCount++;
}

public static void showLevelSelect()
{
	if(self != null)
		self.openLevelSelect();
}

void openLevelSelect()
{
	levelSelect.SetActive(true);
	Menu_LevelSelect.show();
	gameObject.SetActive(false);
	Persistent.self.adTexture.gameObject.SetActive(false);
	addedIAS = false;
	addedAdmob = false;
	frameCount = 0;
}

bool escWasDown = false;
}
