using System;
using UnityEngine;

/// <summary>
/// Reached when the bike enters its trigger, once per run.
/// </summary>
public class Checkpoint : MonoBehaviour
{
	public event Action<Checkpoint> OnReached;

	public bool Reached { get; set; }

	private void OnTriggerEnter(Collider otherCollider)
	{
		if (Reached || otherCollider.GetComponentInParent<BikeController>() == null) {
			return;
		}

		Reached = true;
		OnReached?.Invoke(this);
	}
}
