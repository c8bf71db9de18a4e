/*
 * Runs level selection and level loading. Level buttons are objects named by number, and a button
 * whose MeshRenderer is disabled is unlocked and loads that level when clicked or touched.
 * LoadLevel clears the old state and either finishes at once (same level) or leaves the level
 * number in levelCache for LateUpdate to load. Loading ends only when both the level and the bike
 * report in through RegisterLevelDidLoad and RegisterBikeDidLoad, which then show the controls and
 * start play. LevelComplete and LevelCrash handle the end of a run.
 */
using UnityEngine;

public class Menu_LevelSelect : MonoBehaviour
{
	public static string bikeString = "MotorcycleCSM";

public GameObject loadingScreen;
public mobileControlsCS mobControls;
public iPhoneTextCS phoneText;
public static Menu_LevelSelect self;
public static bool playing = false;
public static bool loading = false;
public static bool has_selected_one_level = false;

public GUITexture moreGamesButton;

static bool needsRefresh = false;

int frameCount = 0;

bool escWasDown = false;

void Awake()
{
	self = this;
}

void refresh()
{

	needsRefresh = false;
    // A fresh install reads 0, so level 1 is always unlocked.
    if(PlayerPrefs.GetInt("levelMax") == 0)
        PlayerPrefs.SetInt("levelMax",1);
    
	// Disables the renderer on buttons 1 to levelMax, which is what makes them clickable in
	// Update.
	for(int i = 1; i < PlayerPrefs.GetInt("levelMax")+1;i++)
	{
		GameObject.Find(i.ToString()).GetComponent<MeshRenderer>().enabled = false;
	}
    
    
    
    if(Persistent.testing)
    {
        for(int i = 1; i <= 20;i++)
        {
            GameObject.Find(i.ToString()).GetComponent<MeshRenderer>().enabled = false;
        }
    }
}



/// <summary>
/// Level waiting to be loaded by LateUpdate, or -1 when none is pending.
/// </summary>
static int levelCache = -1;

public static string currentLevel = "lev_1";
public static int currentLevelID;

public static int levelFrameCount = 0;

void FixedUpdate()
{
    if(playing)
        levelFrameCount++;

    frameCount++;
}

void LateUpdate()
{
    // LateUpdate runs only while this object is active, which LoadLevel ensures;
    // continueLoadingLevel clears the cache and deactivates the object again.
    if(levelCache > -1)
    {
        continueLoadingLevel(levelCache);
        
    }
}

void Update()
{
    if(needsRefresh)
		refresh();

    Ray myRay = Camera.main.ScreenPointToRay(Input.mousePosition);

    // F6 switches on testing mode, which unlocks all 20 levels.
    if (Input.GetKeyDown(KeyCode.F6) && !Persistent.testing)
    {
        Persistent.testing = true;
        refresh();
    }

    RaycastHit hit;
    if (Physics.Raycast(myRay, out hit))
    {
        if (Input.GetMouseButtonDown(0) && hit.collider != null)
        {
            if (hit.collider.gameObject.GetComponent<MeshRenderer>() != null)
            {
                if (hit.collider.gameObject.GetComponent<MeshRenderer>().enabled == false)
                {
                    int id = int.Parse(hit.collider.gameObject.name);

                    LoadLevel(id);
                }

                if (hit.collider.gameObject.name == "undo")
                {
                    showIntro();
                }
            }
        }
    }


    foreach (Touch t in Input.touches)
    {
        if (t.phase == TouchPhase.Began)
        {
            Ray tRay = Camera.main.ScreenPointToRay(t.position);

            RaycastHit tHit;
            if (Physics.Raycast(tRay, out tHit))
            {
                if (tHit.collider.gameObject.GetComponent<MeshRenderer>().enabled == false)
                {
                    if(loadingScreen != null)
                    {
                        loadingScreen.SetActive(true);
                    }
                    int id = int.Parse(tHit.collider.gameObject.name);

                    LoadLevel(id);
                }
            }
        }
    }

    // Escape returns to the intro only from the idle selection screen, and only after both its
    // press and its release.
    if (loading == false && playing == false)
    {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                if(escWasDown)
                    showIntro();
                escWasDown = false;
            }
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                escWasDown = true;
            }
    }
}

public static void showIntro()
{
    ClearLevel();
    			
	self.gameObject.SetActive(false);
	Menu_Intro.self.gameObject.SetActive (true);

	Persistent.self.adTexture.gameObject.SetActive (false);
	self.moreGamesButton.gameObject.SetActive (false);
	
	GoogleAnalytics.recordEvent("Level Select");
	
	Persistent.self.adTexture.gameObject.SetActive (false);
}

static bool level_has_loaded = false;
static bool bike_has_loaded = false;

static GameObject bikeInstance;
static GameObject levelInstance;

/// <summary>
/// With reloadingSameLevel, the level object and currentLevelID are kept and only the bike is
/// replaced. Otherwise currentLevelID returns to 0, which makes the next load instantiate a new
/// level.
/// </summary>
public static void ClearLevel(bool reloadingSameLevel = false)
{
	if(bikeInstance != null)
    {
        Destroy (bikeInstance);
		bike_has_loaded = false;
    }
    if(reloadingSameLevel == false)
    {
        if(levelInstance != null)
        {
            Destroy (levelInstance);
            level_has_loaded = false;
        }
    }
	if(!reloadingSameLevel)
		currentLevelID = 0;
    Menu_Ingame.clearMe();
	ControlHandler.hideControls();
	iPhoneTextCS.clearMe();
	playing = false;
	levelFrameCount = 0;
    Wrapper.cleanup();
}

static bool adDidLoad = false;


public static void nextLevel()
{
    if(!Persistent.disableAds)
    {
        AdHandler.showLargeAd();
    }
	LoadLevel(currentLevelID+1);
}

public static void restartLevel()
{
	LoadLevel(currentLevelID);
}

public static void LoadLevel(int inLevel)
{
	loading = true;
	self.gameObject.SetActive(true);

	has_selected_one_level = true;
	
	levelCache = inLevel;
    Persistent.self.adTexture.gameObject.SetActive(false);
	// Example: from the menu currentLevelID is 0, so choosing 3 clears everything, shows the
	// loading screen and defers to LateUpdate, where 0 != 3 makes continueLoadingLevel instantiate
	// lev_3. Restarting level 3 keeps the level and loads only a new bike, immediately.
	if(inLevel != currentLevelID)
	{
		ClearLevel(false);
        self.loadingScreen.SetActive(true);
    }
	else
	{
		ClearLevel(true);
		continueLoadingLevel(levelCache);
	}
}

static void continueLoadingLevel(int inLevel)
{
	levelCache = -1;
	string level = "lev_" + inLevel.ToString();

	if(currentLevelID != inLevel)
	{
		levelInstance = Instantiate(Resources.Load(level,typeof(GameObject))) as GameObject;
	}
	bikeInstance = Instantiate(Resources.Load(bikeString,typeof(GameObject))) as GameObject;
	
	currentLevel = level;
	currentLevelID = inLevel;
    // Records whether an in-house advert was placed, so LevelComplete and LevelCrash can show it.
    adDidLoad = IASConnect.simpleAdvert(false);
    self.gameObject.SetActive(false);
}

public static void show(bool goStraightToIntro = false)
{
    if(Persistent.self != null && !Persistent.disableAds)
    {
        AdHandler.hideAdverts();
        AdHandler.showTopRightAdvert(true, false);
    }

    Persistent.self.adTexture.gameObject.SetActive(false);
    self.moreGamesButton.gameObject.SetActive (false);
	ClearLevel();
    CameraFollow2D.setCamPos();
	needsRefresh = true;
	if(self != null)
        self.gameObject.SetActive(true);
}

public static void RegisterBikeDidLoad()
{
	bike_has_loaded = true;

    // Whichever of bike and level registers second triggers LoadingComplete. On a same-level
    // restart the level flag is still set, so the bike alone completes loading.
    if(bike_has_loaded && level_has_loaded)
    	LoadingComplete();
}

public static void RegisterLevelDidLoad()
{
	level_has_loaded = true;
	
	if(bike_has_loaded && level_has_loaded)
    	LoadingComplete();
    	
}

static void LoadingComplete()
{
	ControlHandler.showControls();
	self.loadingScreen.SetActive(false);
	self.phoneText.gameObject.SetActive(true);
	iPhoneTextCS.setText();
	self.moreGamesButton.gameObject.SetActive (true);
	if(!Persistent.disableAds)
    {
        AdHandler.hideAdverts();
    }
	
	Persistent.toastTimer = 1;
	
	// The play count is kept across sessions and sent with the analytics event.
	int numPlays = PlayerPrefs.GetInt("numPlays",0);
    numPlays += 1;
    PlayerPrefs.SetInt("numPlays",numPlays);
    GoogleAnalytics.recordEvent("Num Plays: " + numPlays);
	
	
	playing = true;
	loading = false;
    Wrapper.spawnFrom(0);
}

public static void LevelComplete()
{

    if(adDidLoad)
        Persistent.self.adTexture.gameObject.SetActive(true);

    GoogleAnalytics.recordEvent("Level Passed: " + currentLevelID);

    // Only finishing the highest unlocked level unlocks another, capped at 20. With levelMax 5,
    // passing level 5 sets it to 6, while passing level 3 changes nothing.
    if(currentLevelID == PlayerPrefs.GetInt("levelMax") && currentLevelID < 20)
        PlayerPrefs.SetInt("levelMax", currentLevelID + 1);

    self.moreGamesButton.gameObject.SetActive (false);

    showMiddleAdmob();
}

public static void LevelCrash()
{
    if(adDidLoad)
        Persistent.self.adTexture.gameObject.SetActive(true);

    GoogleAnalytics.recordEvent("Level Failed: " + currentLevelID);

    self.moreGamesButton.gameObject.SetActive (false);
    showMiddleAdmob();
}

public static void showMiddleAdmob()
{
    if(Persistent.self != null && !Persistent.disableAds)
    {
        AdHandler.hideAdverts();
        AdHandler.showTopRightAdvert(false, false);
    }
}
}
