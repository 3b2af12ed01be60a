// The "Gameboard" scene (build index 2): cameras, the board's templates, the quest screens, menus and HUD, as saved in the editor.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using static SceneKit;

public static class SceneGameboard
{
    /// <summary>
    /// Field names are built from these: "Green" gives grayGreenZuper, greenZuperButton,
    /// zuperContainerGreen, greenMeterPoint, greenMeter, greenZuper and hilightGreen. A misspelt
    /// colour makes F or GetField find nothing and the build fails. The order also sets the order
    /// of the containers under the bottom buttons.
    /// </summary>
    static readonly string[] Colours = { "Green", "Red", "Purple", "Blue", "White", "Brown" };

    /// <summary>
    /// Host.Start finds this by reflection and wraps it in an Action, so it must stay static and
    /// parameterless.
    /// </summary>
    [Scene(2, "Gameboard")]
    static void Build()
    {
        // Obj only adds components, and unlike Add it runs no Fill. Any field these components
        // need must be set by hand, as screenMat is below.
        var cam = Obj("Main Camera", typeof(Camera), typeof(Animator), typeof(CoolGaussianBlur));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        cam.GetComponent<Camera>().orthographicSize = 7.2f;
        cam.GetComponent<CoolGaussianBlur>().screenMat = new Material();
        Obj("Main Camera For CanvasUI", typeof(Camera));
        Obj("BG", typeof(SpriteRenderer));
        // Does nothing when a GAManager instance is already kept from an earlier scene.
        Analytics();
        Obj("AdsManager", typeof(AdsManager));

        // Menus: pause, confirm, win and lose panels; their manager wakes before the LevelController.
        foreach (string c in new[] { "Canvas", "PopupCanvas", "Canvas Upper UI" }) Obj(c, typeof(Canvas));
        // These two panels are filled with the result rows below, handed to the LevelController in
        // its preset, and switched off only after that.
        GameObject win = Obj("PopupCanvas/WinPanel"), lose = Obj("PopupCanvas/LosePanel");
        // The preset sets cameraObj before Fill runs, and Fill skips fields that are not null, so
        // no extra camera object is made. Objects Fill does make for the other fields end up under
        // PopupCanvas.
        var ui = Add<UI_Manager_script>("UI_Manager", "PopupCanvas", u => u.cameraObj = cam);
        // This is the object Fill made for the private blackPanel field; the tutorial manager gets
        // the same object as its fade panel.
        GameObject black = F(ui, "blackPanel");
        black.AddComponent<Animator>(); black.AddComponent<PanelBGFade>();
        ui.pauseMenu.AddComponent<EnableCoolGaussianBlur>(); ui.pauseMenu.AddComponent<StopPlay>();
        ui.pauseButton.AddComponent<Animator>();
        // Child 0 must exist before GetChild(0) on the next line, or that call throws.
        At(ui.confirmPopUp, "0", typeof(Animator));
        Put(ui.confirmPopUp.transform.GetChild(0).gameObject, ui.popUpMessage.gameObject);
        Put(Obj("Canvas/PausePanel"), F(ui, "pausePanel"), ui.pauseButton);
        ui.menus = new[] { ui.pauseMenu, ui.confirmPopUp, ui.shopPanel, ui.questPanel };
        Put(win, ui.manaGainObjectPL, ui.zoonyObjPL, ui.manaObjPL, ui.clearObjPL, ui.colorsObjPL, ui.ordersObjPL, ui.crystalObjPL, ui.specialRulePL, ui.levelNumberPLText.gameObject);
        Put(lose, ui.zoonyObjRL, ui.manaObjRL, ui.clearObjRL, ui.colorsObjRL, ui.ordersObjRL, ui.crystalObjRL, ui.specialRuleRL, ui.levelNumberRLText.gameObject);
        foreach (var o in new[] { ui.manaGainObjectPL, ui.zoonyObjPL, ui.manaObjPL, ui.crystalObjPL, ui.manaObjRL, ui.crystalObjRL }) At(o, "0", typeof(Text));
        // At makes every missing index on the way. "2/0" on an object x with no children makes
        // x_0, x_1 and x_2, then x_2_0 under x_2, and adds the Text there.
        At(ui.zoonyObjRL, "1", typeof(Text)); At(ui.specialRulePL, "1/1", typeof(Text)); At(ui.specialRulePL, "2/0", typeof(Text));
        At(ui.specialRuleRL, "1/1", typeof(Text)); At(ui.specialRuleRL, "2/1", typeof(Text));
        for (int i = 0; i < 8; i++) { At(ui.ordersObjPL, "0/" + i, typeof(Image)); At(ui.ordersObjRL, "0/" + i, typeof(Image)); }
        // Seq("0/", 7) yields "0/0" to "0/6". OffAt makes any slot that is missing before
        // switching it off, so the four rows end up with 7, 8, 8 and 10 hidden slots.
        OffAt(ui.colorsObjPL, Seq("0/", 7)); OffAt(ui.ordersObjPL, Seq("0/", 8)); OffAt(ui.colorsObjRL, Seq("0/", 8)); OffAt(ui.ordersObjRL, Seq("0/", 10));
        OffAt(ui.specialRulePL, "0", "1", "2"); OffAt(ui.specialRuleRL, "0", "1", "2", "0/1", "0/2", "1/2", "1/3", "2/2", "2/3");
        OffAt(ui.zoonyObjRL, "2", "3"); OffAt(ui.manaObjRL, "2", "3"); OffAt(ui.crystalObjRL, "2", "3"); OffAt(ui.clearObjRL, "0", "1");
        // Switched off last, after everything that reaches children through them has run.
        Off(ui.zoonyObjPL, ui.manaObjPL, ui.clearObjPL, ui.colorsObjPL, ui.ordersObjPL, ui.crystalObjPL, ui.zoonyObjRL, ui.manaObjRL, ui.clearObjRL, ui.colorsObjRL, ui.ordersObjRL, ui.crystalObjRL,
            ui.pauseMenu, ui.boardFilled, ui.confirmPopUp, ui.shopPanel);

        Obj("QuestsManager", typeof(QuestsManager));
        // fadeBGPanel reuses the UI manager's black panel, so both managers drive one object.
        var tut = Add<TutorialManager>("TutorialManager", "PopupCanvas", t => { t.fadeBGPanel = black; t.timeToSlideInTutorial = 0.5f; t.timeToShowTutorial = 1; t.timeToSlideOutTutorial = 0.5f; });
        // Obj finds the TutorialManager root made on the line above, so both components share that
        // one object.
        var hooks = Add<TutorialEvents>("TutorialManager", "PopupCanvas");
        Put(tut.tutorialObject, tut.tutorialAnimatior.gameObject, tut.contentAnimator.gameObject, tut.contentObject, hooks.bigHoohButton, hooks.smallHookButton);
        Off(tut.tutorialObject, hooks.bigHoohButton, hooks.smallHookButton);
        // The hook component on the content animator gets the same two buttons that TutorialEvents
        // holds, not new ones.
        var hook = tut.contentAnimator.gameObject.AddComponent<HookButtonTutorial>(); (hook.bigHoohButton, hook.smallHookButton) = (hooks.bigHoohButton, hooks.smallHookButton);

        // The HUD (child 0 of "Canvas Upper UI", shown after a win) and the mascot.
        Off(Add<UIData>("Canvas Upper UI", "Canvas Upper UI/HUD").goldText.gameObject);
        // The path puts the mascot under Canvas Upper UI. Its list holds one entry with two
        // animations: Idle01 looping, then Jump.
        Obj("Canvas Upper UI/Gnoodi", typeof(SkeletonGraphic), typeof(GnoodiAnimation)).GetComponent<GnoodiAnimation>().gnoodiAnimationList = new List<GnoodiAnimationList> {
            new GnoodiAnimationList { animation = new List<SpecialAnimation> { new SpecialAnimation { animationGnoodi = "Idle01", loop = true }, new SpecialAnimation { animationGnoodi = "Jump" } } } };

        // Templates and effects the LevelController finds by name and hides.
        foreach (string n in new[] { "ComboMultiplierFX", "LongMatchBonus" }) Obj(n, typeof(Animator));
        // At "1" also makes child 0, so the root gets two children, and only child 1 has an
        // Animator.
        At(Obj("PFX_P_BonusScoreFX_00_Root", typeof(AudioSource)), "1", typeof(Animator));
        foreach (string n in new[] { "WP1", "Pointer", "PointerSelected", "MulticolorFX", "SelectedTile", "HighLigtedTiled", "WallHorizontal", "WallVertical", "WallCrackHorizontal", "WallCrackVertical",
            "WallStoneVertical", "WallStoneHorizontal", "ImmovableTree", "RemovableRedMushroom", "RemovableBlueMushroom", "Removable", "MushroomGrowing", "SlimeGrowing", "RemovableCrystal" })
            Obj(n, typeof(SpriteRenderer));
        // Each combined wall gets two sprite children, for example "WallHor&Ver_0" and
        // "WallHor&Ver_1".
        foreach (string n in new[] { "WallHor&Ver", "WallCrackHor&Ver", "WallStoneHor&Ver" }) Kids(Obj(n, typeof(SpriteRenderer)), 2, typeof(SpriteRenderer));
        Obj("ZZ_Helper_Zoony", typeof(SkeletonAnimation), typeof(ZZHelperZoonyAnimation));
        var zoony = Obj("Zoony", typeof(SkeletonAnimation), typeof(Renderer), typeof(AudioSource), typeof(ZoonyAnimation), typeof(ZoonyAudioSourceManager), typeof(ZoonyTrackAnimation), typeof(ZoonyMovementAnimation));
        var walk = zoony.GetComponent<ZoonyMovementAnimation>();
        // The walk sounds play through the AudioSource on Zoony itself, not a separate one.
        walk.audioSource = zoony.GetComponent<AudioSource>();
        // The walk animations key a step every quarter of the animation, right foot first.
        zoony.GetComponent<SkeletonAnimation>().eventKeys = new[] { "walk_down", "walk_up", "walk_right" }.SelectMany(a => Enumerable.Range(0, 4).Select(i =>
            new Spine.EventKey { animation = a, name = i % 2 == 0 ? "foot_right" : "foot_left", time = 0.125f + i * 0.25f })).ToArray();
        // The keys above come to twelve, four for each walk animation, at 0.125, 0.375, 0.625 and
        // 0.875. They alternate foot_right and foot_left, the same names given to foot1 and foot2
        // below. The starting animation matches InitAnimation.
        zoony.GetComponent<SkeletonAnimation>().AnimationName = "idle_1";
        (walk.InitAnimation, walk.animWalkDown, walk.animWalkUp, walk.animWalkRight, walk.foot1, walk.foot2) = ("idle_1", "walk_down", "walk_up", "walk_right", "foot_right", "foot_left");

        // The board's controller and its zuper bar, meters and panels (in the gameplay canvas).
        var lc = Add<LevelController>("LevelController", "Canvas", l => { l.winPanel = win; l.loosePanel = lose; l.pauseButton = ui.pauseButton; l.timeToShowWinScreen = 2.3f; });
        // Only public or [SerializeField] Sprite fields that are still null get a sprite, named
        // after its field.
        Assets<Sprite>(ui); Assets<Sprite>(lc);
        Off(win, lose, F(lc, "currentManaText"), F(lc, "totalManaText"));
        foreach (string c in Colours)
        {
            string low = c.ToLower();
            GameObject gray = F(lc, "gray" + c + "Zuper"), button = F(lc, low + "ZuperButton"), container = F(lc, "zuperContainer" + c);
            container.AddComponent<Animator>();
            // At "0/1/1" also makes "0/1/0", because Kids fills every index up to the one asked
            // for. The grey zuper and both of those leaves start inactive.
            At(gray, "0/1/1"); Off(gray, At(gray, "0/1/0"), At(gray, "0/1/1"));
            At(button, "4"); At(button, "2", typeof(Animator)); Off(At(button, "1"));
            button.GetComponent<Button>().interactable = false;
            // GetField without binding flags finds only public fields, so greenMeterPoint and the
            // others must be public.
            lc.GetType().GetField(low + "MeterPoint").SetValue(lc, 20);
            Image meter = (Image)lc.GetType().GetField(low + "Meter").GetValue(lc);
            meter.fillAmount = 0;
            // Button and meter are moved into the zuper before the zuper moves into its container,
            // so the whole group travels together.
            Put(F(lc, low + "Zuper"), button, meter.gameObject);
            Put(container, F(lc, low + "Zuper"), gray, F(lc, "hilight" + c));
            Off(F(lc, "hilight" + c));
        }
        foreach (var o in new[] { lc.comboObj, lc.canvasFXBlack, lc.canvasFXWhite, lc.scorePanel, lc.powerPanel, lc.nextZooniesPanel }) o.AddComponent<Animator>();
        Kids(lc.nextZooniesPanel, 3, typeof(SkeletonAnimation));
        Kids(lc.TextContainerObj, 3, typeof(Text));
        // GMMana gets two children: child 0 has an Animator, and child 1 starts off.
        At(lc.GMMana, "0", typeof(Animator)); Off(At(lc.GMMana, "1"));

        // The pre-level quest screen (initialUI) and the in-play quest panel.
        var ll = Add<LevelLauncher>("LevelLauncher", "Canvas", l => { l.popUpPauseMenu = Obj("PausePopup", typeof(Animator)); });
        // The PausePopup made in the preset is moved into the pause menu, next to the UI manager's
        // music and sound icons.
        Put(ui.pauseMenu, ll.popUpPauseMenu, F(ui, "musicIcon"), F(ui, "soundIcon"));
        Assets<Sprite>(ll);
        GameObject pre = F(ll, "initialUI");
        pre.AddComponent<EnableCoolGaussianBlur>(); pre.AddComponent<StopPlay>();
        // Add had placed the launcher's new objects under Canvas. This moves the black panel and
        // the pre-level screen into the PopupCanvas that already exists.
        Put(Obj("PopupCanvas"), F(ll, "blackPanel"), pre);
        ll.heartAnimator.AddComponent<Animator>();
        ll._menuGO = new[] { lc.scorePanel, lc.powerPanel, lc.nextZooniesPanel };
        // For k = 3 and 4 the path is "k/0" with a LayoutElement; for the rest it is "k/0/0/0"
        // with a Text. For example, k = 0 gives "0/0/0/0". All six children are made and then
        // switched off.
        for (int k = 0; k < 6; k++) { At(ll.coreQuest, k + (k == 3 || k == 4 ? "/0" : "/0/0/0"), k == 3 || k == 4 ? typeof(LayoutElement) : typeof(Text)); Off(At(ll.coreQuest, k + "")); }
        // Children 0, 1 and 5 exist already, made by the loop above, so GetChild does not throw.
        Put(ll.coreQuest.transform.GetChild(0).gameObject, ll.zoonyCountQuestUIText.gameObject);
        Put(ll.coreQuest.transform.GetChild(1).gameObject, ll.manaCountQuestUIText.gameObject);
        Put(ll.coreQuest.transform.GetChild(5).gameObject, ll.crystalCountQuestUIText.gameObject);
        Put(At(ll.coreQuest, "3/0"), ll.specificColors);
        Put(At(ll.coreQuest, "4/0"), ll.orderColors);
        for (int i = 0; i < 6; i++) { At(ll.specificColors, i + "/0", typeof(Text)); OffAt(ll.specificColors, i + "", i + "/1", i + "/2"); }
        for (int i = 0; i < 8; i++) { At(ll.orderColors, i + "", typeof(Image)); At(ll.orderColors, i + "/0", typeof(Text)); OffAt(ll.orderColors, i + "", i + "/1"); }
        At(ll.moveSR, "0/0/0", typeof(Text)); At(ll.useZuperSR, "0/0/0", typeof(Text));
        Put(ll.moveSR, ll.moveCountQuestUIText.gameObject); Put(ll.useZuperSR, ll.zuperCountQuestUIText.gameObject); Put(ll.subCrystalSR, ll.subCrystalQuestUIText.gameObject);
        // Each row follows a new Spacer of its own under rootOfSR. The next line then switches off
        // every child there, spacers and rows alike.
        foreach (var row in new[] { ll.moveSR, ll.dontUseZuperSR, ll.useZuperSR, ll.extreme, ll.subCrystalSR }) Put(ll.rootOfSR, new GameObject("Spacer"), row);
        foreach (Transform t in ll.rootOfSR.transform) t.gameObject.SetActive(false);
        Put(ll.srGrid.gameObject, ll.rootOfSR);
        Put(pre, ll.coreQuest, ll.srGrid.gameObject, ll.levelNumberText.gameObject, ll.preLevelAnimator.gameObject, ll.panelBeforeHeartRewardedPopup, ll.panelAfterHeartRewardedPopup);
        Off(ll.panelBeforeHeartRewardedPopup, ll.panelAfterHeartRewardedPopup);

        // There are sixteen slots, indexed as hookPowerUI will be. Slots 11, 12, 13 and 15 are
        // filled below from the special-rule children. Slot 10 stays null, so its hook goes under
        // powerRectTransform.
        var quests = new[] { ll.anyZoonyQuest, ll.manaQuest, ll.clearBoardQuest, ll.orderQuest, ll.greenZoony, ll.redZoony, ll.purpleZoony, ll.blueZoony, ll.whiteZoony, ll.brownZoony, null, null, null, null, ll.crystalQuest, null };
        ll.coreQuestPowerUI.AddComponent<Image>(); ll.coreQuestPowerUI.AddComponent<LayoutElement>(); ll.coreQuestPowerUI.AddComponent<AspectRatioFitter>();
        Put(ll.coreQuestPowerUI, ll.anyZoonyQuest, ll.manaQuest, ll.crystalQuest, ll.clearBoardQuest, ll.orderQuest, ll.colorsQuest);
        Put(ll.colorsQuest, ll.greenZoony, ll.redZoony, ll.purpleZoony, ll.blueZoony, ll.whiteZoony, ll.brownZoony);
        Put(ll.anyZoonyQuest, ll.zoonyCountPowerUiText.gameObject); Put(ll.manaQuest, ll.manaCountText.gameObject); Put(ll.crystalQuest, ll.crystalCountText.gameObject);
        Put(ll.orderQuest, ll.currenColorOrder.gameObject, new GameObject("Done1"), new GameObject("Done2"));
        Text[] counts = { ll.greenCountText, ll.redCountText, ll.purpleCountText, ll.blueCountText, ll.whiteCountText, ll.brownCountText };
        // quests[4] to quests[9] are the colour rows in the same order as counts, so each count
        // text lands in its own colour.
        for (int i = 0; i < 6; i++) Put(quests[4 + i], counts[i].gameObject);
        // At "2/1" makes children 0 to 2 of specialRulePowerUI. That is what lets the later
        // GetChild(1) and GetChild(2) calls work.
        Off(At(ll.specialRulePowerUI, "2/1", typeof(Animator)));
        Put(At(ll.specialRulePowerUI, "3"), ll.countOfSubCrystalText.gameObject);
        Put(ll.specialRulePowerUI.transform.GetChild(1).gameObject, ll.countOfSpecialMoveText.gameObject);
        Put(ll.specialRulePowerUI.transform.GetChild(2).gameObject, ll.countOfMoveText.gameObject);
        quests[11] = ll.specialRulePowerUI.transform.GetChild(1).gameObject;
        // Slots 12 and 13 share one object, so their two hooks become siblings under it.
        quests[12] = quests[13] = ll.specialRulePowerUI.transform.GetChild(2).gameObject;
        quests[15] = ll.specialRulePowerUI.transform.GetChild(3).gameObject;
        ll.hookPowerUI = new GameObject[16];
        for (int i = 0; i < 16; i++) Off(ll.hookPowerUI[i] = new GameObject("Hook" + i));
        // Hooks are made and switched off before they are placed. For example, index 10 has no
        // quest object, so Hook10 goes under powerRectTransform.
        for (int i = 0; i < 16; i++) Put(quests[i] ?? ll.powerRectTransform.gameObject, ll.hookPowerUI[i]);
        foreach (Transform t in ll.specialRulePowerUI.transform) t.gameObject.SetActive(false);
        Off(ll.anyZoonyQuest, ll.manaQuest, ll.crystalQuest, ll.clearBoardQuest, ll.orderQuest, ll.colorsQuest, ll.greenZoony, ll.redZoony, ll.purpleZoony, ll.blueZoony, ll.whiteZoony, ll.brownZoony);
        Put(ll.coreRectTransform.gameObject, ll.coreQuestPowerUI);
        Put(ll.srRectTransform.gameObject, ll.specialRulePowerUI);
        Put(ll.powerRectTransform.gameObject, ll.coreRectTransform.gameObject, ll.srRectTransform.gameObject, ll.blackFullImage, ll.powerLayout.gameObject);
        Put(lc.powerPanel, ll.powerRectTransform.gameObject);
        // Put returns the parent, so the call switches off child 2 of the top buttons, which now
        // holds the heart text.
        Put(At(ll.panelTopButtons, "2"), ll.heartAmountText.gameObject).SetActive(false);
        Kids(ll.panelBottomButtons, 3);
        // The six zuper containers, already holding their zupers, move into child 0 of the bottom
        // buttons in Colours order.
        Put(ll.panelBottomButtons.transform.GetChild(0).gameObject, Colours.Select(c => F(lc, "zuperContainer" + c)).ToArray());
    }

    /// <summary>
    /// At makes any missing child first, so every listed path exists afterwards, switched off.
    /// </summary>
    static void OffAt(GameObject go, params string[] paths) { foreach (string p in paths) At(go, p).SetActive(false); }
    /// <summary>
    /// Seq("0/", 3) gives "0/0", "0/1" and "0/2".
    /// </summary>
    static string[] Seq(string prefix, int n) => Enumerable.Range(0, n).Select(i => prefix + i).ToArray();
}
