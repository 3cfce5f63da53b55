/*
 * Keeps one persistent Google Play Games connection. On start it activates PlayGamesPlatform as
 * the Social backend and signs in if needed, then offers achievement reporting, leaderboard score
 * submission and the platform's achievement and leaderboard screens. Each report and UI call first
 * checks Social.localUser.authenticated: reports made while signed out are dropped, and the UI
 * calls start a sign-in instead of showing anything. Only the android achievement list and
 * androidLeaderBoardId are read by the shown methods.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using CodeStage.AntiCheat.ObscuredTypes;

public class SocialPlatformManager : MonoBehaviour
{
    public static SocialPlatformManager Instance { set; get; }

    /// <summary>
    /// Entry read by checkIfLowerThanCurrentAcheivementValueThenReport, which compares all entries
    /// of one groupId against a single current value and reports those whose acheivementValue
    /// threshold has been reached.
    /// </summary>
    [System.Serializable]
    public struct Acheivement
    {
        public string platformAcheivementId;
        public int acheivementValue;
        public int groupId;
    }
    public Acheivement[] android;
    public Acheivement[] ios;

    public string androidLeaderBoardId;
    public string iosLeaderBoardId;

    /// <summary>
    /// Static flag that makes the first instance the only survivor; later copies destroy themselves
    /// in Awake.
    /// </summary>
    static bool created;

    private void Awake()
    {
        if (!created)
        {
            DontDestroyOnLoad(this.gameObject);
            created = true;

        }

        else
        {
            Destroy(gameObject);
            return;
        }
        Instance = GetComponent<SocialPlatformManager>();
    }
    private void Start()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
        .Build();
        // Activate makes Play Games the active Social platform, so the Social.localUser calls that
        // follow go through it.
        PlayGamesPlatform.Activate();
        
        


        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    Debug.Log("GPGS Login yesyes");
                }
                else
                {
                    Debug.Log("GPGS Login nonono");
                }
            });
        }
    }

    /// <summary>
    /// Reports 100 percent for each android entry in the group whose threshold is at or below the
    /// current value. For example, thresholds 10, 50 and 100 with a value of 60 report the first
    /// two. Entries already reached are reported again on every call.
    /// </summary>
    public void checkIfLowerThanCurrentAcheivementValueThenReport(int groupId, int currentAcheivementValue) {
        for (int i = 0; i < this.android.Length; i++) {
            if (android[i].groupId.Equals(groupId) && android[i].acheivementValue <= currentAcheivementValue) {
                Debug.Log("report " + android[i].platformAcheivementId);
                ReportAchievementProgress(android[i].platformAcheivementId, 100.0f);
      
            }
        }
    }

    private void HandleAuthenticated(bool success)
    {
        if (success)
        {
            Debug.Log("**** Handle Authenticated Success" + success);

        }
        else
        {
            Debug.Log("**** Handle Authenticated FAILƒED" + success);
        }
    }



    public void ReportLeaderBoardScore(long score)
    {
// Scores sent while signed out are dropped with no retry and no log.
if (Social.localUser.authenticated) {
        PlayGamesPlatform.Instance.ReportScore(score, androidLeaderBoardId,
        
         (bool success) =>
        {
            if (success)
            {
                Debug.Log("****GoogleplayService Leaderboard Report Success****");

            }
            else
            {
                Debug.Log("****GoogleplayService Leaderboard Report Failed****");
            }
        });
}
    }



    // Report achivemnt
    public void ReportAchievementProgress(string achievementId, double progress)
    {
        

        if (Social.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.ReportProgress(achievementId, progress, (bool success) =>
            {
            });
        }

    }

    private void HandleAchivementReported(bool success)
    {
        if (success)
        {
            Debug.Log("**** HandleAchivementReported Success" + success);


        }
        else
        {
            Debug.Log("**** HandleAchivementReported FAILED" + success);
        }
    }

    private void HandleProgressReported(bool success)
    {
    }


    // Show achivement UI
    public void ShowAchivements()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            // Signing in here does not open the achievements screen afterward; it only opens on a
            // later call once the user is authenticated.
            Social.localUser.Authenticate(HandleAuthenticated);
        }
    }

    //ShowLeaderBoard
    public void ShowLeaderBoard()
    {


        if (Social.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI(androidLeaderBoardId);
        }
        else
        {
            Social.localUser.Authenticate(HandleAuthenticated);
        }
    }


}
