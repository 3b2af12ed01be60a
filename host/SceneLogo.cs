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
        // The logo scene's own camera; the canvas is pointed at the map's once the map has loaded.
        var cam = Obj("Main Camera", typeof(Camera));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);

        var canvas = Obj("Canvas", typeof(Canvas), typeof(CanvasScaler), typeof(Animator));
        canvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
        canvas.GetComponent<Canvas>().worldCamera = cam.GetComponent<Camera>();
        var scaler = Obj("Canvas", typeof(CanvasInitSceneScalerController)).GetComponent<CanvasInitSceneScalerController>();
        scaler.canvasScaler = new[] { canvas.GetComponent<CanvasScaler>() };
        scaler.logoImage = Obj("Canvas/LogoImage", typeof(Image)).GetComponent<Image>();

        var logo = Obj("Canvas/Logo", typeof(SkeletonGraphic));
        logo.GetComponent<SkeletonGraphic>().startingAnimation = "Intro";
        logo.AddComponent<LogoAnimation>().canvas = canvas;

        Analytics();
    }
}
