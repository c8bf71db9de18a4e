/*
 * Drives the game through one shared, started scene and checks its menus, levels, scores, ads and
 * analytics from outside. Each test steps frames and sends input through Example.Run commands. It
 * then reads scene objects by name, PlayerPrefs, and the static counters kept by AdHandler,
 * GoogleAnalytics and PlayConnect. Since all tests share that scene and static state, tests that
 * check a counter read it first and assert on its change. Tests that set a flag such as
 * Persistent.testing or Host.quit clear it again.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// One scene for the whole run, built and started by the example, as the game's scripts keep static state.
public class StartedGame
{
    /// <summary>
    /// Runs once for the whole collection. Pointing PlayerPrefs at a new temporary file keeps
    /// values saved by earlier runs out of these tests.
    /// </summary>
    public StartedGame()
    {
        PlayerPrefs.path = Path.GetTempFileName();
        Example.frameMillis = 1;
        Example.Start();
    }
}

/// <summary>
/// Putting GameTests in this collection makes xUnit build StartedGame once and run these tests one
/// after another, not in parallel.
/// </summary>
[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<StartedGame> { }

[Collection("game")]
public class GameTests
{
    /// <summary>
    /// Commands used here are "frames N", "click name", "touch name", "key Key" and "move N", each
    /// run in the given order.
    /// </summary>
    static void Do(params string[] inCommands)
    {
        foreach (string c in inCommands)
            Example.Run(c);
    }

    static bool Shown(string inName)
    {
        return GameObject.Find(inName) != null;
    }

    /// <summary>
    /// Throws if no object has that name or it has no GUIText, so call it only for a screen known
    /// to be shown.
    /// </summary>
    static string Text(string inName)
    {
        return GameObject.Find(inName).GetComponent<GUIText>().text;
    }

    /// <summary>
    /// Polls at most 200 times with 5 frames each, so at most 1000 frames. The final assert fails
    /// the test if the condition never held.
    /// </summary>
    static void WaitFor(Func<bool> inDone)
    {
        for (int i = 0; i < 200 && !inDone(); i++)
            Do("frames 5");
        Assert.True(inDone());
    }

    // The game started again from scene 0.
    static void Relaunch()
    {
        Application.LoadLevel(0);
        Do("frames 25");
    }

    static void Intro()
    {
        // Opening the level select and clicking undo lands on the intro, a known screen to start
        // from.
        Menu_Intro.showLevelSelect();
        Do("frames 1", "click undo");
    }

    static void Play(int inLevel)
    {
        // With levelMax at 20, every tile from 1 to 20 can be clicked.
        PlayerPrefs.SetInt("levelMax", 20);
        Menu_Intro.showLevelSelect();
        Do("frames 1", "click " + inLevel);
    }

    [Fact]
    public void Launch_counts_itself_and_loads_the_menus()
    {
        // Read before relaunching, so the check holds whatever earlier tests did to the count.
        int loads = PlayerPrefs.GetInt("numLoads");
        Relaunch();
        Assert.Equal(loads + 1, PlayerPrefs.GetInt("numLoads"));
        Assert.Contains("Times Loaded: " + (loads + 1), GoogleAnalytics.events);
        Assert.True(Shown("Intro"));
    }

    [Fact]
    public void Intro_asks_for_the_banner_and_quits_on_Escape_pressed_then_released()
    {
        Menu_Intro.showLevelSelect();
        Do("frames 1");
        int banners = AdHandler.bannersShown;
        Do("click undo");
        Assert.Equal(banners + 1, AdHandler.bannersShown);
        // Queuing only an Escape key-up must leave Host.quit false. The full press and release
        // from "key Escape" is what sets it.
        Input.keysUp.Add(KeyCode.Escape);
        Do("frames 1");
        Assert.False(Host.quit);
        Do("key Escape");
        Assert.True(Host.quit);
        // Cleared so later tests do not start with a quit pending.
        Host.quit = false;
    }

    [Fact]
    public void Testing_mode_resets_rate_medal_and_best_at_the_intro()
    {
        PlayerPrefs.SetFloat("best", 50);
        PlayerPrefs.SetInt("medal", 2);
        PlayerPrefs.SetInt("shownRateScreen", 1);
        // On only for this relaunch, so no other test gets the reset.
        Persistent.testing = true;
        Relaunch();
        Persistent.testing = false;
        Assert.Equal(0, PlayerPrefs.GetFloat("best"));
        Assert.Equal(0, PlayerPrefs.GetInt("medal"));
        Assert.Equal(0, PlayerPrefs.GetInt("shownRateScreen"));
    }

    [Fact]
    public void Graphics_buttons_set_quality_and_bike_then_open_the_level_select()
    {
        Intro();
        Do("click bikini");
        Assert.Equal(5, QualitySettings.GetQualityLevel());
        Assert.Equal("MotorcycleBikini", Menu_LevelSelect.bikeString);
        Assert.True(Shown("LevelSelect"));
        Intro();
        Do("click fast");
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal("MotorcycleCSM", Menu_LevelSelect.bikeString);
        Intro();
        Do("click fancy");
        Assert.Equal(5, QualitySettings.GetQualityLevel());
        Assert.Equal("MotorcycleCSM", Menu_LevelSelect.bikeString);
    }

    [Fact]
    public void Level_select_opens_open_tiles_by_click_and_touch_and_goes_back()
    {
        // With levelMax 1, clicking tile 2 must leave the level select up without loading.
        PlayerPrefs.SetInt("levelMax", 1);
        Relaunch();
        Do("click fast", "click 2");
        Assert.True(Shown("LevelSelect"));
        Assert.False(Menu_LevelSelect.loading);
        Do("click 1");
        Assert.Equal(1, Menu_LevelSelect.currentLevelID);
        // Both a click and a touch on tile 1 must start level 1.
        Do("click exitIngame", "touch 1");
        Assert.Equal(1, Menu_LevelSelect.currentLevelID);
        Do("click exitIngame", "click undo");
        Assert.True(Shown("Intro"));
        // Escape on the level select must lead back to the intro.
        Do("click fast", "key Escape");
        Assert.True(Shown("Intro"));
        Do("click fast", "key F6");
        // Cleared right after F6 so no later test runs with Persistent.testing set.
        Persistent.testing = false;
        Assert.False(GameObject.Find("20").GetComponent<MeshRenderer>().enabled);
    }

    [Fact]
    public void Loading_ends_once_bike_and_level_register_and_a_restart_keeps_the_level()
    {
        int plays = PlayerPrefs.GetInt("numPlays");
        Play(3);
        Assert.False(Shown("loadingScreen"));
        Assert.True(Shown("controls"));
        Assert.Equal("Level 3", Text("phoneText"));
        Assert.Equal(plays + 1, PlayerPrefs.GetInt("numPlays"));
        Assert.True(Menu_LevelSelect.playing);
        Assert.True(Shown("hazard(Clone)") && Shown("finish(Clone)"));
        // Kept to compare after R: the level object must be the same instance, while the bike must
        // be a new one.
        GameObject level = GameObject.Find("lev_3(Clone)"), bike = GameObject.Find(Menu_LevelSelect.bikeString + "(Clone)");
        Do("key R");
        Assert.Same(level, GameObject.Find("lev_3(Clone)"));
        Assert.NotSame(bike, GameObject.Find(Menu_LevelSelect.bikeString + "(Clone)"));
        Assert.True(Menu_LevelSelect.playing);
    }

    [Fact]
    public void A_crash_shows_the_distance_and_a_pass_the_win_screen()
    {
        // Best is set to 0 so this crash at 45 becomes the new best.
        PlayerPrefs.SetFloat("best", 0);
        Play(1);
        // Here a move of 50 ends in a crash shown as 45m, and a later move of -20 reaches the
        // finish.
        Do("move 50");
        Assert.True(Shown("RestartScreen"));
        Assert.Equal("45m", Text("myScore1"));
        Assert.Equal("Medal: Gold", Text("medalText1"));
        Assert.Equal(45, PlayerPrefs.GetFloat("best"));
        Do("key R", "move -20");
        Assert.True(Shown("WinScreen"));
        // Passing level 20 must show its own last-level win screen.
        Play(20);
        Do("move -20");
        Assert.True(Shown("WinScreenLastLevel"));
    }

    [Fact]
    public void Best_is_kept_only_when_beaten_and_each_medal_needs_more_than_its_threshold()
    {
        Play(1);
        PlayerPrefs.SetFloat("best", 0);
        PlayerPrefs.SetInt("medal", 0);
        // Each pair brackets a threshold. 20 is Bronze and 21 Silver, 40 Silver and 41 Gold, 100
        // Gold and 101 Platinum, 200 Platinum and 201 Awesome. So a medal needs strictly more than
        // 20, 40, 100 or 200 metres.
        float[] distances = { 20, 21, 40, 41, 100, 101, 200, 201 };
        string[] medals = { "Bronze", "Silver", "Silver", "Gold", "Gold", "Platinum", "Platinum", "Awesome" };
        for (int i = 0; i < distances.Length; i++)
        {
            // Setting bikePos and calling showRestartScreen directly scores a distance without
            // driving.
            Motorcycle_Controller.bikePos = distances[i];
            Menu_Ingame.showRestartScreen();
            Assert.Equal("Medal: " + medals[i], Text("medalText1"));
        }
        // After the 201m run, the end coin must carry the colour checked here.
        Assert.Equal(new Color(1.2f, .3f, .6f), Menu_Ingame.self.endCoin.renderer.sharedMaterial.color);
        // A run of 5 under the best of 201 must show 5m but keep both best and medal.
        Motorcycle_Controller.bikePos = 5;
        Menu_Ingame.showRestartScreen();
        Assert.Equal("5m", Text("myScore1"));
        Assert.Equal("201m", Text("bestScore1"));
        Assert.Equal("Medal: Awesome", Text("medalText1"));
    }

    [Fact]
    public void Buttons_restart_go_back_and_go_on_with_a_large_ad()
    {
        Play(1);
        // The restart button and the Return key must each close the restart screen and keep the
        // level playing.
        Do("move 50", "click restart");
        Assert.False(Shown("RestartScreen"));
        Do("move 50", "key Return");
        Assert.False(Shown("RestartScreen"));
        Assert.True(Menu_LevelSelect.playing);
        Do("move 50", "click menu");
        Assert.True(Shown("LevelSelect"));
        // Leaving by the menu button must make "Level Exited: 1" the last analytics event.
        Assert.Equal("Level Exited: 1", GoogleAnalytics.events[^1]);
        Play(1);
        Do("move -20");
        int ads = AdHandler.largeAdsShown;
        // Next after a pass must show one large ad and move on to level 2.
        Do("click next");
        Assert.Equal(ads + 1, AdHandler.largeAdsShown);
        Assert.Equal(2, Menu_LevelSelect.currentLevelID);
        // Marks the rate screen as already shown, so it plays no part in the next step from level
        // 20.
        Persistent.shownRateScreen = true;
        Play(20);
        // Next after the last level must return to the level select, not load a level.
        Do("move -20", "click next");
        Assert.True(Shown("LevelSelect"));
        Assert.False(Menu_LevelSelect.loading);
    }

    [Fact]
    public void Every_fifth_restart_shows_a_large_ad()
    {
        Play(1);
        int ads = AdHandler.largeAdsShown;
        // Six restarts must give exactly one large ad, which is the fifth; the next would be the
        // tenth.
        for (int i = 0; i < 6; i++)
            Do("click restartIngame");
        Assert.Equal(ads + 1, AdHandler.largeAdsShown);
    }

    [Fact]
    public void A_pressed_button_grows_and_its_click_plays_the_sound()
    {
        Play(1);
        GameObject exit = GameObject.Find("exitIngame");
        Vector3 size = exit.transform.localScale;
        int plays = Persistent.self.hitSource.plays;
        // Press and release come in separate frames. The press must enlarge the button, and the
        // release must play the hit sound once.
        Input.mousePosition = Example.ScreenPoint(exit);
        Input.mouseDown = true;
        Host.Frame();
        Assert.True(exit.transform.localScale.x > size.x);
        Input.mouseUp = true;
        Host.Frame();
        // Moved off screen so later frames do not press this button.
        Input.mousePosition = new Vector3(-1, -1, 0);
        Assert.Equal(plays + 1, Persistent.self.hitSource.plays);
    }

    [Fact]
    public void Rate_screen_shows_once_after_level_12()
    {
        // Both the static flag and the saved value are cleared so the rate screen can appear.
        Persistent.shownRateScreen = false;
        PlayerPrefs.SetInt("shownRateScreen", 0);
        Play(12);
        Do("move -20", "click next");
        Assert.True(Shown("rateScreen"));
        Do("click noRate");
        // Declining still moves on to 13. Passing 13 must not show the rate screen again, so next
        // goes straight to 14.
        Assert.Equal(13, Menu_LevelSelect.currentLevelID);
        Do("move -20", "click next");
        Assert.Equal(14, Menu_LevelSelect.currentLevelID);
        Menu_Ingame.showEnjoyScreen();
        // Yes on the enjoy screen must lead to the rate screen, and yes there must open rateURL
        // and return to the level select.
        Do("frames 25", "click yesEnjoy");
        Assert.True(Shown("rateScreen"));
        Do("click yesRate");
        Assert.Equal(Persistent.rateURL, Host.openedURL);
        Assert.True(Shown("LevelSelect"));
    }

    [Fact]
    public void More_games_opens_its_link_and_scores_are_shared_with_a_toast()
    {
        Intro();
        Do("click moreGames");
        Assert.Equal(Persistent.moreGamesURL, Host.openedURL);
        Play(1);
        int boards = PlayConnect.leaderboardShown;
        // Submit must share the saved best and show a "Connecting..." toast, which must be gone
        // after 150 frames.
        Do("move 50", "click submit");
        Assert.Equal(PlayerPrefs.GetFloat("best"), PlayConnect.bestShared);
        Assert.Equal("Connecting...", Text("toast"));
        Do("frames 150");
        Assert.False(Shown("toast"));
        Do("click highScores");
        Assert.Equal(boards + 1, PlayConnect.leaderboardShown);
        Assert.True(Shown("toast"));
    }

    [Fact]
    public void IAS_ads_show_bottom_left_on_the_intro_and_centred_in_a_level_with_their_links()
    {
        Intro();
        // Waits for both slots in the served list, 1a and 3a, to download. The 64-pixel width
        // comes from the served PNG.
        WaitFor(() => IASConnect.downloadedAdverts.Count == 2);
        Assert.True(Shown("adTexture"));
        GUITexture ad = Persistent.self.adTexture;
        Assert.Equal(64, ad.texture.width);
        Assert.Equal(new Vector3(.2f, .5f, 0), ad.transform.position);
        Do("click adTexture");
        Assert.Equal("market://details?id=com.example.ad1a", Host.openedURL);
        Play(1);
        Do("move 50");
        // In a level the advert must move to the centre-bottom spot and link to slot 3a instead of
        // 1a.
        Assert.Equal(new Vector3(.5f, .2f, 0), ad.transform.position);
        Do("click adTexture");
        Assert.Equal("market://details?id=com.example.ad3a", Host.openedURL);
    }

    [Fact]
    public void IAS_slots_match_their_group_only_and_the_list_is_fetched_again_after_30_minutes()
    {
        WaitFor(() => IASConnect.downloadedAdverts.Count == 2);
        // A group matches only its own slots. "1" gives 1 or 1a and "3" gives 3 or 3a, while "2",
        // which has no container in the list, gives "".
        Assert.Contains(IASConnect.getRandomSlot("1"), new[] { "1", "1a" });
        Assert.Contains(IASConnect.getRandomSlot("3"), new[] { "3", "3a" });
        Assert.Equal("", IASConnect.getRandomSlot("2"));
        WWW list = IASConnect.jsonWWW;
        // Moving time past 30 minutes makes advertFromID find nothing and start a new list
        // request.
        Time.time += 30 * 60 + 1;
        Assert.Null(IASConnect.advertFromID("1a"));
        Assert.NotSame(list, IASConnect.jsonWWW);
        list = IASConnect.jsonWWW;
        // A second lookup while that request is pending must not start another one.
        IASConnect.getRandomSlot("1");
        Assert.Same(list, IASConnect.jsonWWW);
        WaitFor(() => IASConnect.downloadedAdverts.Count == 2);
        Assert.NotNull(IASConnect.advertFromID("1a"));
    }

    [Fact]
    public void Passing_the_highest_open_level_opens_the_next_up_to_20()
    {
        PlayerPrefs.SetInt("levelMax", 1);
        Relaunch();
        // Passing level 1 while it is the highest open level must open level 2, so clicking tile 2
        // starts it.
        Do("click fast", "click 1", "move -20", "click menu", "click 2");
        Assert.Equal(2, Menu_LevelSelect.currentLevelID);
        Play(20);
        Do("move -20");
        // Passing level 20 must leave levelMax at 20, not raise it further.
        Assert.Equal(20, PlayerPrefs.GetInt("levelMax"));
    }
}
