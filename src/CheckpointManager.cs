/*
 * Times each run at its child checkpoints and keeps the best run's times. InitializeCheckpoints
 * must come first: it collects child checkpoints in hierarchy order, subscribes to each, loads the
 * level's stored times and resets. Each reach records the elapsed time at that checkpoint's index
 * and compares it with the stored best at the same index. A checkpoint before the last raises the
 * checkpoint event; the last saves the run when it beats the best finish and raises the
 * last-checkpoint event.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The checkpoints below it, in order, the last being the finish. It times the run at each one and
/// keeps the best run's times.
/// </summary>
public class CheckpointManager : MonoBehaviour
{
	[SerializeField]
	private UnityEvent<Component, CheckpointReachedEventArgs> _onCheckpointReached;
	[SerializeField]
	private UnityEvent<Component, CheckpointReachedEventArgs> _onLastCheckpointReached;

	private Checkpoint[] _checkpoints = new Checkpoint[0];
	private float[] _runTimes = new float[0];
	private Timer _timer;
	private CheckpointTimes _bestTimes;

	public UnityEvent<Component, CheckpointReachedEventArgs> OnCheckpointReached
	{
		get { return _onCheckpointReached; }
	}

	public UnityEvent<Component, CheckpointReachedEventArgs> OnLastCheckpointReached
	{
		get { return _onLastCheckpointReached; }
	}

	public void InitializeCheckpoints(Timer timer, LevelData levelData)
	{
		_timer = timer;
		_bestTimes = new CheckpointTimes(levelData.UniqueId);
		_checkpoints = GetComponentsInChildren<Checkpoint>();
		foreach (var checkpoint in _checkpoints) {
			checkpoint.OnReached += CheckpointReached;
		}
		ResetCheckpoints();
	}

	/// <summary>
	/// Starts a new run: every checkpoint can be reached again.
	/// </summary>
	public void ResetCheckpoints()
	{
		_runTimes = new float[_checkpoints.Length];
		foreach (var checkpoint in _checkpoints) {
			checkpoint.Reached = false;
		}
	}

	private void CheckpointReached(Checkpoint checkpoint)
	{
		var index = Array.IndexOf(_checkpoints, checkpoint);
		// Without a timer every reach records 0.
		var currentTime = _timer != null ? _timer.ElapsedTime : 0;
		_runTimes[index] = currentTime;

		// An index beyond the stored times means no best exists there yet, so BestTime equals the
		// current time.
		var isFirstTime = index >= _bestTimes.Times.Length;
		var args = new CheckpointReachedEventArgs(checkpoint, currentTime, isFirstTime ? currentTime : _bestTimes.Times[index], isFirstTime);
		if (index < _checkpoints.Length - 1) {
			_onCheckpointReached.Invoke(this, args);
			return;
		}

		var bestTime = _bestTimes.GetBestTimeInSeconds();
		// A negative best means the level was never finished, so the first finish is always saved;
		// a tie keeps the old times.
		if (bestTime < 0 || currentTime < bestTime) {
			_bestTimes.Save(_runTimes);
		}
		_onLastCheckpointReached.Invoke(this, args);
	}
}
