/*
 * Keeps a single persistent instance that, on each Awake, refreshes the main-map objects and then,
 * when online, continues a login chosen earlier through XLManager flags. An anonymous login
 * uploads data recorded while offline, or starts the server check for map index 0, or hands off to
 * the sync choice when Facebook linking is recorded. A Facebook login goes to FBManager. Each
 * login flag is cleared before use, so it is acted on once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using CotcSdk;
using Firebase.Analytics;
using System.Security.Cryptography;

public class XLController : MonoBehaviour
{

    public static XLController ins;

    void Awake()
    {
        Debug.Log("XLController Awake");
        if (ins == null)
        {
            DontDestroyOnLoad(this.gameObject);
            ins = this;
        }
        else if (ins != this)
        {
            Destroy(this.gameObject);
        }
        // Init runs for a duplicate too, because Destroy takes effect only at the end of the
        // frame.
        Init();
    }

    void Init()
    {
        Debug.Log("XLController Init");
        UpdateTheMainMap();
        if (!XLManager.ins.CheckConnection())
        {
            Debug.Log("There is no internet");
            return;
        }
        if (XLManager.ins.loginAsAnonymous)
        {
            XLManager.ins.loginAsAnonymous = false;
            Debug.Log("loginAsAnonymous");
            if (!PlayerPrefs.HasKey("IsLinkedToFacebook"))
            {
                if (PlayerPrefs.GetInt("WasOffline") == 1)
                {
                    XLManager.ins.CopyDataFunction();
                    PlayerPrefs.SetInt("WasOffline", 0);
                }
                else
                {
                    Debug.Log("Check server data");
                    XLCheckData.ins.CheckServerDatabase(0);
                }
            }
            else
            {
                Debug.Log("CheckSyncDataOption Called Init...................");
                XLManager.ins.CheckSyncDataOption();
            }
        }
        else if (XLManager.ins.loginAsFacebook)
        {
            XLManager.ins.loginAsFacebook = false;
            Debug.Log("loginAsFacebook");
            FBManager.ins.Login();
        }
    }

    public void UpdateTheMainMap()
    {
        if (SceneManager.GetActiveScene().name != "_MainMap")
            return;
        Debug.Log("UpdateTheMainMap");
        MapController.ins.AwakeFunction();
        UIMapController.ins.AwakeFunction();
        CameraPosition.ins.AwakeFunction();
    }
}
