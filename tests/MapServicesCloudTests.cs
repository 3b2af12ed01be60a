/*
 * Each test launches the game one or more times on a temporary data folder through Launch. Launch
 * sets GAME_ONLINE, GAME_FB_CANCEL and GAME_CLOUD and clears the static fields of the cloud and
 * login feature classes before Host.Start, so a second Launch on the same folder acts as a restart
 * that reads the same saved files. Between launches the tests change the save through
 * PlayerInfoManager or PlayerPrefs. Then they check the screens, split by Shown, and the files
 * PlayerPrefs.json, cloud.json and fileData in the folder. Two folders, with GAME_CLOUD naming the
 * first one's cloud.json, play as two devices sharing one cloud account.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;
using static HostPlay;

// The map's services played from the game's start: popups, Facebook, the cloud save, analytics, the debug reporter.
public class MapServicesCloudTests
{
    /// <summary>
    /// Opens the Facebook panel, logs in through the test entry, closes the panel and waits 1.5 s
    /// for it to go.
    /// </summary>
    const string FacebookLogin = "press UIMapController.ClickedOnFacebookButton true\npress UIMapController.LoginToFacebookTest\n" +
        "press UIMapController.ClickedOnFacebookButton false\nwait 1.5\n";

    /// <summary>
    /// A new unique folder each call, so launches share saved data only when a test passes the same
    /// folder again.
    /// </summary>
    static string Folder() => Path.Combine(Path.GetTempPath(), "services-" + Guid.NewGuid().ToString("N"));
    static string Read(string folder, string file) => File.ReadAllText(Path.Combine(folder, file));

    // One launch of the game on folder with these settings (restored after); what it printed.
    static string Launch(string folder, string commands, string online = "1", string fbCancel = null, string cloud = null)
    {
        // online defaults to "1" and the other two to null, and setting an environment variable to
        // null removes it.
        string[] names = { "GAME_ONLINE", "GAME_FB_CANCEL", "GAME_CLOUD" }, values = { online, fbCancel, cloud };
        // The old values are read before any change, so the finally block puts back even unset
        // ones.
        var old = names.Select(Environment.GetEnvironmentVariable).ToArray();
        try
        {
            for (int i = 0; i < 3; i++) Environment.SetEnvironmentVariable(names[i], values[i]);
            // A launch is a new process: no cloud session nor login handlers of earlier launches' XLManagers.
            foreach (var t in new[] { typeof(XLCloudFeatures), typeof(XLLoginFeatures) })
                foreach (var field in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) field.SetValue(null, null);
            // Host.Start runs after the reset, so the XLManager of this launch sets up its own
            // handlers.
            Host.Start(folder);
            return Host.Run(commands);
        }
        finally { for (int i = 0; i < 3; i++) Environment.SetEnvironmentVariable(names[i], old[i]); }
    }

    /// <summary>
    /// Piece 0 is the text before the first show, so n counts shows from 1; each piece runs to the
    /// next show.
    /// </summary>
    static string Shown(string output, int n) => output.Split("> show")[n];

    // Stops the map camera, then taps the first vase (the Gameboard loads).
    static string ToLevel1(string before = "")
    {
        // The map screen is needed first because TapVase reads vase 1's pixel from it; the
        // returned text joins both outputs.
        string map = Host.Run(before + StopCamera + "show Map");
        return map + Host.Run(TapVase(map, 1) + "wait 3\n");
    }

    [Fact]
    public void WelcomeOnceMenusOneAtATimeEscapeExitsAndTheFinishedMapPlaysItsClipOnce()
    {
        string f = Folder();
        // The gift button is pressed while the welcome popup is open, again after it closes, then
        // Escape opens the exit panel, it is declined, and a second Escape is confirmed.
        string s = Launch(f, "wait 7\nshow panelPopupWelcome\npress UIMapController.ClickedOnGiftButton true\nshow panelGift\n" +
            "press UIMapController.OpenPopUpGnoodi false\nwait 1.5\npress UIMapController.ClickedOnGiftButton true\nshow panelGift\n" +
            "press UIMapController.ClickedOnGiftButton false\nkey Escape\nshow panelExit\npress UIMapController.ExitFromTheGame false\n" +
            "show panelExit\nkey Escape\npress UIMapController.ExitFromTheGame true");
        // Shows 1 to 5 in order: welcome open, gift kept shut behind it, gift open, exit panel
        // open, exit panel closed.
        Assert.Contains("Welcome!", Shown(s, 1));
        Assert.Contains("(no active panelGift)", Shown(s, 2));
        Assert.Contains("panelGift (", Shown(s, 3));
        Assert.Contains("panelExit (", Shown(s, 4));
        Assert.Contains("(no active panelExit)", Shown(s, 5));
        Assert.EndsWith("Application quit.\n", s);
        // WonBefore(13) wins vases 1 to 12, opens 2 to 12 and saves, so the next launch on this
        // folder meets a finished map.
        WonBefore(13);   // every vase won, as twelve board wins leave the save
        s = Launch(f, "wait 3.5\nshow panelPopupWelcome\nshow finalSceneClip\nshow Map\ntap 560 1200\nwait 2.5\n" +
            "press UIMapController.TurnOnFinalSceneClip false\nwait 0.5\nshow finalSceneClip\nshow panelPopupWelcome\nshow Map");
        Assert.Contains("(no active panelPopupWelcome)", Shown(s, 1));
        Assert.Contains("finalSceneClip (", Shown(s, 2));
        // While the clip plays, the Map screen lists no vases.
        Assert.DoesNotContain("Vase1-", Shown(s, 3));
        Assert.Equal("_MainMap", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Contains("(no active finalSceneClip)", Shown(s, 4));
        Assert.Contains("keep playing", Shown(s, 5));
        // Back on the map after the clip, vase 12's lines carry three stars.
        Assert.Contains("Star3", VaseLines(Shown(s, 6), 12));
        // A third launch on the same folder does not play the clip again.
        Assert.Contains("(no active finalSceneClip)", Launch(f, "wait 3.5\nshow finalSceneClip"));
    }

    [Fact]
    public void FacebookLoginLinksTheCloudAccountLogoutSignsOutAndANewIdWipesTheIdsAndTheSave()
    {
        string f = Folder();
        // A cancelled login leaves the account unlinked and anonymous in the cloud file.
        Launch(f, PastWelcome + FacebookLogin, fbCancel: "1");
        Assert.DoesNotContain("IsLinkedToFacebook", Read(f, "PlayerPrefs.json"));
        Assert.Contains("\"network\":\"anonymous\"", Read(f, "cloud.json"));
        string s = Launch(f, "wait 7\n" + FacebookLogin + "press UIMapController.ClickedOnFacebookButton true\nshow panelFacebook\n" +
            "press UIMapController.LooOutFromFacebook\npress UIMapController.LogOutFromFacebook\nwait 1.5\nshow panelFacebook");
        // The first panel is shown after the login, the second after the logout presses.
        Assert.Contains("Login=1", Shown(s, 1));
        Assert.Contains("Login=-1", Shown(s, 2));
        Assert.Contains("\"network\":\"facebook\"", Read(f, "cloud.json"));
        Assert.Contains("\"IsLinkedToFacebook\": 1", Read(f, "PlayerPrefs.json"));
        Assert.DoesNotContain("IsFacebookLogged", Read(f, "PlayerPrefs.json"));
        Assert.True(File.Exists(Path.Combine(f, "fileData")));
        // CreateNewID ends the launch, and the checks after it find the save file and the id and
        // sync keys removed.
        Assert.EndsWith("Application quit.\n", Launch(f, "wait 7\npress UIMapController.CreateNewID"));
        Assert.False(File.Exists(Path.Combine(f, "fileData")));
        Assert.DoesNotMatch("GamerID|GamerSecret|IsLinkedToFacebook|SyncOption|\"mana\"", Read(f, "PlayerPrefs.json"));
        Launch(f, "wait 7");
        // The next launch writes a new GamerID into the emptied preferences.
        Assert.Contains("\"GamerID\": \"000000000000000000000002\"", Read(f, "PlayerPrefs.json"));
    }

    [Fact]
    public void OfflinePlayIsUploadedWhenNextOnlineAndAFacebookLoginOnANewDevicePullsItBack()
    {
        string a = Folder(), b = Folder();
        // The offline launch creates folder a's save; the two calls below then change it as a
        // board win would.
        Launch(a, "wait 7", online: "0");
        // Level 1 won offline and level 2 opened, as the board's win and the map after it record and save them.
        PlayerInfoManager.ins.AddCompletedAndUpdateStarLevel(1, 1, 3);
        PlayerInfoManager.ins.AddNewOpenLevel(1, 2);
        // Online again with a Facebook login, the offline progress reaches the cloud file.
        Launch(a, "wait 7\n" + FacebookLogin);
        Assert.Contains("\"LevelsCompleted\":{\"Level_1\":1}", Read(a, "cloud.json"));
        Assert.Contains("\"SyncOption\":1", Read(a, "cloud.json"));
        string cloud = Path.Combine(a, "cloud.json");
        // Device b shows vase 2 before and after logging in to a's cloud, then vase 1.
        string s = Launch(b, PastWelcome + "show Vase1-2\n" + FacebookLogin + "show Vase1-2\nshow Vase1-1", cloud: cloud);
        Assert.Contains("box enabled=false", Shown(s, 1));
        Assert.Matches("(?m)^Pull$", s);
        Assert.Contains("box |", Shown(s, 2));
        Assert.Contains("Star3", Shown(s, 3));
        Assert.DoesNotContain("LevelNumber", Shown(s, 2));
        Assert.Contains("LevelNumber", Shown(s, 3));
        // The shared cloud file changes from SyncOption 1 to 2 after b's login.
        Assert.Contains("\"SyncOption\":2", Read(a, "cloud.json"));
        // Device a, relaunched after b's login, prints "1 < 2" and pulls; the launch after prints
        // "3 < 3".
        s = Launch(a, "wait 7");
        Assert.Contains("1 < 2", s);
        Assert.Matches("(?m)^Pull$", s);
        Assert.Contains("3 < 3", Launch(a, "wait 7"));
    }

    [Fact]
    public void AFacebookLoginOnANewDevicePullsTheLastLevelPlayedAndKeepsItInTheCloud()
    {
        string a = Folder(), b = Folder();
        Launch(a, PastWelcome + FacebookLogin);
        // Level 1 is opened and its quest started, which writes LastPlay to a's cloud file.
        ToLevel1();
        Host.Run(StartQuest);
        string lastPlay = "\"LastPlay\":{\"MapId\":1,\"LevelId\":1}";
        Assert.Contains(lastPlay, Read(a, "cloud.json"));
        Launch(b, PastWelcome + FacebookLogin, cloud: Path.Combine(a, "cloud.json"));
        // b is relaunched offline, so the last level checked comes from what b saved, not from a
        // new pull.
        Launch(b, "wait 7", online: "0");
        Assert.Equal((1, 1), (PlayerInfoManager.ins.playerInfo.info.lastMapPlayed, PlayerInfoManager.ins.playerInfo.info.lastLevelPlayed));
        Assert.Contains(lastPlay, Read(a, "cloud.json"));
    }

    [Fact]
    public void AConnectionBackTwiceWithTheFacebookLoginCancelledSetsTheCloudUpOnceEachTime()
    {
        string f = Folder();
        Launch(f, "wait 1", online: "0");
        // Both flags are set between two offline launches, so the second one starts with them in
        // PlayerPrefs.
        UnityEngine.PlayerPrefs.SetInt("IsLinkedToFacebook", 1);
        UnityEngine.PlayerPrefs.SetInt("IsFacebookLogged", 1);
        Launch(f, "wait 1", online: "0");
        // The engine's private static online flag lets the test switch the connection during one
        // launch.
        var online = typeof(UnityEngine.Application).Assembly.GetType("UnityEngine.Engine").GetField("online", BindingFlags.Static | BindingFlags.NonPublic);
        Environment.SetEnvironmentVariable("GAME_FB_CANCEL", "1");
        try
        {
            string s = "";
            // On, off, on: two returns of the connection, each run for one second.
            foreach (bool on in new[] { true, false, true })
            {
                online.SetValue(null, on);
                s = Host.Run("wait 1");
            }
            // s holds only the last step's output, the second return, which must set the cloud up
            // exactly once.
            Assert.Single(Regex.Matches(s, "XLManager OnCloudInitialized"));
        }
        finally { Environment.SetEnvironmentVariable("GAME_FB_CANCEL", null); }
    }

    [Fact]
    public void AFinishedMapWithAWrongStarEntryIsRebuiltOnceAndStaysFinished()
    {
        string f = Folder();
        Launch(f, "wait 1", online: "0");
        WonBefore(13);
        // One entry of map 1's stars list is overwritten and saved without changing the completed
        // list.
        PlayerInfoManager.ins.playerInfo.info.maps[0].stars[4] = "9_3";
        PlayerInfoManager.ins.SaveLocalFile();
        Assert.Contains("FixLocalData", Launch(f, "wait 4", online: "0"));
        // The rebuilt map keeps twelve completed levels, and the launch after does not rebuild
        // again.
        Assert.Equal(12, PlayerInfoManager.ins.playerInfo.info.maps[0].completed.Count);
        Assert.DoesNotContain("FixLocalData", Launch(f, "wait 4", online: "0"));
    }

    [Fact]
    public void AMapAtItsLastVaseCheckedAgainAfterAPullSyncsTheCounterSoTheNextLaunchDoesNotPull()
    {
        string a = Folder(), b = Folder();
        Launch(a, PastWelcome + FacebookLogin);
        // Vases 1 to 11 won and 2 to 12 opened, leaving the map at its last vase.
        WonBefore(12);
        Launch(b, PastWelcome + FacebookLogin, cloud: Path.Combine(a, "cloud.json"));
        // After b's pull, a pulls once on its next launch and not on the one after.
        Assert.Matches("(?m)^Pull$", Launch(a, "wait 7"));
        Assert.DoesNotMatch("(?m)^Pull$", Launch(a, "wait 7"));
    }

    [Fact]
    public void EveryAnalyticsEventGoesToGoogleAnalyticsAndFirebase()
    {
        string f = Folder();
        // Level 1 is opened and left unplayed back to the map; the next lines open it again,
        // start, restart and quit it, then open and cancel the video reward.
        string s = Launch(f, PastWelcome) + ToLevel1() + Host.Run("press UI_Manager_script.BackToMap\npress UI_Manager_script.Confirm\nwait 5\n");
        s += ToLevel1() + Host.Run(Play +
            "press UI_Manager_script.EnableBoolAnimator PausePopup\nwait 1\npress UI_Manager_script.Retry\npress UI_Manager_script.Confirm\nwait 3\n" +
            Play + "press UI_Manager_script.EnableBoolAnimator PausePopup\n" +
            "wait 1\npress UI_Manager_script.BackToMap\npress UI_Manager_script.Confirm\nwait 5\n" +
            "press UIMapController.ClickOnRewardedVideoHeartButton true\npress UIMapController.ClickOnRewardedVideoHeartButton false\n");
        // A second launch with a cancelled Facebook login adds the login events and a second Logo
        // screen.
        s += Launch(f, "wait 7\n" + FacebookLogin, fbCancel: "1");
        // Each GA event line is taken together with the line after it, which must be the Firebase
        // copy.
        string[] ga = Regex.Matches(s, @"\[GA\] event .*\n.*").Select(m => m.Value).ToArray();
        Assert.All(ga, e => Assert.Contains("\n[Firebase] ", e));
        string log = string.Join("\n", ga);
        foreach (string e in new[] { "Level_Not_Started Map=1 Level=1", "Level_Start Map=1 Level=1", "Level_Restart Map=1 Level=1",
            "Level_Quit Map=1 Level=1", "Cancel_Video_Reward Scene=Map", "Cancel_Facebook_Login" })
            Assert.Contains("[Firebase] " + e, log);
        Assert.Contains("[GA] screen Gameboard Scene, Map 1 Level 1", s);
        Assert.Equal(2, Regex.Matches(s, @"\[GA\] screen Logo Scene").Count); // once a launch
        // The map's own copies of the kept cloud and save managers, met on each return, set up and load nothing.
        Assert.Equal(2, Regex.Matches(s, "XLManager OnCloudInitialized").Count);
        Assert.Equal(2, Regex.Matches(s, "PlayerInfoManager : AwakeFunction").Count);
    }

    [Fact]
    public void TheReporterShowsForTheCornersInThePasswordsOrderAndAWrongOrderLocksIt()
    {
        string f = Folder();
        // Three corners are pressed in order and shown, then the fourth; only the second show has
        // the reporter.
        string s = Launch(f, "wait 7\npress ReporterPattern.LeftUp\npress ReporterPattern.RightUp\npress ReporterPattern.RightDown\n" +
            "show ReporterPattern\npress ReporterPattern.LeftDown\nshow ReporterPattern");
        Assert.DoesNotContain("reporter", Shown(s, 1));
        Assert.Contains("reporter (", Shown(s, 2));
        // A wrong order first, then the right four, and the reporter still stays hidden.
        s = Launch(f, "wait 7\npress ReporterPattern.LeftUp\npress ReporterPattern.LeftDown\npress ReporterPattern.RightUp\npress ReporterPattern.RightDown\n" +
            "press ReporterPattern.LeftUp\npress ReporterPattern.RightUp\npress ReporterPattern.RightDown\npress ReporterPattern.LeftDown\nshow ReporterPattern");
        Assert.DoesNotContain("reporter", Shown(s, 1));
    }
}
