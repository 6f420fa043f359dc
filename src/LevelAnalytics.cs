/*
 * Tracks one level session at a time, holding its level data, death count, completion flag and a
 * parameter dictionary. It reports the session as one "LevelPlayed" Unity Analytics custom event
 * when the session ends by replay, return to menu, switching level or teardown. Each player action
 * also sends a matching Google Analytics event labelled with the level's unique id, and each death
 * sends its own "Death" custom event with the crash position. _parameters stays null until
 * ClearCurrentAnalytics runs, so LogLevelStarted or a level change must open a session before the
 * other calls add to it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using VelraVel.Common.Runtime.Utils;

public class LevelAnalytics : SingletonMonoBehaviour<LevelAnalytics>
{
	private int _deathCount;
	private bool _completed;
	private LevelData _levelData;

	private GoogleAnalyticsManager _googleAnalytics;

	private Dictionary<string, object> _parameters;

	protected override void Initialise()
	{
		_googleAnalytics = GoogleAnalyticsManager.Instance;
		base.Initialise();
	}

	protected override void CleanUp()
	{
		if (_levelData == null) {
			return;
		}
		// Teardown is reported as an "exit" session summary plus an ExitApp event; nothing is sent
		// when no level is tracked.
		_parameters.Add("action", "exit");
		SendCurrentLevelAnalytics();

		if (_googleAnalytics != null) {
			_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("LevelAction").SetEventAction("ExitApp").SetEventLabel(_levelData.UniqueId));
		}

		base.CleanUp();
	}

	public void LogLevelStarted(LevelData levelData)
	{
		if (_levelData != null) {
			SendCurrentLevelAnalytics(true);
		}

		ClearCurrentAnalytics();
		_levelData = levelData;

		_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("LevelAction").SetEventAction("LevelStart").SetEventLabel(_levelData.UniqueId));
	}

	public void LogDeathForLevelData(LevelData levelData, Vector3 position)
	{
		if (levelData != _levelData) {
			SendCurrentLevelAnalytics(true);
			ClearCurrentAnalytics();

			_levelData = levelData;
		}

		// This is the running total for the session and is sent as the Death event value, so the
		// third death sends 3.
		_deathCount++;

		_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("LevelAction").SetEventAction("Death").SetEventLabel(_levelData.UniqueId).SetEventValue(_deathCount));

		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("levelName", _levelData.UniqueId);
		parameters.Add("position", position.ToString());

		Analytics.CustomEvent("Death", parameters);
	}

	public void LogLevelCompleted(LevelData levelData, float currentTime, float bestTime)
	{
		if (levelData != _levelData) {
			SendCurrentLevelAnalytics(true);
			ClearCurrentAnalytics();

			_levelData = levelData;
		}

		_completed = true;
		_parameters.Add("time", currentTime);
		_parameters.Add("bestTime", bestTime);

		_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("LevelAction").SetEventAction("Completed").SetEventLabel(_levelData.UniqueId).SetEventValue(_deathCount));
		// Times are cast to long, which drops the fraction: 12.9 seconds is sent as 12.
		_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("LevelTimes").SetEventAction("BestTime").SetEventLabel(_levelData.UniqueId).SetEventValue((long)bestTime));
		_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("LevelTimes").SetEventAction("CurrentTime").SetEventLabel(_levelData.UniqueId).SetEventValue((long)currentTime));
	}

	public void LogLevelReplay(LevelData levelData)
	{
		if (levelData != _levelData) {
			// After a return to the menu nothing is tracked, so there is nothing to send.
			if (_levelData != null) {
				SendCurrentLevelAnalytics(true);
			}
			ClearCurrentAnalytics();

			_levelData = levelData;
		}
		_parameters.Add("action", "replay");
		SendCurrentLevelAnalytics();

		_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("LevelAction").SetEventAction("Replay").SetEventLabel(_levelData.UniqueId));
		// Clearing leaves _levelData null, so the next call for this level takes the level-change
		// branch above.
		ClearCurrentAnalytics();
	}

	public void LogReturnToMenu()
	{
		if (_levelData == null) {
			return;
		}
		_parameters.Add("action", "menu");
		SendCurrentLevelAnalytics();

		_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("LevelAction").SetEventAction("GoToMenu").SetEventLabel(_levelData.UniqueId));
		ClearCurrentAnalytics();
	}

	private void ClearCurrentAnalytics()
	{
		_deathCount = 0;
		_completed = false;
		_levelData = null;

		_parameters = new Dictionary<string, object>();
	}

	private void SendCurrentLevelAnalytics(bool newLevelAction = false)
	{
		// Dictionary.Add throws on a key that is already present, so each of these keys, and
		// "action", can be set only once per send; the Clear at the end empties the dictionary for
		// the next one.
		_parameters.Add("levelName", _levelData.UniqueId);
		_parameters.Add("deathCount", _deathCount);
		_parameters.Add("completed", _completed ? "true" : "false");

		if (newLevelAction) {
			_parameters.Add("action", "newLevel");
			_googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("LevelAction").SetEventAction("NextLevel").SetEventLabel(_levelData.UniqueId));
		}

		Analytics.CustomEvent("LevelPlayed", _parameters);
		_parameters.Clear();
	}
}
