/*
 * On a 1125×2436 screen only, sets every listed CanvasScaler to match width (matchWidthOrHeight
 * 0). Any other resolution leaves the scalers as configured.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScalerController : MonoBehaviour
{

    public CanvasScaler[] canvasScaler;

    void Awake()
    {

        if (Screen.width == 1125 && Screen.height == 2436)
        { // x 90, y 0

            Debug.Log("canvasScaler = " + canvasScaler.Length);
            for (int i = 0; i < canvasScaler.Length; i++)
            {
                Debug.Log("edited");
                canvasScaler[i].matchWidthOrHeight = 0;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
