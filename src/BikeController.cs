using Rewired;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The bike's body and its two moments: the first throttle of a run, and the crash.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class BikeController : MonoBehaviour
{
	[SerializeField]
	private UnityEvent _onFirstInput;
	[SerializeField]
	private UnityEvent _onBikeCrashed;

	private Player _playerInput;
	private bool _firstInputReceived;
	private bool _crashed;

	public Rigidbody Body
	{
		get { return GetComponent<Rigidbody>(); }
	}

	public UnityEvent OnFirstInput
	{
		get { return _onFirstInput; }
	}

	public UnityEvent OnBikeCrashed
	{
		get { return _onBikeCrashed; }
	}

	private void Start()
	{
		_playerInput = GameInputManager.Instance.MainPlayer;
	}

	/// <summary>
	/// The first throttle (action axis 0) since the last reset raises OnFirstInput.
	/// </summary>
	private void Update()
	{
		if (_firstInputReceived || _playerInput.GetAxis(0) == 0) {
			return;
		}

		_firstInputReceived = true;
		_onFirstInput.Invoke();
	}

	public void ResetFirstInput()
	{
		_firstInputReceived = false;
	}

	/// <summary>
	/// Called by the spawn controller once the bike is back in place.
	/// </summary>
	public void ClearCrash()
	{
		_crashed = false;
	}

	/// <summary>
	/// A contact is a crash unless the bike already crashed since its respawn, or the collider is a
	/// trigger or part of the bike.
	/// </summary>
	public void HandleCollision(Collider otherCollider, ref bool result)
	{
		if (_crashed || otherCollider.isTrigger || otherCollider.transform.IsChildOf(transform)) {
			return;
		}

		_crashed = true;
		result = true;
		_onBikeCrashed.Invoke();
	}
}
