/*
 * Spawns a rider from a prefab under this object, then each frame turns where the active hip
 * marker sits between the backward and forward markers into a 0–1 value for the rider's position
 * animations. A body trigger on the rider passes contacts to the bike controller, and when that is
 * judged a crash the rider goes ragdoll, the animations pause and collisions between layer 9 and
 * layers 8 and 0 are turned back on; a respawn turns them off again.
 */
using UnityEngine;
using RootMotion.FinalIK;

public class BikeCharacterController : MonoBehaviour
{
	[SerializeField]
	private GameObject _characterPrefab;
	[SerializeField]
	private Transform _activeHipPositionWeight;
	[SerializeField]
	private Transform _forwardHipPositionWeight;
	[SerializeField]
	private Transform _backwardHipPositionWeight;
	[SerializeField]
	private BikeController _bikeController;

	private bool _pauseAnimations;
	private GameObject _characterContainer;
	private RagdollUtility _ragdollUtility;

	private BikerPositionAnimations _bikerPositionAnimations;

	private void Start()
	{
		RespawnCharacter();
	}

	private void Update()
	{
		if (_pauseAnimations || _bikerPositionAnimations == null) {
			return;
		}

		var diffBackward = Vector3.Distance(_activeHipPositionWeight.position, _backwardHipPositionWeight.position);
		var diffForward = Vector3.Distance(_activeHipPositionWeight.position, _forwardHipPositionWeight.position);
		// This is the distance to the backward marker over the sum of both distances. At 1 from
		// backward and 3 from forward it gives 1 / 4 = 0.25; on the backward marker it gives 0,
		// and on the forward marker 1.
		var position = Mathf.Clamp01(diffBackward / (diffForward + diffBackward));

		_bikerPositionAnimations.UpdatePositionsWithPercentage(position);
	}

	public void ActivateRagdoll()
	{
		if (_ragdollUtility == null) {
			return;
		}
		_ragdollUtility.EnableRagdoll();
		_pauseAnimations = true;
		Physics.IgnoreLayerCollision(9, 8, false);
		Physics.IgnoreLayerCollision(9, 0, false);
	}

	public void DestroyCharacter()
	{
		if (_characterContainer != null) {
			DestroyImmediate(_characterContainer);
		}
	}

	public void RespawnCharacter()
	{
		// DestroyImmediate is used rather than Destroy so the old rider is already gone when the
		// GetComponentInChildren lookups below run, and they find only the new rider's components.
		if (_characterContainer != null) {
			DestroyImmediate(_characterContainer);
		}
		_pauseAnimations = false;
		Physics.IgnoreLayerCollision(9, 8, true);
		Physics.IgnoreLayerCollision(9, 0, true);
		_characterContainer = Instantiate(_characterPrefab, transform);
		if (_characterContainer == null) {
			return;
		}
		_characterContainer.transform.localPosition = Vector3.zero;
		_characterContainer.transform.localRotation = Quaternion.identity;
		_characterContainer.transform.localScale = Vector3.one;

		_ragdollUtility = GetComponentInChildren<RagdollUtility>();
		_bikerPositionAnimations = GetComponentInChildren<BikerPositionAnimations>();
		var bodyTrigger = GetComponentInChildren<BodyTrigger>();
		if (bodyTrigger != null) {
			bodyTrigger.OnTriggerEnterEvent.AddListener(HandleOnTriggerEnter);
		}
	}

	public void HandleOnTriggerEnter(Component sender, Collider otherCollider)
	{
		bool result = false;
		// The bike controller decides through the ref flag whether this contact counts as a crash.
		_bikeController.HandleCollision(otherCollider, ref result);
		if (result) {
			ActivateRagdoll();
		}
	}
}
