/*
 * Logs a click on a special zoony along with its colour character; the switch on 'A' to 'F' takes
 * no action, and other characters pass through it.
 */
using UnityEngine;

public class SpecialZoonies : MonoBehaviour
{
    public void ClickOnSpecialZoonies(char color)
    {
        Debug.Log("ClickOnSpecialZoonies");
        Debug.Log("Color : " + color);

        switch (color)
        {
            case 'A':
                break;
            case 'B':
                break;
            case 'C':
                break;
            case 'D':
                break;
            case 'E':
                break;
            case 'F':
                break;
        }
    }
}
