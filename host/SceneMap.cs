// The "_MainMap" scene (build index 1): the vases of map 1, the map camera, the HUD and panels, the managers.
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static class SceneMap
{
    /// <summary>
    /// Host.Start registers this at build index 1. It must stay static and parameterless for the
    /// Action delegate.
    /// </summary>
    [Scene(1, "_MainMap")]
    static void Build()
    {
        // The map camera: glides to the current vase, pans on a flick.
        var cam = Obj("Main Camera", typeof(Camera), typeof(CameraScaleController), typeof(CameraPosition));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        var drag = cam.AddComponent<CameraDrag>();
        // These are plain values set by hand, since components added with AddComponent get no
        // Fill.
        drag.dragSpeed = 2; drag.initSmooth = 0.5f; drag.checkDraggingTimer = 0.3f; drag.minZoom = 4; drag.maxZoom = 8;

        // Managers in the Awake order the scripts rely on: SoundManager before MapController, XLManager before PlayerInfoManager.
        Analytics();
        // The made objects go under the SoundManager object itself, so its sources stay with it.
        var sound = Add<SoundManager>("SoundManager", "SoundManager");
        Assets<AudioClip>(sound);
        // musicSource is dereferenced here, so it must already hold the component Fill made for
        // it.
        sound.musicSource.loop = true;
        sound.timeToSwichMusic = 0.05f;
        Add<XLManager>("XLManager", "XLManager");
        Obj("PlayerInfo", typeof(PlayerInfoManager));
        Obj("FBManager", typeof(FBManager));
        // Obj adds the component only where missing. The count is set on whichever AdsManager that
        // object holds.
        Obj("AdsManager", typeof(AdsManager)).GetComponent<AdsManager>().countOfLevelsToShowAds = 5;
        Obj("XLCheckData", typeof(XLCheckData));

        // The map: 12 vases up the screen (children: locked, passed, 1-3 stars), the mascot, the cursor, the label template.
        var vases = new List<GameObject>();
        for (int i = 1; i <= 12; i++)
        {
            var vase = Obj("Map/Vase1-" + i, typeof(BoxCollider2D), typeof(Animator));
            // x alternates and y rises 2.5 a vase. Vase 1 sits at (-1, -3.5), vase 2 at (1, -1),
            // and vase 12 at (1, 24).
            vase.transform.position = new Vector3(i % 2 == 1 ? -1 : 1, i * 2.5f - 6, 0);
            vase.GetComponent<Animator>().enabled = false;
            foreach (var part in new[] { "Locked", "Passed", "Star1", "Star2", "Star3" })
                Obj("Map/Vase1-" + i + "/" + part, typeof(SpriteRenderer)).SetActive(!part.StartsWith("Star"));
            // The list keeps build order, so map.levels[0] is Vase1-1. This lines up with levelsID
            // 1 to 12 below.
            vases.Add(vase);
        }
        Obj("SkeletonZoonyORG", typeof(SkeletonAnimation));
        Kids(Obj("LevelNumber"), 2, typeof(SpriteRenderer));
        // Added directly, not through Add, so MapController's null fields are not filled. Those it
        // needs are set below.
        var map = Obj("MapController").AddComponent<MapController>();
        map.camera = cam.transform;
        map.levels = vases;
        map.mapsAndLevelsId = new List<MapsAndLevelsIDs> { new MapsAndLevelsIDs { levelsID = Enumerable.Range(1, 12).ToList() } };
        map.unlockZuperData = new UnlockZuperData { vaseNumber = new[] { 3 }, zupersColor = new[] { "red" } };
        // Cast throws if LoadAll returns anything that is not a Quest.
        map.questsResources = Resources.LoadAll("Quests", typeof(Quest)).Cast<Quest>().ToList();
        // Ten sprites, num0 to num9. The local Set looks only at non-public fields.
        Set(map, "numbers", Enumerable.Range(0, 10).Select(n => new Sprite { name = "num" + n }).ToArray());
        Set(map, "numLeft", Obj("LevelCursor/numLeft", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
        Set(map, "numRight", Obj("LevelCursor/numRight", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());

        // The upper canvas: child 0 the HUD (mana, hearts, gold, heart timer), then the panels, all closed.
        var canvas = Obj("Canvas Upper UI", typeof(Canvas), typeof(CanvasScaler), typeof(CanvasScalerController));
        canvas.GetComponent<CanvasScalerController>().canvasScaler = new[] { canvas.GetComponent<CanvasScaler>() };
        var hud = Add<UIData>("Canvas Upper UI/UpperUI", "Canvas Upper UI/UpperUI");
        // The path matches the object Fill made for hud.heartText: it is named after the field and
        // sits under UpperUI. The component therefore lands there, and the next line can fetch it
        // through hud.heartText.
        Obj("Canvas Upper UI/UpperUI/heartText", typeof(UpdateHeartTextAfterHeartAnimation)).GetComponent<UpdateHeartTextAfterHeartAnimation>().text = hud.heartText;
        Obj("Canvas Upper UI/UpperUI/heartAnimator", typeof(HeartAnimationEvent)).GetComponent<HeartAnimationEvent>().script = hud.heartText.GetComponent<UpdateHeartTextAfterHeartAnimation>();
        // Obj finds the same UpperUI object, so the hearts manager shares it with UIData.
        var hearts = Add<HeartLiveManager>("Canvas Upper UI/UpperUI", "Canvas Upper UI/UpperUI");
        hearts.timerType = HeartLiveManager.TimerType.Minutes; hearts.timerInMinutes = 30;
        var ui = Add<UIMapController>("Canvas Upper UI", "Canvas Upper UI");
        var upgrade = F(ui, "panelUpgrade");
        upgrade.AddComponent<SwipeZuperUI>().maxTime = 0.5f;
        upgrade.GetComponent<SwipeZuperUI>().minSwipeDi = 100;
        upgrade.GetComponent<SwipeZuperUI>().enabled = false;   // the Upgrade button enables it
        // Fill had placed these under Canvas Upper UI. They are moved into the upgrade panel here,
        // which is what lets later paths through panelUpgrade find them.
        foreach (var part in "zupersAnimator padLock greenZuperUG redZuperUG purpleZuperUG blueZuperUG whiteZuperUG brownZuperUG buttonClose buttonUnlocked zzIcon headerAndLevel swipeTextObj swipeLeftObject swipeRightObject".Split(' '))
            F(ui, part).transform.SetParent(upgrade.transform, false);
        // The six zupers and the padlock are saved shown and shut: the new-zuper unlock plays on them as they are.
        var shut = "green red purple blue white brown".Split(' ').Select(z => Obj("Canvas Upper UI/panelUpgrade/" + z + "ZuperUG", typeof(SkeletonGraphic), typeof(UpgradeZoonyAnimation)))
            .Append(At(F(ui, "padLock"), "1", typeof(SkeletonGraphic), typeof(UpgradePadlockAnimation)));
        // shut is evaluated lazily. The Obj and At calls run only here, after the zupers and the
        // padlock have been moved into panelUpgrade.
        foreach (var spine in shut.Select(g => g.GetComponent<SkeletonGraphic>())) { spine.startingAnimation = "Locked"; spine.startingLoop = true; }
        string[] powers = { "Clears a diagonal", "Clears a row", "Wakes the sleepers", "Clears a column", "Turns multicolour", "Shakes the board" };
        // Each icon child i gets a Text at i/0 with its power. headerAndLevel only gets children 0
        // to 5 made.
        for (int i = 0; i < 6; i++) { At(F(ui, "zzIcon"), i + "/0", typeof(Text)).GetComponent<Text>().text = powers[i]; At(F(ui, "headerAndLevel"), "" + i); }
        F(ui, "facebookLogAnim").transform.SetParent(F(ui, "panelFacebook").transform, false);
        foreach (var icon in new[] { "musicIcon", "soundIcon" }) F(ui, icon).transform.SetParent(F(ui, "panelSettings").transform, false);
        F(ui, "textPopGnoodi").transform.SetParent(F(ui, "panelPopupWelcome").transform, false);
        F(ui, "textPopGnoodi").GetComponent<Text>().text = "Welcome! Tap an open vase to play.";
        Off("panelExit panelSettings panelLeaderboard panelGift panelUpgrade panelFacebook panelGooglePlay panelWheel panelBeforeHeartRewardedPopup panelAfterHeartRewardedPopup panelReceivedFullHeartPopUp panelPopupWelcome panelPopupBeforeUpgrade finalSceneClip fbButtonTest"
            .Split(' ').Select(p => F(ui, p)).ToArray());
        var reporter = Add<ReporterPattern>("Canvas Upper UI/ReporterPattern", "Canvas Upper UI/ReporterPattern");
        reporter.password = new[] { 1, 2, 4, 3 };
        var birds = Obj("Birds", typeof(AudioSource));
        birds.GetComponent<AudioSource>().clip = new AudioClip { name = "birds" };
        birds.GetComponent<AudioSource>().loop = true;
        birds.AddComponent<CheckSoundManagerVolume>();

        // Last: its Awake draws the map from the save through the controllers above.
        Obj("XLController", typeof(XLController));
    }

    /// <summary>
    /// With only NonPublic given, a public field of that name is not found, and SetValue is then
    /// called on null.
    /// </summary>
    static void Set(Component c, string field, object value) =>
        c.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(c, value);
}
