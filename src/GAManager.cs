/*
 * Reports screens and gameplay events to Google Analytics. Each event method builds a fresh
 * EventHitBuilder with a category, an action and a label. It then forwards the same arguments to
 * the matching FBAManager method. Awake publishes the instance and Start logs the logo screen.
 * Level events share the label format "Map {mapId} Level {levelId}".
 */
using UnityEngine;

public class GAManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one other code reaches.
    /// </summary>
    public static GAManager ins;
    public GoogleAnalyticsV4 googleAnalyticsV4;
    // Use this for initialization
    void Awake()
    {
        ins = this;
    }

    void Start()
    {
        CurrentScreenLog("Logo Scene");
    }

    public void CurrentScreenLog(string screen)
    {
        // Screen logs are skipped when the GoogleAnalyticsV4 component is inactive or disabled.
        // The event methods below log without this check.
        if (googleAnalyticsV4.isActiveAndEnabled)
            googleAnalyticsV4.LogScreen(screen);
    }

    public void LevelStart(int mapId, int levelId)
    {
        // For example, LevelStart(2, 5) sends category "Level Start", action "Play Level" and
        // label "Map 2 Level 5".
        EventHitBuilder GA = new EventHitBuilder();
        GA.SetEventCategory("Level Start");
        GA.SetEventAction("Play Level");
        GA.SetEventLabel("Map " + mapId + " Level " + levelId);
        googleAnalyticsV4.LogEvent(GA);

        // FBAManager gets the same map and level right after the Google Analytics event is logged.
        FBAManager.ins.LevelStart(mapId, levelId);
    }

    public void LevelComplete(int mapId, int levelId)
    {
        EventHitBuilder GA = new EventHitBuilder();
        GA.SetEventCategory("Level Complete");
        GA.SetEventAction("Complete Level");
        GA.SetEventLabel("Map " + mapId + " Level " + levelId);
        googleAnalyticsV4.LogEvent(GA);

        FBAManager.ins.LevelComplete(mapId, levelId);
    }

    public void LevelFailed(int mapId, int levelId)
    {
        EventHitBuilder GA = new EventHitBuilder();
        GA.SetEventCategory("Level Failed");
        GA.SetEventAction("Failed Level");
        GA.SetEventLabel("Map " + mapId + " Level " + levelId);
        googleAnalyticsV4.LogEvent(GA);

        FBAManager.ins.LevelFailed(mapId, levelId);
    }

    public void LevelRestart(int mapId, int levelId)
    {
        EventHitBuilder GA = new EventHitBuilder();
        GA.SetEventCategory("Level Restart");
        GA.SetEventAction("Restart Level");
        GA.SetEventLabel("Map " + mapId + " Level " + levelId);
        googleAnalyticsV4.LogEvent(GA);

        FBAManager.ins.LevelRestart(mapId, levelId);
    }

    public void LevelNotStarted(int mapId, int levelId)
    {
        EventHitBuilder GA = new EventHitBuilder();
        GA.SetEventCategory("Level Not Started");
        GA.SetEventAction("Cancel Start Level");
        GA.SetEventLabel("Map " + mapId + " Level " + levelId);
        googleAnalyticsV4.LogEvent(GA);

        FBAManager.ins.LevelNotStarted(mapId, levelId);
    }

    public void LevelQuit(int mapId, int levelId)
    {
        EventHitBuilder GA = new EventHitBuilder();
        GA.SetEventCategory("Level Quit");
        GA.SetEventAction("Player Exit");
        GA.SetEventLabel("Map " + mapId + " Level " + levelId);
        googleAnalyticsV4.LogEvent(GA);

        FBAManager.ins.LevelQuit(mapId, levelId);
    }

    public void CancelVideoReward(string sceneName)
    {
        EventHitBuilder GA = new EventHitBuilder();
        // The scene name goes into the category, so "Map" gives "Video Reward Map Scene".
        GA.SetEventCategory("Video Reward " + sceneName + " Scene");
        GA.SetEventAction("Cancel Video Reward");
        GA.SetEventLabel("Cancel Video Reward Label");
        googleAnalyticsV4.LogEvent(GA);

        FBAManager.ins.CancelVideoReward(sceneName);
    }

    public void CancelFacebookLogin()
    {
        EventHitBuilder GA = new EventHitBuilder();
        GA.SetEventCategory("Facebook Login");
        GA.SetEventAction("Cancel Facebook Login");
        GA.SetEventLabel("Cancel Facebook Login Label");
        googleAnalyticsV4.LogEvent(GA);

        FBAManager.ins.CancelFacebookLogin();
    }

    public void ZuperMeterFilled(string zuperColor, int mapId, int levelId)
    {
        EventHitBuilder GA = new EventHitBuilder();
        GA.SetEventCategory("Zuper Meter Filled");
        // The color prefixes the action, so "Red" gives "Red Meter Filled".
        GA.SetEventAction(zuperColor + " Meter Filled");
        GA.SetEventLabel("Map " + mapId + " Level " + levelId);
        googleAnalyticsV4.LogEvent(GA);

        FBAManager.ins.ZuperMeterFilled(zuperColor, mapId, levelId);
    }

    public void ZuperUsed(string zuperColor, int mapId, int levelId)
    {
        EventHitBuilder GA = new EventHitBuilder();
        GA.SetEventCategory("Zuper Used");
        // The color prefixes the action here too, so "Red" gives "Red Used".
        GA.SetEventAction(zuperColor + " Used");
        GA.SetEventLabel("Map " + mapId + " Level " + levelId);
        googleAnalyticsV4.LogEvent(GA);

        FBAManager.ins.ZuperUsed(zuperColor, mapId, levelId);
    }
}
