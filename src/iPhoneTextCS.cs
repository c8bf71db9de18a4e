/*
 * Keeps the latest instance so that static calls can show "Level" plus the current level ID in its
 * GUIText, or hide it.
 */
using UnityEngine;

public class iPhoneTextCS : MonoBehaviour
{
    static iPhoneTextCS self;

    void Awake()
    {
        self = this;
    }

    public static void setText()
    {
        self.GetComponent<GUIText>().text = "Level " + Menu_LevelSelect.currentLevelID;
    }

    public static void clearMe()
    {
        if(self != null)
            self.gameObject.SetActive(false);
    }
}
