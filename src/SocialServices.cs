/*
 * Singleton wrapping Google Play Games through Unity's Social API for sign-in, sign-out,
 * achievements and leaderboard scores. It is created at startup, activates Play Games and
 * optionally prompts sign-in at once. During login, UserAuthenticationState moves from
 * NotAuthenticated to AuthenticationPending to a final state. Changes made by PromptUserLogin and
 * LogUserOut raise OnAuthenticationStateChanged for UI such as the sign-in button.
 */
using System;
using GooglePlayGames;
using VelraVel.Common.Runtime.Utils;
using UnityEngine;
using UnityEngine.Analytics;
using Random = UnityEngine.Random;
using Social = UnityEngine.Social;

public class SocialServices : SingletonMonoBehaviour<SocialServices>
{
    private GoogleAnalyticsManager _googleAnalytics;
    
    [SerializeField]
    private bool _promptUserAuthenticationOnStart = true;

    /// <summary>
    /// Only this class can raise the event; the public accessor exposes subscribe and unsubscribe
    /// only.
    /// </summary>
    private event Action _onAuthenticationStateChanged;
    
    public event Action OnAuthenticationStateChanged
    {
        add => _onAuthenticationStateChanged += value;
        remove => _onAuthenticationStateChanged -= value;
    }

    public bool IsUserAuthenticated
    {
        get { return UserAuthenticationState == AuthenticationState.Authenticated; }
    }
    
    public AuthenticationState UserAuthenticationState { get; private set; }
    
    /// <summary>
    /// Runs before the splash screen, so the singleton is set up before the first scene loads.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSplashScreen)]
    private static void InitialiseOnLoad()
    {
        GetInstance();
    }
    
    protected override void Initialise()
    {
        PlayGamesPlatform.DebugLogEnabled = true;
        // Activate makes Play Games the Social.Active platform, which the Social calls here and in
        // Leaderboard rely on.
        PlayGamesPlatform.Activate();

        _googleAnalytics = GoogleAnalyticsManager.Instance;

        Debug.LogFormat(this, "Checking if user is authenticated.");
        // The initial state is set without raising the event, so subscribers must read
        // UserAuthenticationState themselves, as the sign-in button does on enable.
        UserAuthenticationState = (Social.localUser.authenticated == false) ? AuthenticationState.NotAuthenticated : AuthenticationState.Authenticated;

        if (!_promptUserAuthenticationOnStart)
        {
            return;
        }
            
        PromptUserLogin();
    }

    public void UnlockBackflip()
    {
        UnlockAchievement(GPGSIds.achievement_backflip);
    }
    
    public void UnlockFrontflip()
    {
        UnlockAchievement(GPGSIds.achievement_frontflip);
    }

    public void UnlockSlowMotionEffect()
    {
        UnlockAchievement(GPGSIds.achievement_slow_motion);
    }

    public void UnlockCompletedAllLevels()
    {
        UnlockAchievement(GPGSIds.achievement_completed_all_levels);
    }

    public void UnlockPersistent()
    {
        UnlockAchievement(GPGSIds.achievement_persistent);
    }

    public void PromptUserLogin(Action<bool> callback = null)
    {
        // When the user is already signed in, the callback gets true at once and no state change
        // or event occurs.
        if (Social.localUser.authenticated)
        {
            callback?.Invoke(true);
            return;
        }
        
        UserAuthenticationState = AuthenticationState.AuthenticationPending;
        _onAuthenticationStateChanged?.Invoke();
        Social.localUser.Authenticate(success =>
        {
            UserAuthenticationState = success ? AuthenticationState.Authenticated : AuthenticationState.NotAuthenticated;
            // Each finished attempt logs a Social/Connection event labelled Successful or Failed.
            _googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Social").SetEventAction("Connection").SetEventLabel(success ? "Successful" : "Failed"));
            _onAuthenticationStateChanged?.Invoke();
            callback?.Invoke(success);
		});
    }

    public void LogUserOut()
    {
        // Signed-out users get no sign-out call and no event.
        if (!Social.localUser.authenticated)
        {
            return;
        }
        
        PlayGamesPlatform.Instance.SignOut();
        UserAuthenticationState = AuthenticationState.NotAuthenticated;
        _onAuthenticationStateChanged?.Invoke();
    }

    public void UnlockAchievement(string achievementId)
    {
        if (!Social.localUser.authenticated)
        {
            return;
        }
        
        // Progress 100.0 unlocks the achievement outright; calls made while signed out are
        // dropped, not queued.
        Social.ReportProgress(achievementId, 100.0, null);
    }

    public bool IsLeaderboardAvailable(ref string leaderboardId, LevelData level)
    {
        StringStringDictionary leaderboardIds = GooglePlayGamesSettings.Instance.LeaderboardIds;
        // Leaderboards are keyed by the level's UniqueId; on false, the ref argument is left
        // unchanged.
        if (level == null || !leaderboardIds.ContainsKey(level.UniqueId))
        {
            return false;
        }

        leaderboardId = leaderboardIds[level.UniqueId];
        return true;
    }

    public void ReportScore(long score, LevelData level, Action<bool> callback)
    {
        if (!Social.localUser.authenticated)
        {
            // The callback is invoked here without a null check, so callers must pass one. These
            // failures are reported synchronously; otherwise Social.ReportScore delivers the
            // result.
            callback(false);
            return;
        }
        
        string leaderboardId = string.Empty;
        if (!IsLeaderboardAvailable(ref leaderboardId, level) || string.IsNullOrEmpty(leaderboardId))
        {
            callback(false);
            return;
        }

        Social.ReportScore(score, leaderboardId, callback);
    }

    public void ShowNativeLeaderboard(string leaderboardId = null)
    {
        if (Social.Active is PlayGamesPlatform playGamesPlatform && !string.IsNullOrEmpty(leaderboardId))
        {
            playGamesPlatform.ShowLeaderboardUI(leaderboardId);
        }
        
        // Social.ShowLeaderboardUI runs in every case, after the specific board when one was
        // shown.
        Social.ShowLeaderboardUI();
    }

    public enum AuthenticationState
    {
        Authenticated,
        AuthenticationPending,
        NotAuthenticated
    }
}
