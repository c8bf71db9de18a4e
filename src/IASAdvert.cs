/*
 * Holds one ad entry from IASConnect and starts downloading its image when init is called;
 * finished turns true only once that download has ended without error, and the getters return the
 * entry's slot and link.
 */
using UnityEngine;

public class IASAdvert : MonoBehaviour
{
    public bool added = false;
    public WWW myLoader;

    IASConnect.AdStruct myStruct;

    public void init(IASConnect.AdStruct inStruct)
    {
        myStruct = inStruct;
        myLoader = new WWW(inStruct.imgurl);
    }

    public bool finished()
    {
        return myLoader != null && myLoader.isDone && myLoader.error == null;
    }

    public string getSlotName()
    {
        return myStruct.slotid;
    }

    public string getLinkURL()
    {
        return myStruct.adurl;
    }
}
