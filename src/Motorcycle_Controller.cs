/*
 * Publishes the bike's x in the static bikePos, which the camera follows, and tells
 * Menu_LevelSelect when the bike has started. The first trigger it enters ends the run: one tagged
 * Finish completes the level, and any other counts as a crash.
 */
using UnityEngine;

public class Motorcycle_Controller : MonoBehaviour
{
    public static float bikePos = 0;

    bool runEnded = false;

    void Start()
    {
        bikePos = transform.position.x;
        Menu_LevelSelect.RegisterBikeDidLoad();
    }

    void FixedUpdate()
    {
        bikePos = transform.position.x;
    }

    void OnTriggerEnter(Collider other)
    {
        if(runEnded)
            return;
        runEnded = true;
        bikePos = transform.position.x;

        if(other.gameObject.tag == "Finish")
        {
            Menu_LevelSelect.LevelComplete();
            Menu_Ingame.showLevelPassed();
        }
        else
        {
            Menu_LevelSelect.LevelCrash();
            Menu_Ingame.showRestartScreen();
        }
    }
}
