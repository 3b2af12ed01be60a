/*
 * Detects a quick mouse swipe and uses horizontal ones to cycle the zuper shown in
 * UIMapController's upgrade panel through indices 0 to 5, refreshing the panel after each change.
 */
using UnityEngine;

public class SwipeZuperUI : MonoBehaviour
{
    float startTime, endTime;
    Vector3 startPos, endPos;

    public float maxTime;
    /// <summary>
    /// Minimum swipe length in screen pixels, since both end points come from Input.mousePosition.
    /// </summary>
    public float minSwipeDi;

    float swipeDistance, swipeTime;

    void Start()
    {
        
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            startTime = Time.time;
            startPos = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            endTime = Time.time;
            endPos = Input.mousePosition;

            swipeDistance = (endPos - startPos).magnitude;
            swipeTime = endTime - startTime;

            // Both tests must pass: the button is released within maxTime seconds and the pointer
            // moved more than minSwipeDi pixels.
            if (swipeTime < maxTime && (swipeDistance > minSwipeDi))
            {
                Swipe();
            }
        }
    }

    void Swipe()
    {
        Vector2 distance = endPos - startPos;

        // Only mostly horizontal swipes act, and vertical ones are ignored. Example: from (100,
        // 200) to (300, 220) gives x 200 against y 20, a right swipe, so index 0 wraps to 5.
        if (Mathf.Abs(distance.x) > Mathf.Abs(distance.y))
        {
            // Swipe on the X axis 
            if (distance.x > 0)
            {
                // Right  
                Debug.Log("Swipe right");

                if(UIMapController.ins.indexOfZuperInUpgradePanel > 0)
                {
                    UIMapController.ins.indexOfZuperInUpgradePanel--;
                }
                else
                {
                    UIMapController.ins.indexOfZuperInUpgradePanel = 5;
                }
                UIMapController.ins.SelectIndexOfZuperInUpgradePanel();
            }
            if (distance.x < 0)
            {
                // Left   
                Debug.Log("Swipe left");

                // A left swipe moves forward and wraps from 5 back to 0.
                if (UIMapController.ins.indexOfZuperInUpgradePanel < 5)
                {
                    UIMapController.ins.indexOfZuperInUpgradePanel++;
                }
                else
                {
                    UIMapController.ins.indexOfZuperInUpgradePanel = 0;
                }
                UIMapController.ins.SelectIndexOfZuperInUpgradePanel();
            }

        }
    }
}
