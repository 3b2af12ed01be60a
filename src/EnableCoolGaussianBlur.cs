/*
 * Fades in a blur on the object named "Main Camera" while this object is enabled. Awake switches
 * the CoolGaussianBlur off. OnEnable schedules EnableScript, which switches the blur on and lets
 * Update raise _BlurFactor until it reaches 1. OnDisable cancels a pending start, zeroes the
 * factor and switches the blur off.
 */
using UnityEngine;

public class EnableCoolGaussianBlur : MonoBehaviour
{
    bool enable;
    GameObject cameraObj;
    float blurValue;
    CoolGaussianBlur coolGaussianBlur;
    void Awake()
    {
        cameraObj = GameObject.Find("Main Camera");
        coolGaussianBlur = cameraObj.GetComponent<CoolGaussianBlur>();
        coolGaussianBlur.enabled = false;
    }
    void OnEnable()
    {
        Invoke("EnableScript", 0);
    }

    void EnableScript()
    {
        coolGaussianBlur.enabled = true;
        enable = true;
        blurValue = 0;
    }

    void OnDisable()
    {
        CancelInvoke("EnableScript");
        enable = false;
        if (coolGaussianBlur != null)
        {
            coolGaussianBlur.screenMat.SetFloat("_BlurFactor", 0);
            coolGaussianBlur.enabled = false;
        }
    }

    void Update()
    {
        if (enable)
        {
            if (coolGaussianBlur.screenMat.GetFloat("_BlurFactor") < 1)
            {
                // The factor rises 0.05 per frame, so the fade takes about 20 frames whatever the
                // frame rate.
                blurValue += 0.05f;//0.05
                coolGaussianBlur.screenMat.SetFloat("_BlurFactor", blurValue);
            }
            else
            {
                coolGaussianBlur.screenMat.SetFloat("_BlurFactor", 1);
                enable = false;
            }
        }
    }
}
