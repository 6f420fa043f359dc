/*
 * Runs one level on top of the screen-switching base class. Start logs the level start, looks up
 * the reward for the level id, and wires the bike's first-input and crash events and the last
 * checkpoint to the timer, screens and analytics. The first input starts the timer and shows the
 * stat screen; a crash pauses the timer and shows the Crashed screen; the last checkpoint
 * completes the level and shows GameOver. Update maps two input buttons to pause/back handling and
 * to the two restart paths, which respawn through the spawn controller and set Time.timeScale back
 * to 1.
 */
using Rewired;
using UnityEngine;
using UnityEngine.Events;
using VelraVel.Common.Runtime.Utils;
using VelraVel.Common.Runtime.Gui;

public class LevelController : ScreenController
{
	[SerializeField]
	private BikeController _bikeController;
	[SerializeField]
	private SpawnController _spawnController;
	[SerializeField]
	private CheckpointManager _checkpointManager;
	[SerializeField]
	private BaseScreen _statScreen;
	[SerializeField]
	private SkipLevelScreen _skipLevelScreen;
	[SerializeField]
	private Timer _timer;
	[SerializeField]
	private GameOverSequence _gameOverSequence;

	private LevelData _levelData;
	private LevelReward _levelReward;

	private LevelManager _levelManager;
	private LevelAnalytics _levelAnalytics;

	public bool FirstPlay { get; private set; }
	public float BestTime { get; private set; }
	public float CurrentTime { get; private set; }
	public LevelReward LevelReward { get { return _levelReward; } }
	public BikeController BikeController { get { return _bikeController; } }

	protected override void Start()
	{
		_levelManager = LevelManager.Instance;
		_levelAnalytics = LevelAnalytics.Instance;

		_levelData = _levelManager.CurrentLevelData;
		_levelAnalytics.LogLevelStarted(_levelData);

		FirstPlay = !_levelData.Completed;

		var levelAchievements = LevelRewardsSettings.Instance.LevelAchievements;
		if (levelAchievements.ContainsKey(_levelData.UniqueId)) {
			_levelReward = levelAchievements[_levelData.UniqueId];
		}

		// Without a bike controller Start stops here, so no listeners are added, no checkpoints
		// are set up and base.Start is not called.
		if (_bikeController == null) {
			return;
		}
		_bikeController.OnFirstInput.AddListener(StartLevel);
		_bikeController.OnBikeCrashed.AddListener(OnBikeCrashed);

		if (_checkpointManager != null) {
			_checkpointManager.InitializeCheckpoints(_timer, _levelManager.CurrentLevelData);
			_checkpointManager.OnLastCheckpointReached.AddListener(OnLastCheckpointReached);
		}

		Time.timeScale = 1;
		base.Start();
	}

	protected override void Update()
	{
		if (_playerInput.GetButtonDown(8)) {
			HandleEscape();
		}

		if (_currentScreenIndex != ScreenIndex.InGame) {
			return;
		}

		// This only runs in game. The first press restarts from the last checkpoint, and a quick
		// second press takes the double-press branch and restarts the whole level.
		if (_playerInput.GetButtonDown(5)) {
			if (_playerInput.GetButtonDoublePressDown(5)) {
				RestartLevel();
			} else {
				RestartLastCheckpoint();
			}
		}
	}

	private void Reset()
	{
		InitializeSerializedFields();
	}

	private void OnValidate()
	{
		InitializeSerializedFields();
	}

	private void InitializeSerializedFields()
	{
		if (_bikeController == null) {
			_bikeController = FindObjectOfType<BikeController>();
		}

		if (_spawnController == null) {
			_spawnController = FindObjectOfType<SpawnController>();
		}

		if (_checkpointManager == null) {
			_checkpointManager = FindObjectOfType<CheckpointManager>();
		}

		if (_timer == null) {
			_timer = FindObjectOfType<Timer>();
		}

		if (_gameOverSequence == null) {
			_gameOverSequence = FindObjectOfType<GameOverSequence>();
		}
	}

	private void StartLevel()
	{
		if (_timer != null) {
			_timer.StartTimer();
		}

		if (_statScreen != null) {
			_statScreen.Show();
		}
	}

	private void OnBikeCrashed()
	{
		// Crashes after the level is finished are ignored, so they add no death to analytics or to
		// the level's death counter.
		if (_currentScreenIndex == ScreenIndex.GameOver) {
			return;
		}

		if (_timer != null) {
			_timer.Pause();
		}

		_levelAnalytics.LogDeathForLevelData(_levelData, _bikeController.Body.position);
		new LevelDeathCount(_levelData.UniqueId).Data++;
		ShowScreen(ScreenIndex.Crashed);
	}

	private void OnLastCheckpointReached(Component sender, CheckpointReachedEventArgs args)
	{
		if (_timer != null) {
			_timer.Pause();
		}

		_levelManager.CompleteLevel();
		CurrentTime = args.CurrentTime;
		// The lower time is kept: a stored best of 42.0 and a run of 39.5 give 39.5.
		BestTime = Mathf.Min(args.BestTime, CurrentTime);

		ShowScreen(ScreenIndex.GameOver);

		if (_statScreen != null) {
			_statScreen.Hide();
		}

		if (_gameOverSequence != null) {
			_gameOverSequence.TriggerSequence(this);
		} else {
			// With no game-over sequence, the game is frozen by setting the time scale to 0.
			Time.timeScale = 0;
		}

		_levelAnalytics.LogLevelCompleted(_levelData, CurrentTime, BestTime);
	}

	private void HandleEscape()
	{
		switch (_currentScreenIndex) {
			case ScreenIndex.InGame:
				_timer.Pause();
				Time.timeScale = 0;
				ShowScreen(ScreenIndex.PauseMenu);
				break;
			case ScreenIndex.PauseMenu:
				_timer.Resume();
				Time.timeScale = 1;
				ShowPreviousScreen();
				break;
			case ScreenIndex.GameOver:
				_levelManager.LoadMainMenu();
				break;
			case ScreenIndex.Crashed:
				RestartLastCheckpoint();
				break;
			default:
				ShowPreviousScreen();
				break;
		}
	}

	public void RestartLevel()
	{
		if (_spawnController == null) {
			return;
		}

		if (_timer != null) {
			_timer.Restart(true);
		}

		if (_currentScreenIndex != ScreenIndex.InGame) {
			ShowPreviousScreen();
		}

		Time.timeScale = 1;
		_spawnController.RespawnPlayer(restartLevel: true);
		if (_bikeController != null) {
			// Re-arms the first-input event so that on the next input the timer starts again
			// through StartLevel.
			_bikeController.ResetFirstInput();
		}
	}

	public void RestartLastCheckpoint()
	{
		if (_spawnController == null) {
			return;
		}

		// With no checkpoint activated, a checkpoint restart falls back to a full level restart.
		if (_spawnController.NumberOfCheckpointsActivated == 0) {
			RestartLevel();
			return;
		}

		if (_timer != null) {
			// Resume is used rather than Restart, so the run time keeps counting from before the
			// crash.
			_timer.Resume();
		}

		if (_currentScreenIndex != ScreenIndex.InGame) {
			ShowPreviousScreen();
		}

		Time.timeScale = 1;
		_spawnController.RespawnPlayer(restartLevel: false);
	}

	public void SkipLevel()
	{
		if (_skipLevelScreen != null) {
			var level = _skipLevelScreen.NextLevel;
			// A known, unlocked next level is loaded at once; otherwise the skip screen is shown.
			if (level != null && !level.Locked) {
				_levelManager.LoadLevel(level.UniqueId);
				return;
			}
		}
		ShowScreen(ScreenIndex.SkipLevel);
	}
}
