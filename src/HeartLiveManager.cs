/*
 * Runs a countdown that refills hearts, keeping its start time in PlayerPrefs under "arrivalTime"
 * so it carries on across sessions. Start, and every regain of focus, measures the time since that
 * saved start. If a full period has passed (timerInHours or timerInMinutes, chosen by timerType),
 * a popup is scheduled and the timer restarts from now. Otherwise the remaining time is loaded
 * into _hours, _minutes and _seconds. ShowTime ticks once per second and updates timeText. At zero
 * it offers hearts and restarts the period. AddHeart tops hearts up to 5.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class HeartLiveManager : MonoBehaviour
{
    public static HeartLiveManager instance;
    public enum TimerType
    {
        Hours,
        Minutes
    }

    DateTime arrivalTime;
    DateTime departureTime;
    DateTime currentTime;
    public TimeSpan TravelTimePro
    {
        get { return travelTime; }
    }
    TimeSpan travelTime;

    int min;
    int sec;
    int iterative;
    int heart;

    public DateTime CurrentTimePro
    {
        get { return currentTime; }
        set { currentTime = value; }
    }

    int _hours;
    int _minutes;
    int _seconds;

    public Text timeText;

    public TimerType timerType;

    [Header("Time In Hours")]
    public int timerInHours;
    [Header("Time In Minutes")]
    public int timerInMinutes;

    [HideInInspector]
    public int countOfHearts;

    [HideInInspector]
    public bool isHeartByTimer;

    // Use this for initialization
    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        if (timerType == TimerType.Hours)
        {
            HoursTimer();
        }
        else if (timerType == TimerType.Minutes)
        {
            MinutesTimer();
        }
    }

    void HoursTimer()
    {
        // The "HeartLiveManager" key marks the first run; only then is a fresh start time saved
        // with no elapsed-time check.
        if (!PlayerPrefs.HasKey("HeartLiveManager"))
        {
            PlayerPrefs.SetInt("HeartLiveManager", 1);
            arrivalTime = DateTime.Now;

            PlayerPrefs.SetString("arrivalTime", arrivalTime.ToString());
            StartCalculateTime(timerInHours, 0, 0);
        }
        else
        {
            // The saved time round-trips through DateTime.ToString and TryParse. If parsing fails,
            // departureTime is DateTime.MinValue, so the elapsed time is huge and counts as a
            // finished period.
            DateTime.TryParse(PlayerPrefs.GetString("arrivalTime"), out departureTime);

            arrivalTime = DateTime.Now;
            travelTime = arrivalTime - departureTime;

            // An elapsed time exactly equal to the period also counts as finished.
            if (travelTime.TotalHours >= timerInHours)
            {
                // The popup waits 2.5 s, but the reset runs at once, so the new period starts now.
                Invoke("PopUpAddHearts", 2.5f);
                ResetHoursTimer();
            }
            else
            {
                // Example: timerInHours 3 with 1:20:15 elapsed gives 3-1-1 = 1, 59-20 = 39 and
                // 59-15 = 44, so the display starts at 1:39:44.
                StartCalculateTime(timerInHours - 1 - travelTime.Hours, 59 - travelTime.Minutes, 59 - travelTime.Seconds);
            }
        }
    }

    void ResetHoursTimer()
    {
        arrivalTime = DateTime.Now;
        PlayerPrefs.SetString("arrivalTime", arrivalTime.ToString());
        StartCalculateTime(timerInHours, 0, 0);
    }

    void MinutesTimer()
    {
        if (!PlayerPrefs.HasKey("HeartLiveManager"))
        {
            PlayerPrefs.SetInt("HeartLiveManager", 1);
            arrivalTime = DateTime.Now;

            PlayerPrefs.SetString("arrivalTime", arrivalTime.ToString());
            StartCalculateTime(0, timerInMinutes, 0);
        }
        else
        {
            DateTime.TryParse(PlayerPrefs.GetString("arrivalTime"), out departureTime);

            arrivalTime = DateTime.Now;
            travelTime = arrivalTime - departureTime;

            if (travelTime.TotalMinutes >= timerInMinutes)
            {
                Invoke("PopUpAddHearts", 2.5f);
                ResetMinutesTimer();
            }
            else
            {
                // Example: timerInMinutes 30 with 12:05 elapsed gives 30-1-12 = 17 and 59-5 = 54,
                // so the display starts at 0:17:54.
                StartCalculateTime(0, timerInMinutes - 1 - travelTime.Minutes, 59 - travelTime.Seconds);
            }
        }
    }

    void ResetMinutesTimer()
    {
        arrivalTime = DateTime.Now;
        PlayerPrefs.SetString("arrivalTime", arrivalTime.ToString());
        StartCalculateTime(0, timerInMinutes, 0);
    }

    void StartCalculateTime(int hours, int minutes, int seconds)
    {
        _hours = hours;
        _minutes = minutes;
        _seconds = seconds;

        // Minutes and seconds are padded to two digits, hours are not, so the display reads like
        // 1:05:09.
        timeText.text = _hours.ToString() + ":" + (_minutes < 10 ? "0" + _minutes.ToString() : _minutes.ToString()) + ":" + (_seconds < 10 ? "0" + _seconds.ToString() : _seconds.ToString());

        // The first tick comes after one second, then every second. Callers cancel "ShowTime"
        // before restarting, so repeats don't stack.
        InvokeRepeating("ShowTime", 1, 1);
    }

    public void ShowTime()
    {
        // Borrowing works as on a clock: a zero field wraps to 59 and takes one from the next
        // field up, so 1:00:00 becomes 0:59:59.
        if (_seconds == 0)
        {
            _seconds = 59;
            if (_minutes == 0)
            {
                if (_hours == 0)
                {
                    // At 0:00:00 the fields are zeroed again, undoing the seconds wrap above,
                    // before ticking stops and a full new period starts.
                    _hours = 0;
                    _minutes = 0;
                    _seconds = 0;

                    CancelInvoke("ShowTime");
                    PopUpAddHearts();

                    if (timerType == TimerType.Hours)
                    {
                        ResetHoursTimer();
                    }
                    else if (timerType == TimerType.Minutes)
                    {
                        ResetMinutesTimer();
                    }
                }
                else
                {
                    _minutes = 59;
                    _hours--;
                }
            }
            else
            {
                _minutes--;
            }
        }
        else
        {
            _seconds--;
        }

        timeText.text = _hours.ToString() + ":" + (_minutes < 10 ? "0" + _minutes.ToString() : _minutes.ToString()) + ":" + (_seconds < 10 ? "0" + _seconds.ToString() : _seconds.ToString());
    }


    public void PopUpAddHearts()
    {
        // Hearts are offered only while isFinishedFirstMapForHeart is false and the player has
        // fewer than the cap of 5.
        if (!MapController.ins.isFinishedFirstMapForHeart)
        {
            if (PlayerInfoManager.ins.playerInfo.info.hearts < 5)
            {
                UIMapController.ins.TurnRewardedVideoOffWhenTimerDown(false);
                UIMapController.ins.ClickedOnReceivedFullHeartPopUpButton(true);
            }
            else
                Debug.Log("Nothing to add");
        }
    }

    public void AddHeart()
    {
        if (PlayerInfoManager.ins.playerInfo.info.hearts < 5)
        {
            // This fills exactly to 5: with 2 hearts, countOfHearts is 3, and it is passed to
            // UpdateHeart with the source "Timer".
            countOfHearts = 5 - PlayerInfoManager.ins.playerInfo.info.hearts;
            PlayerInfoManager.ins.UpdateHeart(countOfHearts, "Timer");
            UIData.ins.PlayHeartAnimationTimer(countOfHearts);
            // The save comes after the update, so the refilled count persists.
            PlayerInfoManager.ins.SaveLocalFile();
        }
        else
        {
            Debug.Log("Nothing to add");
        }
    }
    void OnApplicationFocus(bool hasFocus)
    {
        Debug.Log("hasFocus " + hasFocus);
        // Regaining focus re-reads the saved start, so time spent away is counted. Losing focus
        // changes nothing here.
        if (hasFocus)
        {
            CancelInvoke("ShowTime");
            if (timerType == TimerType.Hours)
            {
                HoursTimer();
            }
            else if (timerType == TimerType.Minutes)
            {
                MinutesTimer();
            }
        }
    }
}
