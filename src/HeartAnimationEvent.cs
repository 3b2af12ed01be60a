/*
 * Parameterless public hooks. UpdateText forwards to the linked heart-text script, and
 * DecreaseCountOfAnimation only logs.
 */
using UnityEngine;

public class HeartAnimationEvent : MonoBehaviour
{
    public UpdateHeartTextAfterHeartAnimation script;

    public void UpdateText()
    {
        Debug.Log("UpdateText");
        script.UpdateText();
    }

    public void DecreaseCountOfAnimation()
    {
        Debug.Log("DecreaseCountOfAnimation");
    }
}
