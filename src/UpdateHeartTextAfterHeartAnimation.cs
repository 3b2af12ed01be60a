/*
 * Shows the player's heart count in a UI Text, as "n/5" when the text already contains a slash and
 * as a bare number otherwise. The static ins points to this component after Awake and after each
 * OnEnable. UpdateText raises the slash form by one from the number parsed out of the text rather
 * than rereading the player data.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateHeartTextAfterHeartAnimation : MonoBehaviour
{
    public static UpdateHeartTextAfterHeartAnimation ins;

    public Text text;
    private void Awake()
    {
        ins = this;
    }

    void Start()
    {
        if (text.text.Contains("/"))
        {
            text.text = PlayerInfoManager.ins.playerInfo.info.hearts + "/5";
        }
        else
        {
            text.text = PlayerInfoManager.ins.playerInfo.info.hearts + string.Empty;
        }
    }
    private void OnEnable()
    {
        ins = this;
    }
    public void UpdateText()
    {
        Debug.Log("UpdateText");
        Debug.Log("test1");
        if (text.text.Contains("/"))
        {
            Debug.Log("/");
            // Example: "3/5" parses as 3, so the text becomes "4/5".
            int i = GetHeartFromText(text.text);
            i++;
            text.text = i + "/5";
        }
        else
        {
            text.text = PlayerInfoManager.ins.playerInfo.info.hearts + string.Empty;
        }
        Debug.Log("test2");
    }

    /// <summary>
    /// Collects the characters before the first slash. If they are not an integer, int.Parse throws
    /// FormatException.
    /// </summary>
    int GetHeartFromText(string text)
    {
        string s = string.Empty;
        for (int i = 0; i < text.Length; i++)
        {
            if (text.Substring(i, 1) != "/")
            {
                s += text.Substring(i, 1);
            }
            else
            {
                break;
            }


        }
        return int.Parse(s);
    }
}
