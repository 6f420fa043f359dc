using System.Globalization;
using UnityEngine;

/// <summary>
/// Counts the run's seconds in game time once started, and shows them on an optional field.
/// </summary>
public class Timer : MonoBehaviour
{
	[SerializeField]
	private TextField _textField;

	private bool _started;
	private bool _paused;

	public float ElapsedTime { get; private set; }

	private void Update()
	{
		if (!_started || _paused) {
			return;
		}

		ElapsedTime += Time.deltaTime;
		ShowTime();
	}

	public void StartTimer()
	{
		_started = true;
		_paused = false;
	}

	public void Pause()
	{
		_paused = true;
	}

	public void Resume()
	{
		_paused = false;
	}

	/// <summary>
	/// Back to zero; when waitForStart is true, it counts again only after StartTimer.
	/// </summary>
	public void Restart(bool waitForStart)
	{
		ElapsedTime = 0;
		_started = !waitForStart;
		_paused = false;
		ShowTime();
	}

	private void ShowTime()
	{
		if (_textField != null) {
			_textField.text = ElapsedTime.ToString("0.00", CultureInfo.InvariantCulture);
		}
	}
}
