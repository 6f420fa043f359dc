/*
 * One leaderboard row. SetScoreData writes the rank as an English ordinal, the name, and a
 * minutes:seconds.milliseconds time into whichever text fields are assigned, and HighlightText
 * recolours those fields for the local player.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardCellVisuals : MonoBehaviour
{
    [SerializeField]
    private TextField _positionText = null;
    [SerializeField]
    private TextField _nameText = null;
    [SerializeField]
    private TextField _timeText = null;

    [SerializeField]
    private Color _highlightTextColor;

    public void SetScoreData(int position, string name, long timeInMillis)
    {
        if (_positionText != null)
        {
            _positionText.text = GetFormattedPosition(position);
        }

        if (_nameText != null)
        {
            _nameText.text = name;
        }
        
        if (_timeText != null)
        {
            _timeText.text = GetFormattedTime(timeInMillis);
        }
    }

    public void HighlightText()
    {
        if (_positionText != null)
        {
            _positionText.color = _highlightTextColor;
        }
        
        if (_nameText != null)
        {
            _nameText.color = _highlightTextColor;
        }
        
        if (_timeText != null)
        {
            _timeText.color = _highlightTextColor;
        }
    }

    private string GetFormattedPosition(int position)
    {
        // Zero and negative ranks are shown as plain numbers with no suffix.
        if (position <= 0)
        {
            return position.ToString();
        }

        // Ranks ending in 11, 12 and 13 take th whatever their last digit, so 112 gives 112th
        // while 23 falls through to 23rd.
        switch (position % 100)
        {
            case 11:
            case 12:
            case 13:
                return position + "th";
        }

        switch (position % 10)
        {
            case 1:
                return position + "st";
            case 2:
                return position + "nd";
            case 3:
                return position + "rd";
            default:
                return position + "th";
        }
    }

    private string GetFormattedTime(float time)
    {
        var t = TimeSpan.FromMilliseconds(time);
        // Only the minutes, seconds and milliseconds components are shown: 75500 ms gives
        // 01:15.500, and a time of an hour or more drops the hours.
        return string.Format("{0:00}:{1:00}.{2:000}", t.Minutes, t.Seconds, t.Milliseconds);
    }
}
