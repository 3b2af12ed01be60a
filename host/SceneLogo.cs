// The logo scene (build index 0): the Spine logo on its canvas, which loads the map; analytics.
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static class SceneLogo
{
    [Scene(0, "Logo")]
    static void Build()
    {
        var canvas = Obj("Canvas", typeof(Canvas), typeof(CanvasScaler), typeof(Animator));
        canvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
        var scaler = Obj("Canvas", typeof(CanvasInitSceneScalerController)).GetComponent<CanvasInitSceneScalerController>();
        scaler.canvasScaler = new[] { canvas.GetComponent<CanvasScaler>() };
        scaler.logoImage = Obj("Canvas/LogoImage", typeof(Image)).GetComponent<Image>();

        var logo = Obj("Canvas/Logo", typeof(SkeletonGraphic));
        logo.GetComponent<SkeletonGraphic>().startingAnimation = "Intro";
        logo.AddComponent<LogoAnimation>().canvas = canvas;

        var ga = Obj("GoogleAnalytics", typeof(GoogleAnalyticsV4), typeof(GAManager), typeof(FBAManager));
        ga.GetComponent<GAManager>().googleAnalyticsV4 = ga.GetComponent<GoogleAnalyticsV4>();
    }
}
