/// <summary>
/// BestTime is the best run's time at the checkpoint, or the current time when none is stored.
/// </summary>
public class CheckpointReachedEventArgs
{
	public CheckpointReachedEventArgs(Checkpoint checkpoint, float currentTime, float bestTime, bool isFirstTime)
	{
		Checkpoint = checkpoint;
		CurrentTime = currentTime;
		BestTime = bestTime;
		IsFirstTime = isFirstTime;
	}

	public Checkpoint Checkpoint { get; }
	public float CurrentTime { get; }
	public float BestTime { get; }
	public bool IsFirstTime { get; }
}
