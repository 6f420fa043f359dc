/*
 * End-of-level leaderboard panel for the current level. LoadLeaderboard resolves the level's
 * leaderboard id and reports the score. A successful report triggers UpdateLeaderboard, which
 * loads a player-centred page of friends' scores from Google Play Games and falls back to public
 * scores when too few come back. HandleLeaderboardScores then fetches profiles for names, fills
 * one cell per entry, and highlights and scrolls to the local player. Animator bools track the
 * signed-in, signing-in and loaded states.
 */
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using VelraVel.Common.Runtime.Utils;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Social = UnityEngine.Social;

public class Leaderboard : MonoBehaviour
{
    [SerializeField]
    private Animator _leaderboardAnimator = null;
    [SerializeField]
    private ScrollRect _scrollRect = null;
    [SerializeField]
    private LeaderboardCellVisuals[] _cells = null;
    
    [SerializeField]
    private string _animatorAuthenticatedBoolParam = "Authenticated";
    [SerializeField]
    private string _animatorAuthenticatingBoolParam = "Authenticating";
    [SerializeField]
    private string _animatorScoresLoadedBoolParam = "Loaded";
    
    /// <summary>
    /// Set through the ref parameter of IsLeaderboardAvailable; both fields gate UpdateLeaderboard
    /// and ShowLeaderboard.
    /// </summary>
    private string _leaderboardId;
    private bool _leaderboardAvailable;
    
    /// <summary>
    /// Kept so a later login can resubmit it, and so the local player's displayed score can be
    /// capped by it.
    /// </summary>
    private long _playerScore;
    private LevelData _levelData;

    private SocialServices _socialServices;
    /// <summary>
    /// Records which collection the pending LoadScores call asked for; HandleLeaderboardScores
    /// reads it to decide whether to fall back.
    /// </summary>
    private LeaderboardCollection _currentLeaderboardCollection;
    
    private void Start()
    {
        _socialServices = SocialServices.Instance;
        _levelData = LevelManager.Instance.CurrentLevelData;

        if (_leaderboardAnimator != null)
        {
            _leaderboardAnimator.SetBool(_animatorAuthenticatedBoolParam, _socialServices.IsUserAuthenticated);
        }
    }

    public bool LoadLeaderboard(long playerScore)
    {
        _leaderboardAvailable = _socialServices.IsLeaderboardAvailable(ref _leaderboardId, _levelData);

        if (!_leaderboardAvailable)
        {
            // No leaderboard is mapped for this level, so nothing is submitted and _playerScore
            // keeps its previous value.
            return false;
        }

        _playerScore = playerScore;

        Debug.Log("Submitted score " + _playerScore);
        _socialServices.ReportScore(playerScore, _levelData, (success) =>
        {
            if (success)
            {
                UpdateLeaderboard();
            }
        });
        return true;
    }

    public void LoginSocialPlatform()
    {
        if (_socialServices.IsUserAuthenticated)
        {
            return;
        }

        _leaderboardAnimator.SetBool(_animatorAuthenticatingBoolParam, true);
        _socialServices.PromptUserLogin(success =>
        {
            _leaderboardAnimator.SetBool(_animatorAuthenticatedBoolParam, success);
            // A positive stored score means an earlier LoadLeaderboard passed the availability
            // check, so after signing in the score is submitted again; before sign-in, ReportScore
            // fails for signed-out users.
            if (success && _playerScore > 0)
            {
                LoadLeaderboard(_playerScore);
            }
        });
    }

    public void ShowLeaderboard()
    {
        if (!_leaderboardAvailable || string.IsNullOrEmpty(_leaderboardId))
        {
            return;
        }
        
        _socialServices.ShowNativeLeaderboard(_leaderboardId);
    }
    
    private void UpdateLeaderboard()
    {
        if (!_leaderboardAvailable || string.IsNullOrEmpty(_leaderboardId))
        {
            return;
        }

        if (Social.Active is GooglePlayGames.PlayGamesPlatform platform)
        {
            _currentLeaderboardCollection = LeaderboardCollection.Social;
            // Asks for as many entries as there are cells, centred on the player; on other social
            // platforms nothing is loaded.
            platform.LoadScores(_leaderboardId, LeaderboardStart.PlayerCentered, _cells.Length, _currentLeaderboardCollection, LeaderboardTimeSpan.AllTime, HandleLeaderboardScores);
        }
    }

    private void HandleLeaderboardScores(LeaderboardScoreData scoreData)
    {
        if (!scoreData.Valid)
        {
            return;
        }

        // Example: with 10 cells and 4 friends' entries, the same query is repeated on the public
        // collection; because the collection is then Public, the second reply skips this branch.
        if (_currentLeaderboardCollection == LeaderboardCollection.Social && scoreData.ApproximateCount < (ulong)_cells.Length)
        {
            if (Social.Active is GooglePlayGames.PlayGamesPlatform platform)
            {
                _currentLeaderboardCollection = LeaderboardCollection.Public;
                platform.LoadScores(_leaderboardId, LeaderboardStart.PlayerCentered, _cells.Length, _currentLeaderboardCollection, LeaderboardTimeSpan.AllTime, HandleLeaderboardScores);
            }
            
            return;
        }
        
        var userIds = new List<string>(scoreData.Scores.Length);
        foreach (var score in scoreData.Scores)
        {
            userIds.Add(score.userID);
        }

        // Profiles are fetched in one call so each row can show a user name; row i of the reply
        // goes into cell i.
        Social.LoadUsers(userIds.ToArray(), users =>
        {
            for (var i = 0; i < scoreData.Scores.Length; i++)
            {
                var score = scoreData.Scores[i];
                if (score.userID == Social.localUser.id)
                {
                    HighlightCell(_cells[i]);

                    // The local row shows the lower of the stored value and this run's score; for
                    // example, stored 65000 and run 62000 display 62000.
                    if (_playerScore < score.value)
                    {
                        score.value = _playerScore;
                    }
                }
                
                _cells[i].SetScoreData(score.rank, GetUserName(users, score.userID), score.value);
            }

            if (_leaderboardAnimator != null)
            {
                _leaderboardAnimator.SetBool(_animatorScoresLoadedBoolParam, true);
            }
        });
    }

    private string GetUserName(IEnumerable<IUserProfile> users, string id)
    {
        foreach (var userProfile in users)
        {
            if (userProfile.id.Equals(id))
            {
                return userProfile.userName;
            }
        }

        return "Unknown";
    }

    private void HighlightCell(LeaderboardCellVisuals cell)
    {
        cell.HighlightText();

        var rectTransform = cell.GetComponent<RectTransform>();
        if (_scrollRect == null || _scrollRect.content == null || rectTransform == null)
        {
            return;
        }

        // Example: viewport anchorMin.y 0, cell anchoredPosition.y -500, and sibling 5 of 10
        // children give 500 + 0.5 = 500.5; divided by 1000 that is 0.5005, so the scroll position
        // becomes 0.4995.
        var offset = _scrollRect.viewport.anchorMin.y - rectTransform.anchoredPosition.y;
        offset += (float)cell.transform.GetSiblingIndex() / _scrollRect.content.transform.childCount; 
        offset /= 1000;

        offset = Mathf.Clamp01(1 - offset);

        _scrollRect.verticalNormalizedPosition = offset;
    }
}
