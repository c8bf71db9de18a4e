/// <summary>
/// Shows or hides the mobile controls held by Menu_LevelSelect.self, which must already be set.
/// </summary>
public class ControlHandler
{
    public static void showControls()
    {
        Menu_LevelSelect.self.mobControls.gameObject.SetActive(true);
    }

    public static void hideControls()
    {
        Menu_LevelSelect.self.mobControls.gameObject.SetActive(false);
    }
}
