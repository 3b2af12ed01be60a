using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD: the mana, hearts and gold texts, the heart animation and the mana count-up after a win.
/// The texts and the heart's Animator are set in the inspector.
/// </summary>
public class UIData : MonoBehaviour
{
    public static UIData ins;

    public Text manaText, heartText, goldText;
    public Animator heartAnimator;
    public float heartAnimationTime = 0.5f;
    public float manaAnimationTime = 1f;

    PlayerInfo playerInfo;

    private void Awake()
    {
        ins = this;
        playerInfo = (PlayerInfo)Resources.Load("PlayerInfo/PlayerInfo");
    }

    public void SetManaText(int mana)
    {
        manaText.text = mana.ToString();
    }

    public void SetHeartText(int hearts)
    {
        heartText.text = hearts.ToString();
    }

    public void SetGoldText(int gold)
    {
        goldText.text = gold.ToString();
    }

    /// <summary>
    /// Plays the heart state named by trigger (e.g. "SetHeart") and shows the hearts now held.
    /// </summary>
    public void PlayHeartAnimation(string trigger)
    {
        heartAnimator.SetTrigger(trigger);
        SetHeartText(playerInfo.info.hearts);
    }

    /// <summary>
    /// Hearts already added by the timer: the heart animation plays once for each, and the text
    /// counts up one heart at a time.
    /// </summary>
    public void PlayHeartAnimationTimer(int count)
    {
        StartCoroutine(HeartAnimationTimer(count));
    }

    IEnumerator HeartAnimationTimer(int count)
    {
        int hearts = playerInfo.info.hearts - count;
        for (int i = 0; i < count; i++)
        {
            heartAnimator.SetTrigger("SetHeart");
            yield return new WaitForSeconds(heartAnimationTime);
            SetHeartText(++hearts);
        }
    }

    /// <summary>
    /// Counts the mana text up from the mana held when it starts to that plus points, over
    /// manaAnimationTime.
    /// </summary>
    public IEnumerator SetTotalManaAnimation(int points)
    {
        int mana = playerInfo.info.mana;
        for (float t = 0; t < manaAnimationTime; t += Time.deltaTime)
        {
            SetManaText(mana + (int)(points * t / manaAnimationTime));
            yield return null;
        }
        SetManaText(mana + points);
    }
}
