/*
 * Keeps the camera's starting y and z and, while Menu_LevelSelect.playing is set, moves it in each
 * late update to the bike's x held in Motorcycle_Controller.bikePos; setCamPos puts it back at the
 * start.
 */
using UnityEngine;

public class CameraFollow2D : MonoBehaviour
{
    static CameraFollow2D self;

    Vector3 startPos;

    void Awake()
    {
        self = this;
        startPos = transform.position;
    }

    void LateUpdate()
    {
        if(Menu_LevelSelect.playing)
            transform.position = new Vector3(Motorcycle_Controller.bikePos, startPos.y, startPos.z);
    }

    public static void setCamPos()
    {
        if(self != null)
            self.transform.position = self.startPos;
    }
}
