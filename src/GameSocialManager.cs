/*
 * Wraps Google Play Games sign-in and leaderboard access in static methods that share one
 * leaderboard id. Init makes Play Games the active Social platform and must run before
 * Authenticating or SignOut. Each leaderboard call first checks that the local user is signed in;
 * if not, it returns without calling back. Loading scores takes two asynchronous steps. LoadScore
 * fetches up to 100 ranked scores, then LoadUsers fetches their profiles and only after that
 * passes the scores, the profiles and the player's own score to the caller.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using System.Collections.Generic;
using System;
using belvolor.LogSystem;

public  class GameSocialManager
{
    public static string LEADER_BOARD_ID = "YOUR_LEADERBOARD_ID";

    public static void Init()
    {
        // Activate replaces Social.Active, so later calls made through Social go to Play Games.
        PlayGamesPlatform.InitializeInstance(PlayGamesClientConfiguration.DefaultConfiguration);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
        LogManager.OnLog("GameSocialManager init", true);
    }

    /// <summary>
    /// Reads Social.localUser, so the result comes from whichever platform is active at the time.
    /// </summary>
    public static bool Authenticated()
    {
        Debug.Log("Social.localUser.authenticated  " + Social.localUser.authenticated);
        return Social.localUser.authenticated;
    }

    /// <summary>
    /// Passes the platform's success flag to cb once sign-in finishes; cb may be null.
    /// </summary>
    public static void Authenticating(System.Action<bool> cb)
    {
           Social.localUser.Authenticate((bool success) =>
            {
                LogManager.OnLog("Social.localUser.authenticated    "+ Social.localUser.authenticated, true);
                if (success)
                {                    
                    LogManager.OnLog("Authentication success : " + Social.localUser.userName + "Social.localUser.authenticated" + Social.localUser.authenticated, true);
                }
                else
                {                    
                    LogManager.OnLog("Authentication failed", true);
                }
                if(cb != null)
                {
                    cb(success);
                }
            });
    }

    /// <summary>
    /// Casts Social.Active, so this throws unless Init has already activated Play Games.
    /// </summary>
    public static void SignOut()
    {
        ((PlayGamesPlatform)Social.Active).SignOut();
    }

    /// <summary>
    /// The result of the report is only logged, so callers never learn whether it succeeded.
    /// </summary>
    public static void PostScore(int scores)
    {
        if (!Authenticated())
        {
            return;
        }
        Debug.Log("PostScore");
        PlayGamesPlatform.Instance.ReportScore(scores, LEADER_BOARD_ID,
(bool success) =>
{
    Debug.Log("post score : " + scores + "success   "+ success + "LEADER_BOARD_ID   " + LEADER_BOARD_ID  );
});
    }

    /// <summary>
    /// If the load fails, ShowScoreAction is never called, so the caller keeps whatever it showed
    /// before, which may be an empty list.
    /// </summary>
    public static  void LoadScore(TimeScope timeScope, Action<IScore[], IUserProfile[],IScore> ShowScoreAction)
    {
        if (!Authenticated())
        {
            return;
        }
        ILeaderboard m_Leaderboard = PlayGamesPlatform.Instance.CreateLeaderboard();
        m_Leaderboard.id = LEADER_BOARD_ID;
        m_Leaderboard.userScope = UserScope.Global;
        m_Leaderboard.timeScope = timeScope;
        // Range(1, 100) asks for 100 entries starting at rank 1, which means ranks 1 to 100.
        m_Leaderboard.range = new Range(1, 100);
        m_Leaderboard.LoadScores(
            ok => {
                LogManager.OnLog("LoadScore leaderboard scores len" + m_Leaderboard.scores.Length + "LEADER_BOARD_ID   " + LEADER_BOARD_ID, true);
                if (ok)
                {
                    LoadUsers(m_Leaderboard, ShowScoreAction);
                }
                else
                {
                    Debug.Log("find score fail");
                    
                }
            });

    }

    public static void GetMyScore(TimeScope timeScope, Action<IScore[], IUserProfile[]> ShowScoreAction)
    {
        if (!Authenticated())
        {
            return;
        }
        ILeaderboard m_Leaderboard = PlayGamesPlatform.Instance.CreateLeaderboard();
        string[] userIDs = new string[] { Social.localUser.id };
        Debug.Log("userid" + Social.localUser.id);
        m_Leaderboard.id = LEADER_BOARD_ID;
        // Limits the query to the local player's own entry.
        m_Leaderboard.SetUserFilter(userIDs);
        m_Leaderboard.LoadScores(
            ok => {
                LogManager.OnLog("GetMyScore scores len" + m_Leaderboard.maxRange + "LEADER_BOARD_ID   " + LEADER_BOARD_ID, true);
            });
    }
    /// <summary>
    /// Collects the ids of every listed score plus the local player when they have a score, so one
    /// request fetches all profiles. The player's id appears twice when they are in the top 100.
    /// </summary>
    public static void LoadUsers(ILeaderboard leaderboard, Action<IScore[],IUserProfile[],IScore> ShowScoreAction)
    {
        List<string> userIDs = new List<string>();
        foreach (var score in leaderboard.scores)
        {
            userIDs.Add(score.userID);
            
        }
        if (leaderboard.localUserScore != null)
        {
            userIDs.Add(leaderboard.localUserScore.userID);
        }
        foreach (var str in userIDs)
        {
            Debug.Log("userids    " + str);
        }
        // Profiles come back in one batch, in no guaranteed order; the caller pairs scores with
        // profiles by user id, not by position.
        Social.LoadUsers(userIDs.ToArray(), 
            (users) => {
                foreach (var u in users)
                {
                
                    Debug.Log(u.id + "  "+ u.userName + "  ");
                }
                ShowScoreAction(leaderboard.scores, users, leaderboard.localUserScore);
            });
    }
}
