/*
 * Fetches a JSON list of in-house advert slots, creates an IASAdvert loader object for each slot,
 * and serves finished adverts to menu code by slot name. reset starts the web request. Update
 * polls it and passes the text to parseJSON, which calls downloadAdvert for each slot; Update then
 * moves each loader from pendingAdverts to downloadedAdverts once it reports finished.
 * simpleAdvert picks a random ready slot, copies its image into the shared Persistent ad texture
 * and sets MenuButton.adURL for the click-through. All state is static, so every instance of this
 * component shares one download and one advert list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IASConnect : MonoBehaviour
{
        /// <summary>
        /// Shape that LitJson maps the downloaded JSON onto; property names must match the JSON
        /// keys for the fields to be filled.
        /// </summary>
        public class AdList
        {
            public int id_advert { get; set; }
            public List<AdStruct> slots { get; set; }
            public List<int> containers { get; set; }
        }

        public class AdStruct
        {
            public string slotid { get; set; }
            public bool active { get; set; }
            public string adurl { get; set; }
            public string imgurl { get; set; }
            public string hd { get; set; }
            public float x { get; set; }
            public float y { get; set; }
            public int updatetime { get; set; }
        }
    
	/// <summary>
	/// Set when a request is started and cleared only by reset; downloadJSON starts a request only
	/// while this is false, and Update polls only while it is true.
	/// </summary>
	static bool initialised = false;
    static bool waitingForJSON;
    public static bool has_downloaded_adverts = false;
    public static List<IASAdvert> downloadedAdverts;
    public static List <IASAdvert>pendingAdverts;
    /// <summary>
    /// Game time of the last parsed response; advertFromID treats the list as stale 1800 seconds
    /// (60 * 30) after it.
    /// </summary>
    static float lastUpdateTime;
    public static bool do_display_when_available = false;
    public static bool do_display_when_available_bottom_left = false;
    static bool has_added_when_available = false;
    public static WWW jsonWWW;
    static Texture2D advertTexture;
    public static string jsonURL = "http://ias.example/ad/15.json";
    
    void Start()
    {
    	clearDownloadedAdverts();
    }

    static void quickDebug(string inString)
    {
    }
    
	/// <summary>
	/// Drops every advert, then clears initialised first so that downloadJSON is allowed to issue a
	/// fresh request.
	/// </summary>
	static void reset()
    {
    	clearDownloadedAdverts();
    	initialised = false;
    	downloadJSON();
    }
    
    static void clearDownloadedAdverts()
    {
    	has_downloaded_adverts = false;
	    downloadedAdverts = new List<IASAdvert>();
	    pendingAdverts = new List<IASAdvert>();
	}
    
    void Awake()
    {
    	if(!Persistent.disableIAS)
    		reset();
    }

    static void downloadJSON()
    {
    // Start a download of the given URL
    
    	if(!Persistent.disableIAS)
    	{
    		if(!initialised)
    		{
		        jsonWWW = new WWW(jsonURL);
				initialised = true;
		        waitingForJSON = true;
			}
		}
    }

    void Update()
    {
        if (initialised)
        {
            // A progress of 1 marks the request as done. waitingForJSON is cleared before parsing,
            // so the same response is parsed only once, even if parsing fails.
            if (jsonWWW != null && waitingForJSON && jsonWWW.progress == 1)
            {
            	initialised = true;
                waitingForJSON = false;
                quickDebug("IASConnect - downloaded JSON data");


                parseJSON(jsonWWW.text);
                lastUpdateTime = Time.time;
            }

            if(!waitingForJSON && pendingAdverts != null)
            {
                // Walks backwards so that removing the current entry does not shift entries still
                // to be visited.
                for(int i = pendingAdverts.Count - 1; i >-1;i--)
                {
                    
                    // The added flag keeps a loader from being promoted twice.
                    if(pendingAdverts[i].finished() && !pendingAdverts[i].added)
                    {
                        IASAdvert a =  pendingAdverts[i];
                        a.added = true;
                        downloadedAdverts.Add (a);
                        pendingAdverts.Remove(a);
                        has_downloaded_adverts = true;
                    }
                }
            }
        }
    }

    static void parseJSON(string inString)
    {
        quickDebug("IASConnect - parsing data " + inString);

        AdList jsonAdList = LitJson.JsonMapper.ToObject<AdList>(inString);

        if(jsonAdList != null && jsonAdList.slots != null)
        {
            waitingForJSON = false;

            foreach(AdStruct item in jsonAdList.slots)
            {
                downloadAdvert(item);
            }
        }
        else
        {
            quickDebug("IASConnect - JSON Parsing failed. Oh noes.");
        }
    }

    static void downloadAdvert(AdStruct inStruct)
    {
        quickDebug("Downloading adver: " + inStruct.slotid);
        GameObject go = new GameObject("Adloader" + inStruct.slotid);
        go.AddComponent<IASAdvert>();
        go.GetComponent<IASAdvert>().init(inStruct);
        pendingAdverts.Add(go.GetComponent<IASAdvert>());
    }

    /// <summary>
    /// Case-insensitive substring match against downloaded slot names, so "1" is found in a slot
    /// named "1a" or "11". When nothing matches and no request is active, a new download is started
    /// as a side effect.
    /// </summary>
    public static bool isSlotAvailable(string inString)
    {
        foreach (IASAdvert b in downloadedAdverts)
        {
            if (b.getSlotName().ToLower().IndexOf(inString.ToLower()) > -1)
            {
                return true;
            }
        }
        
        if(!initialised)
        {
        	reset();
        }

        return false;
    }

    public static bool simpleAdvert(bool bottomLeft = false)
    {
        // Slot prefix "1" is used for the bottom-left placement and "3" otherwise.
        string bottomLeftString = (bottomLeft ? "1" : "3");
        string slotName = getRandomSlot(bottomLeftString);

        if(slotName != null && slotName != string.Empty)
        {
            IASAdvert slotAdvert = advertFromID(slotName);
        
            if(slotAdvert != null)
            {
                // When the shared GUI texture exists, the old advert texture is detached and
                // destroyed before a new one is made, so only one is held at a time.
                if(Persistent.self.adTexture != null)
                {
                    
                    if(Persistent.self.adTexture.texture != null)
                    {
                        Persistent.self.adTexture.texture = null;
                    }
                    if(advertTexture != null)
                    {
                        Texture2D.DestroyImmediate(advertTexture);
                    }
                
                    // The 40x40 size is only a starting point; LoadImageIntoTexture replaces the
                    // size and contents with the downloaded image.
                    advertTexture = new Texture2D(40,40,TextureFormat.RGB24,false);
                
                    slotAdvert.myLoader.LoadImageIntoTexture(advertTexture);
                
                    Persistent.self.adTexture.texture = advertTexture;
                
                    GUITexture at = Persistent.self.adTexture;
                
                    if(bottomLeft)
                        at.transform.localPosition = new Vector3(.2f,.5f,0);
                    else
                        at.transform.localPosition = new Vector3(.5f,.2f,0);
                        
                    MenuButton.adURL = slotAdvert.getLinkURL();
                
                }
            
                // Returns true whenever an advert was found, even if there was no GUI texture to
                // show it in.
                return true;
            }
            else
            {
                Debug.Log("SimpleAdvert - slot name returned correctly but null IASAdvert");
            }
        }
            Persistent.self.adTexture.gameObject.SetActive(false);
            return false;
    }


    /// <summary>
    /// Builds candidates from the prefix and from the prefix plus each letter a to g (up to eight
    /// in total), then picks one uniformly. Because matching is by substring, with slots "1a" and
    /// "1c" downloaded the candidates are "1", "1a" and "1c", and Random.Range(0, 3) picks index 0,
    /// 1 or 2. Returns string.Empty when nothing matches.
    /// </summary>
    public static string getRandomSlot(string inString)
    {
        List<string> validSlots = new List<string>();

        if(isSlotAvailable(inString))
            validSlots.Add (inString);
        if(isSlotAvailable(inString + "a"))
            validSlots.Add (inString + "a");
        if(isSlotAvailable(inString + "b"))
            validSlots.Add (inString + "b");
        if(isSlotAvailable(inString + "c"))
            validSlots.Add (inString + "c");
        if(isSlotAvailable(inString + "d"))
            validSlots.Add (inString + "d");
        if(isSlotAvailable(inString + "e"))
            validSlots.Add (inString + "e");
        if(isSlotAvailable(inString + "f"))
            validSlots.Add (inString + "f");
        if(isSlotAvailable(inString + "g"))
            validSlots.Add (inString + "g");

        if(validSlots.Count > 0)
        {
            int randomInt = UnityEngine.Random.Range(0,validSlots.Count);
            quickDebug("getRandomSlot - returning index " + randomInt + " of " + validSlots.Count + " : " + validSlots[randomInt]);
            return validSlots[randomInt];
        }

        return string.Empty;
    }

    public static IASAdvert advertFromID(string inString)
    {
        // After 30 minutes of game time the list is discarded and re-requested, and this call
        // returns null.
        if(Time.time > lastUpdateTime + (60 * 30))
        {
        	reset();

            quickDebug("IASConnect resetting");
            return null;
        }

        IASAdvert a = null;

        // Keeps the last match, so when several names contain the request, the most recently
        // promoted advert wins.
        foreach (IASAdvert b in downloadedAdverts)
        {
            if (b.getSlotName().ToLower().IndexOf(inString.ToLower()) > -1)
            {
                a = b;
            }
        }

        if (a != null)
            return a;

        quickDebug("IASConnect - Requested advert does not exist: " + inString);

        return null;
    }
}
