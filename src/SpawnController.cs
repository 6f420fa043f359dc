using UnityEngine;

/// <summary>
/// Counts the checkpoints reached in the run and puts the bike and rider back after a crash or restart.
/// </summary>
public class SpawnController : MonoBehaviour
{
	[SerializeField]
	private BikeController _bikeController;
	[SerializeField]
	private BikeCharacterController _bikeCharacterController;
	[SerializeField]
	private CheckpointManager _checkpointManager;

	private Vector3 _startPosition;
	private Transform _lastCheckpoint;

	public int NumberOfCheckpointsActivated { get; private set; }

	private void Start()
	{
		_startPosition = _bikeController.Body.position;
	}

	public void OnCheckpointReached(Component sender, CheckpointReachedEventArgs args)
	{
		NumberOfCheckpointsActivated++;
		_lastCheckpoint = args.Checkpoint.transform;
	}

	/// <summary>
	/// Back at the last checkpoint, or at the start when none was reached or the level restarts; a
	/// restart also starts a new run and puts the resettable objects back.
	/// </summary>
	public void RespawnPlayer(bool restartLevel)
	{
		if (restartLevel) {
			NumberOfCheckpointsActivated = 0;
			_lastCheckpoint = null;
			_checkpointManager.ResetCheckpoints();
			ResetableGameobjectRegister.ResetRegisteredGameobjects();
		}

		var body = _bikeController.Body;
		body.velocity = body.angularVelocity = Vector3.zero;
		body.position = _lastCheckpoint != null ? _lastCheckpoint.position : _startPosition;
		_bikeController.ClearCrash();
		_bikeCharacterController.RespawnCharacter();
	}
}
