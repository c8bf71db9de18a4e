/*
 * Counts launches in PlayerPrefs, reports the running total as an analytics event, then loads
 * scene index 1 during the first LateUpdate.
 */
using UnityEngine;

public class LoadingScript : MonoBehaviour {
	
    bool calledLoad = false;
    
    void Awake()
    {
	    int numLoads = PlayerPrefs.GetInt("numLoads",0);
	    numLoads += 1;
        PlayerPrefs.SetInt("numLoads",numLoads);
        GoogleAnalytics.recordEvent("Times Loaded: " + numLoads);
        
    }
	
	void LateUpdate ()
    {
        if(!calledLoad)
        {
            // Set before loading so later LateUpdate calls never request the load again.
            calledLoad = true;
            Debug.Log("here goes...");
            Application.LoadLevel(1);
        }
	}
    
    
}
