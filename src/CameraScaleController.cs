using UnityEngine;

public class CameraScaleController : MonoBehaviour
{

    void Awake()
    {

        // Only for exactly 1125x2436: the viewport starts 3.5% up and spans 92.5% of the height.
        if (Screen.width == 1125 && Screen.height == 2436)
        { // x 90, y 0
            GetComponent<Camera>().rect = new Rect (0.0f, 0.035f, 1f, 0.925f);
        }

    }

    // Update is called once per frame
    void Update()
    {
    }
}
