/*
 * Cycles a Spine skeleton through seven colour skins, rebuilding it with the next skin every half
 * second after a 0.1 s start and wrapping back to the first.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

/// <summary>
/// Switch colors.
/// </summary>
public class SwitchColors : MonoBehaviour
{
    int index;
	

    string[] colors = { "Color_A", "Color_B", "Color_C", "Color_D","Color_E", "Color_F", "Color_Multi" };

    void Start()
    {
		// InvokeRepeating finds SwitchColor by its name, so renaming that method stops the cycle.
		InvokeRepeating("SwitchColor", 0.1f, 0.5f);
    }
    void SwitchColor()
    {
        GetComponent<SkeletonAnimation>().initialSkinName = colors[index];

        GetComponent<SkeletonAnimation>().Initialize(true);

        index += 1;
        if (index == colors.Length)
        {
            index = 0;
        }
    }
}
