/*
 * Logs the display's current resolution and the game window's size once at start.
 */
using UnityEngine;

public class TestResolution : MonoBehaviour
{
    void Start()
    {
        Debug.Log(Screen.currentResolution);
        Debug.Log($"{Screen.width} X {Screen.height}");
    }
}
