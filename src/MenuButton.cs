/*
 * Turns a GUITexture into a button. clicked() detects a press and release over the texture, by
 * touch on phones or by mouse elsewhere, and Update runs whichever actions the public flags
 * select. Several flags may be set on one button, and each one's action runs on the same click. A
 * click is accepted only after the pointer has once been off the button and after a 20-frame
 * cooldown, and the button grows slightly while held. Return, Space and R act as keyboard
 * shortcuts that bypass both checks.
 */
using UnityEngine;

public class MenuButton : MonoBehaviour
{
	public bool buttonActive = false;
	public bool restartButton = false;
	public bool menuButton = false;
	public bool nextButton = false;
	public bool yesEnjoyButton = false;
	public bool yesRateButton = false;
	public bool noRateButton = false;
	public bool fastButton = false;
	public bool fancyButton = false;
	public bool bikiniButton = false;
	public bool restartIngame = false;
	public bool exitIngame = false;
	public bool submitButton = false;
	public bool highScoresButton = false;
	public bool adButton = false;
	public bool moreGamesButton = false;
	
    bool wasDownInside = false;
    
    /// <summary>
    /// Touch count from the previous frame; a drop in the count while a finger was on the button
    /// counts as a release.
    /// </summary>
    int lastNumTouches = 0;

    /// <summary>
    /// Restarts made through this button, used to show a large ad on every fifth one.
    /// </summary>
    int numResets = 0;
    
    /// <summary>
    /// Frames left before clicks are accepted. Update decrements it before calling clicked(), and
    /// clicks are ignored while it is above -1. After a click sets it to 20, the next 20 frames are
    /// ignored and the 21st can click again. The initial value gives the same delay when the button
    /// first appears.
    /// </summary>
    public int clickTimer = 20;
    
    public Vector3 startSize;
    public static string adURL = string.Empty;
    
    void Awake()
    {
        startSize = transform.localScale;

    }

    /// <summary>
    /// On phones, true if any touch lies over the texture; elsewhere, true if the mouse is over it,
    /// pressed or not.
    /// </summary>
    bool anyFingersDown()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            foreach (Touch currentTouch in Input.touches)
            {
                if (GetComponent<GUITexture>().HitTest(currentTouch.position))
                {
                    return true;
                }
            }
        }
        else
        {
            return GetComponent<GUITexture>().HitTest (Input.mousePosition);
        }
        return false;
    }

    bool had_period_where_no_fingers_down = false;

    bool clicked()
    {
        // No click is reported until a frame has been seen with nothing over the button, so a
        // finger or cursor already resting on the button when it appears cannot trigger it.
        if(!had_period_where_no_fingers_down)
        {
            had_period_where_no_fingers_down = !anyFingersDown();
            return false;
        }
        if(clickTimer > -1)
        {

            wasDownInside = false;
            return false;
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            bool noFingersDown = true;

            int currentNumTouches = Input.touches.Length;
            

            foreach (Touch currentTouch in Input.touches)
            {
                if (GetComponent<GUITexture>().HitTest(currentTouch.position))
                {
                    noFingersDown = false;
                }
            }

            if (!noFingersDown)
            {
                wasDownInside = true;
            }

            // Release is inferred from the touch count dropping, which happens when any finger
            // lifts, not only the one over the button. Example: a finger on the button (count 1)
            // lifts, the count becomes 0, and the click fires.
            if (wasDownInside && lastNumTouches > currentNumTouches)
            {
                wasDownInside = false;
                lastNumTouches = currentNumTouches;
                return true;
            }

            if (noFingersDown)
            {
                wasDownInside = false;
            }

            lastNumTouches = currentNumTouches;
        }
        else
        {
            // A mouse click needs both the press and the release over the texture; moving off the
            // texture drops the press.
            if (GetComponent<GUITexture>().HitTest(Input.mousePosition))
            {
                if(Input.GetMouseButtonDown(0))
                {
                    wasDownInside = true;
                }
                if (Input.GetMouseButtonUp(0))
                {
                    if(wasDownInside)
                    {
                        wasDownInside = false;
                        return true;
                    }
                    else
                    {
                        wasDownInside = false;
                    }
                }

            }
            else
            {
                wasDownInside = false;
            }
        }

        // The button is enlarged by 0.01 per axis while held and restored otherwise.
        if (wasDownInside)
        {
            transform.localScale = startSize + new Vector3(.01f,.01f,.01f);
        }
        else
        {
            transform.localScale = startSize;
        }

        return false;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return)||Input.GetKeyDown(KeyCode.Space))
        {
            if(nextButton)
            {
                doNextLevel();
            }
            if(restartButton)
            {
                Menu_LevelSelect.restartLevel();
            }
        }
        if(Input.GetKeyDown (KeyCode.R))
        {
            if(restartIngame)
            {
                Menu_LevelSelect.restartLevel();
            }
        }
        if(clickTimer > -1)
            clickTimer--;
        if (clicked())
        {
            had_period_where_no_fingers_down = true;
            if(Persistent.self != null)
                Persistent.self.hitSource.Play();
                
            clickTimer = 20;
            
            if(adButton)
                Application.OpenURL(adURL);

			if(submitButton)
            {
                Persistent.Toast("Connecting...");
                PlayConnect.shareScore(PlayerPrefs.GetFloat("best",0));
            }
            if(highScoresButton)
            {
            	Persistent.Toast("Connecting...");
                PlayConnect.showLeaderboard();
            }
            if (restartButton || restartIngame)
            {
                Menu_LevelSelect.restartLevel();
                GoogleAnalytics.recordEvent("Level Restarted: " + Menu_LevelSelect.currentLevelID);
                numResets++;
                // Fires on restarts 5, 10, 15 and so on.
                if (numResets >= 5 && numResets % 5 == 0)
                {
                    AdHandler.showLargeAd();
                }
            }
            if (menuButton || exitIngame)
            {
                GoogleAnalytics.recordEvent("Level Exited: " + Menu_LevelSelect.currentLevelID);
                Menu_LevelSelect.show();
            }
            if (nextButton)
            {
                doNextLevel();
            }
            if (noRateButton)
            {
                doNextLevel();
            }
            if (yesEnjoyButton)
            {
                Menu_Ingame.showRateScreen();
            }
            if (yesRateButton)
            {
                Application.OpenURL(Persistent.rateURL);
                Menu_LevelSelect.show();
            }
            if(moreGamesButton)
            {
                Application.OpenURL(Persistent.moreGamesURL);
            }
            // Graphics buttons act only when both the persistent object and the intro menu exist.
            if(Persistent.self != null && Menu_Intro.self != null)
            {
                if(fastButton)
                {
                    Persistent.setGraphicsFast();
                    Menu_Intro.showLevelSelect();
                }
                if(fancyButton)
                {
                    Persistent.setGraphicsFancy();
                    Menu_Intro.showLevelSelect();
                }
                if(bikiniButton)
                {
                    Persistent.setGraphicsBikini();
                    Menu_Intro.showLevelSelect();
                }

            }
        }
    }
    
    /// <summary>
    /// From level 12 onward the rate screen is shown once, recorded both in PlayerPrefs and in a
    /// session flag. Otherwise the next level loads, and after level 20 the level select is shown
    /// instead. Example: passing level 12 for the first time opens the rate screen; its no button
    /// calls this again, which now loads level 13 because currentLevelID is still 12.
    /// </summary>
    void doNextLevel()
    {
        if(Menu_LevelSelect.currentLevelID >= 12 && PlayerPrefs.GetInt("shownRateScreen") != 1 && !Persistent.shownRateScreen)
        {
            PlayerPrefs.SetInt("shownRateScreen",1);
            Persistent.shownRateScreen = true;
            Menu_Ingame.showRateScreen();
        }
        else if (Menu_LevelSelect.currentLevelID != 20)
        {
            Menu_LevelSelect.nextLevel();
        }
        else
        {
            Menu_LevelSelect.show();
        }
    }

    void OnMouseEnter()
    {
        buttonActive = true;
    }

    void OnMouseExit()
    {
        buttonActive = false;
    }
}
