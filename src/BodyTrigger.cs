using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Raises OnTriggerEnterEvent with itself and the collider that entered its trigger.
/// </summary>
public class BodyTrigger : MonoBehaviour
{
	[SerializeField]
	private UnityEvent<Component, Collider> _onTriggerEnterEvent;

	public UnityEvent<Component, Collider> OnTriggerEnterEvent
	{
		get { return _onTriggerEnterEvent; }
	}

	private void OnTriggerEnter(Collider otherCollider)
	{
		_onTriggerEnterEvent.Invoke(this, otherCollider);
	}
}
