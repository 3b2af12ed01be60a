/*
 * Runs the logo scene. It waits for the intro on track 0 to end, then starts looping tracks 0–3
 * and a one-shot loading bar on track 4. Partway through the bar it loads scene index 1, then
 * plays the outro and removes the canvas. DontDestroyOnLoad keeps the canvas through the load, and
 * it is then rebound to the new scene's "Main Camera".
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using Spine.Unity;
using Spine;

public class LogoAnimation : MonoBehaviour
{
    public static LogoAnimation ins;
    public GameObject canvas;
    public GameObject camObjMapScene;

    SkeletonGraphic skeletonGraphic;

    [SpineAnimation]
    public string animation;

    AsyncOperation async;

    IEnumerator Start()
    {

        skeletonGraphic = GetComponent<SkeletonGraphic>();
        // This waits for the length of whatever animation is on track 0 at start, the intro set on
        // the component.
        yield return new WaitForSeconds(skeletonGraphic.AnimationState.GetCurrent(0).AnimationEnd);
        skeletonGraphic.AnimationState.SetAnimation(0, "HairLoop_track", true);
        skeletonGraphic.AnimationState.SetAnimation(1, "TwigsLoop_track", true);
        skeletonGraphic.AnimationState.SetAnimation(2, "Blink_track", true);
        skeletonGraphic.AnimationState.SetAnimation(3, "Bubbles_track", true);

        TrackEntry track = skeletonGraphic.AnimationState.SetAnimation(4, "Loadingbar_track", false);
        // Loading begins after 1/2.1 to 1/1.5 of the bar, about 48–67%. timeWait, the rest of the
        // bar, is waited after loading finishes. Example: a 3 s bar with divisor 2 loads at 1.5 s,
        // then waits 1.5 s more.
        float time = track.AnimationEnd / Random.Range(1.5f, 2.1f);
        float timeWait = track.AnimationEnd - time;
        yield return new WaitForSeconds(time);

        DontDestroyOnLoad(canvas);
        async = SceneManager.LoadSceneAsync(1);

        yield return async;

        camObjMapScene = GameObject.Find("Main Camera");
        // The canvas's old camera went with the logo scene, so it renders through the newly loaded
        // camera.
        canvas.GetComponent<Canvas>().worldCamera = camObjMapScene.GetComponent<Camera>();
        yield return new WaitForSeconds(timeWait);

        skeletonGraphic.AnimationState.SetAnimation(0, "Outro", false);
        canvas.GetComponent<Animator>().SetTrigger("Map");
        yield return new WaitForSeconds(skeletonGraphic.AnimationState.GetCurrent(0).AnimationEnd);
        // The canvas is destroyed 2.5 s after the outro ends, leaving time for the "Map" animator
        // transition.
        Destroy(canvas, 2.5f);
    }
}
