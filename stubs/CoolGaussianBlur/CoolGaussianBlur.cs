// Stand-in for the CoolGaussianBlur camera image effect (nothing is drawn; its material holds _BlurFactor).
using UnityEngine;

public class CoolGaussianBlur : MonoBehaviour
{
    // The blur material, set in the inspector; its _BlurFactor (0 to 1) is how strong the blur is.
    public Material screenMat;

    internal override string ShowState() =>
        "blur=" + (screenMat == null ? "none" : screenMat.GetFloat("_BlurFactor").ToString("0.##", System.Globalization.CultureInfo.InvariantCulture)) + (enabled ? "" : " enabled=false");
}
