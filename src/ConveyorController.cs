/*
 * Scrolls one material's texture offset every frame. While any collider stays in contact, it also
 * pushes the assigned motorcycle body with a constant acceleration and slides each touching
 * rigidbody along this object's right axis.
 */
using UnityEngine;
using UnityEngine.Serialization;
public class ConveyorController : MonoBehaviour
{
	[SerializeField] [FormerlySerializedAs("materialIndex")]
	private int _materialIndex;
	[FormerlySerializedAs("motorcyle")] [SerializeField]
	private Rigidbody _motorcycleRigidbody;
	[FormerlySerializedAs("force")] [SerializeField]
	private Vector3 _force;
	[FormerlySerializedAs("speed")] [SerializeField]
	private float _speed = 10;
	[FormerlySerializedAs("textureName")] [SerializeField]
	private string _textureName = "_MainTex";
	[SerializeField] [FormerlySerializedAs("uvAnimationRate")]
	private Vector2 _uvAnimationRate = new Vector2(1, 0);
	private Vector2 _uvOffset = Vector2.zero;

	private void Reset()
	{
		InitializeSerializedFields();
	}

	private void OnValidate()
	{
		InitializeSerializedFields();
	}

	private void LateUpdate()
	{
		// The offset builds up without wrapping; at rate (1, 0) it grows by 1 on the U axis each
		// second.
		_uvOffset += (_uvAnimationRate * Time.deltaTime);

		if (GetComponent<Renderer>().enabled) {
			GetComponent<Renderer>().materials[_materialIndex].SetTextureOffset(_textureName, _uvOffset);
		}
	}

	private void OnCollisionStay(Collision collisionInfo)
	{
		_motorcycleRigidbody.AddForce(_force, ForceMode.Acceleration);

		foreach (var contact in collisionInfo.contacts) {
			var otherRigidbody = contact.otherCollider.GetComponent<Rigidbody>();
			// Each physics step moves the body speed × fixedDeltaTime from its collider's current
			// position: speed 10 with a 0.02 s step gives 0.2 units.
			if (otherRigidbody != null)
				otherRigidbody.MovePosition(contact.otherCollider.transform.position + transform.right * Time.fixedDeltaTime * _speed);
		}
	}

	private void InitializeSerializedFields()
	{
		// These editor callbacks fill an empty motorcycle reference from the first BikeController
		// in the scene, using its Body.
		if (_motorcycleRigidbody == null) 
		{
			var controller = FindObjectOfType<BikeController>();
			if (controller != null)
				_motorcycleRigidbody = controller.Body;
		}
	}
}
