/*
 * Each test starts the host on its own temporary folder, runs a script of host commands that add
 * components, set their fields and drive time or input, then reads the printed screens. The Spine
 * test splits one run's output at every `show` line to compare two moments. The effects test
 * checks one screen, the later `show` outputs and the engine's own ParticleSystem. The screen test
 * sets GAME_SCREEN around Play and checks positions and settings worked out from the width and
 * height.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The Spine animation helpers, the effects and the screen adaptation, each put on an object with
// the host's `add` and `set`, driven by `wait`/`press`/`drag`, and looked at with `show`.
public class ComponentAnimationTests
{
    /// <summary>
    /// Each call uses a new folder under the temp path, so no saved data carries over from an
    /// earlier test; the whole printed output is returned.
    /// </summary>
    static string Play(string commands)
    {
        Host.Start(Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")));
        return Host.Run(commands);
    }

    // What the components of the object Name hold on a `show` screen.
    static string State(string screen, string name) =>
        Regex.Match(screen, "^" + name + @" \(.*?\)( \| (.*))?$", RegexOptions.Multiline).Groups[2].Value;

    [Fact]
    public void SpineHelpersPlayTheirAnimationsInOrderAndTime()
    {
        // Splitting at lines that are exactly "> show" leaves the text before the first show in
        // shows[0], the screen after 2.4 s in shows[1] and the one a second later in shows[2].
        // Equal minimum and maximum values keep the timings the assertions check at fixed moments.
        string[] shows = Regex.Split(Play(@"
add BaseAnimTest Spine.Unity.SkeletonAnimation
add BaseAnimLoopTest Spine.Unity.SkeletonAnimation
set BaseAnimLoopTest.BaseAnimOne a1
set BaseAnimLoopTest.BaseAnimTwo a2
set BaseAnimLoopTest.BaseAnimthree a3
set BaseAnimLoopTest.minimumDelay 2
set BaseAnimLoopTest.maximumDelay 2
add SpineOneTrackAnims Spine.Unity.SkeletonAnimation
set SpineOneTrackAnims.loop true
set SpineOneTrackAnims.AnimationName idle
set SpineOneTrackAnims.TrackAnim blink
set SpineOneTrackAnims.minimumDelay 2
set SpineOneTrackAnims.maximumDelay 2
add SpineTwoTrackAnims Spine.Unity.SkeletonAnimation
set SpineTwoTrackAnims.TrackAnim wink
set SpineTwoTrackAnims.minimumDelay 2
set SpineTwoTrackAnims.maximumDelay 2
add Spine.Unity.Examples.TrackTesting Spine.Unity.SkeletonAnimation
add Spine.Unity.Examples.SpineAnimationStack Spine.Unity.SkeletonAnimation
set SpineAnimationStack.StartupName up
set SpineAnimationStack.ZZShowName show
set SpineAnimationStack.EndName end
set SpineAnimationStack.runWalkDuration 3.2
add SwitchColors Spine.Unity.SkeletonAnimation
add SpineObjectAnimation Spine.Unity.SkeletonAnimation
set SpineObjectAnimation.idleBase [{""objectIdleAnim"":[{""idleAnimation"":""idle""}]}]
set SpineObjectAnimation.specialIdle [{""objectIdleAnim"":[{""idleAnimation"":""spec_a""},{""idleAnimation"":""spec_b""}]}]
set SpineObjectAnimation.minTime 0.5
set SpineObjectAnimation.maxTime 0.5
add SpineObjectAnimationTest Spine.Unity.SkeletonAnimation
set SpineObjectAnimationTest.idleBase [{""objectIdleAnim"":[{""idleAnimation"":""a""},{""idleAnimation"":""b""},{""idleAnimation"":""c""}]}]
add GnoodiAnimation Spine.Unity.SkeletonGraphic
set GnoodiAnimation.gnoodiAnimationList [{""animation"":[{""animationGnoodi"":""cheer"",""loop"":true}]}]
add GnoodiAnimationSuccess Spine.Unity.SkeletonGraphic
set GnoodiAnimationSuccess.threeStars stars3
add GnoodiAnimationFail Spine.Unity.SkeletonGraphic
set GnoodiAnimationFail.gnoodiAnimationFail sad
press GnoodiAnimation.StartAnimation
press GnoodiAnimationSuccess.StartAnimation 3
press GnoodiAnimationFail.StartAnimation
wait 2.4
show
wait 1
show"), "^> show$", RegexOptions.Multiline);
        string at2 = shows[1], at3 = shows[2];
        Assert.Equal("spine track0=idle_3 queue=[idle_4,idle_5]", State(at2, "BaseAnimTest"));
        // Only the start is checked, because the queue goes on past a3 with entries not asserted.
        Assert.StartsWith("spine track0=a1 queue=[a2,a3,", State(at2, "BaseAnimLoopTest"));
        Assert.Equal("spine track0=idle(loop) track1=blink", State(at2, "SpineOneTrackAnims"));
        Assert.Equal("spine track2=wink", State(at2, "SpineTwoTrackAnims"));
        // The object added as Spine.Unity.Examples.TrackTesting is found by its short name; a bare
        // "spine" means no track is set yet at 2.4 s.
        Assert.Equal("spine", State(at2, "TrackTesting"));
        Assert.Equal("spine track1=Track2", State(at3, "TrackTesting"));
        Assert.Equal("spine track0=show(loop)", State(at2, "SpineAnimationStack"));
        Assert.Equal("spine track0=end", State(at3, "SpineAnimationStack"));
        Assert.Equal("spine skin=Color_E", State(at2, "SwitchColors"));
        Assert.Equal("spine track0=spec_a", State(at2, "SpineObjectAnimation"));
        Assert.Equal("spine track0=spec_b", State(at3, "SpineObjectAnimation"));
        Assert.Equal("spine track0=b", State(at2, "SpineObjectAnimationTest"));
        Assert.Equal("spine track0=c", State(at3, "SpineObjectAnimationTest"));
        // All three SkeletonGraphic objects were started by presses before the first wait; the
        // success one got the argument 3.
        Assert.Equal("spine track0=cheer(loop)", State(at2, "GnoodiAnimation"));
        Assert.Equal("spine track0=stars3(loop)", State(at2, "GnoodiAnimationSuccess"));
        Assert.Equal("spine track0=sad(loop)", State(at2, "GnoodiAnimationFail"));
    }

    [Fact]
    public void EffectsSeedFadeHookAndEndTheirParticles()
    {
        // The first `show` covers the whole scene. The later ones show only AutoDestructShuriken,
        // first the one destroyed after 2 s, then the one set to OnlyDeactivate.
        string output = Play(@"
add ParticleSystem RandomParticleSeed
add PanelBGFade Animator
add HookButtonTutorial
set bigHoohButton.active false
set smallHookButton.active false
press PanelBGFade.FadeIn
press PanelBGFade.FadeOut
press HookButtonTutorial.BigHook
show
add AutoDestructShuriken
wait 2
set AutoDestructShuriken.active true
add AutoDestructShuriken
set AutoDestructShuriken.OnlyDeactivate true
wait 2
show AutoDestructShuriken
set AutoDestructShuriken.active true
show AutoDestructShuriken");
        // The seed is read from the engine object rather than a screen; the check passes for any
        // seed but 0.
        Assert.NotEqual(0u, UnityEngine.GameObject.Find("ParticleSystem").GetComponent<UnityEngine.ParticleSystem>().randomSeed);
        Assert.Equal("anim triggers=[FadeIn,FadeOut]", State(output, "PanelBGFade"));
        // The leading newline ties the name to the start of a line, so only an object line
        // matches, not a command echo.
        Assert.Matches(@"\nbigHoohButton \(", output);
        Assert.DoesNotMatch(@"\nsmallHookButton \(", output);
        // The first object is gone after its 2 s wait, so setting it fails with the host's "? no
        // object" reply.
        Assert.Contains("> set AutoDestructShuriken.active true\n? no object AutoDestructShuriken", output); // destroyed
        Assert.Contains("(no active AutoDestructShuriken)", output);
        // The deactivated object comes back on its `set`, and its line then ends with its
        // particles playing.
        Assert.Matches(@"\nAutoDestructShuriken \(.*\| particles playing\s*$", output); // only deactivated: back on
    }

    /// <summary>
    /// The first size is the one the asserts below treat as the iPhoneX case; the second takes the
    /// other branch.
    /// </summary>
    [Theory]
    [InlineData(1125, 2436)]
    [InlineData(1080, 1920)]
    public void ScreenAdaptationFollowsTheScreenSize(int width, int height)
    {
        // The old value is kept so the finally block restores it, even when it was unset.
        string old = Environment.GetEnvironmentVariable("GAME_SCREEN");
        Environment.SetEnvironmentVariable("GAME_SCREEN", width + "x" + height);
        string screen;
        try
        {
            screen = Play(@"
add Camera CameraScaleController TestResolution
add CanvasScalerController UnityEngine.UI.CanvasScaler
set CanvasScalerController.matchWidthOrHeight 1
set CanvasScalerController.canvasScaler CanvasScalerController
add CanvasInitSceneScalerController UnityEngine.UI.CanvasScaler
set CanvasInitSceneScalerController.matchWidthOrHeight 1
set CanvasInitSceneScalerController.canvasScaler CanvasInitSceneScalerController
set logoImage.position 0 1 0
add TestCameraDrag
set TestCameraDrag.initSmooth 0.2
set TestCameraDrag.dragSpeed 1
drag 500 1000 600 1000
show
set TestCameraDrag.current_position 500 1000 0
set TestCameraDrag.swipe true
wait 0.3
show TestCameraDrag
wait 0.3
show TestCameraDrag");
        }
        finally { Environment.SetEnvironmentVariable("GAME_SCREEN", old); }
        bool iPhoneX = width == 1125 && height == 2436;
        Assert.Contains($"{width} X {height}", screen);
        // Only the iPhoneX size adds a camera rect, and only there do both scalers change match
        // from 1 to 0.
        Assert.Equal(iPhoneX ? "camera size=5 rect=(0,0.035,1,0.925)" : "camera size=5", State(screen, "Camera"));
        Assert.Equal(iPhoneX ? "scaler match=0" : "scaler match=1", State(screen, "CanvasScalerController"));
        Assert.Equal(iPhoneX ? "scaler match=0" : "scaler match=1", State(screen, "CanvasInitSceneScalerController"));
        // Math.Round rounds halves to even: 1125 / 2.0 = 562.5 gives 562, and 1080 gives 540.
        int centre = (int)Math.Round(width / 2.0);
        // Integer division throughout: for 1080 x 1920 the logo is at y 960 + 192 = 1152; for 1125
        // x 2436 it is at 1218.
        Assert.Matches($@"\nlogoImage \({centre}, {height / 2 + (iPhoneX ? 0 : height / 10)}\)", screen); // centred
        // The drag from x 500 to 600 moves the object 100 px the other way: 462 on the 1125
        // screen, 440 on the 1080 one.
        Assert.Matches($@"\nTestCameraDrag \({centre - 100}, {height / 2}\)", screen); // the world follows the finger
        // A flick (released 100 px past the last dragged point) glides on, slows and stops.
        var flick = Regex.Matches(screen, @"\nTestCameraDrag (\(.*?\))").Select(m => m.Groups[1].Value).ToArray();
        // flick[0] is from the full screen, flick[1] from 0.3 s later, flick[2] from 0.6 s later:
        // still moving, then stopped.
        Assert.NotEqual(flick[0], flick[1]);
        Assert.Equal(flick[1], flick[2]);
    }
}
