/*
 * Captures the local scale, position and rotation of this object and every descendant at Start,
 * plus the mass, kinematic flag and constraints of any Rigidbody on them, and restores them on
 * ResetGameobject. Both capture and restore walk the hierarchy breadth-first, and each transform
 * is paired with the snapshot at the same index. The hierarchy must therefore have the same shape
 * as when it was captured. For a root with children A and B, the order is root, A, B, then A's
 * children, then B's children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResetableGameobject : MonoBehaviour
{
	[Serializable]
	private class TransformRigidbodyConfigs
	{
		[SerializeField]
		private TransformLocalConfig _transformLocalConfig;
		[SerializeField]
		private RigidbodyConfig _rigidbodyConfig;

		public TransformRigidbodyConfigs(Transform transform, Rigidbody rigidbody)
		{
			// Both assignments use the implicit conversions below. A missing Rigidbody converts to
			// a null RigidbodyConfig, which Reset then skips.
			_transformLocalConfig = transform;
			_rigidbodyConfig = rigidbody;
		}

		public TransformLocalConfig TransformLocalConfig { get { return _transformLocalConfig; } }
		public RigidbodyConfig RigidbodyConfig { get { return _rigidbodyConfig; } }

		public void Reset(Transform transform, Rigidbody rigidbody)
		{
			TransformLocalConfig.ResetTransform(transform);
			if (rigidbody != null && RigidbodyConfig != null) {
				RigidbodyConfig.ResetRigidbody(rigidbody);
			}
		}
	}

	/// <summary>
	/// Because this is a struct, the transform part of a snapshot is never null; only the Rigidbody
	/// part can be.
	/// </summary>
	[Serializable]
	private struct TransformLocalConfig
	{
		[SerializeField]
		private Vector3 _localScale;
		[SerializeField]
		private Vector3 _localPosition;
		[SerializeField]
		private Quaternion _localRotation;

		public TransformLocalConfig(Transform transform) : this(transform.localScale, transform.localPosition, transform.localRotation)
		{
		}

		private TransformLocalConfig(Vector3 localScale, Vector3 localPosition, Quaternion localRotation)
		{
			this._localScale= localScale;
			this._localPosition = localPosition;
			this._localRotation = localRotation;
		}

		public Vector3 LocalScale { get { return _localScale; } }
		public Vector3 LocalPosition { get { return _localPosition; } }
		public Quaternion LocalRotation { get { return _localRotation; } }

		public void ResetTransform(Transform transform)
		{
			transform.localScale = LocalScale;
			transform.localPosition = LocalPosition;
			transform.localRotation = LocalRotation;
		}

		public static implicit operator TransformLocalConfig(Transform transform)
		{
			return new TransformLocalConfig(transform);
		}
	}

	[Serializable]
	private class RigidbodyConfig
	{
		[SerializeField]
		private bool _isKinematic;
		[SerializeField]
		private float _mass;
		[SerializeField]
		private RigidbodyConstraints _constraints;

		public RigidbodyConfig(Rigidbody rigidbody) : this(rigidbody.isKinematic, rigidbody.constraints, rigidbody.mass)
		{
		}

		private RigidbodyConfig(bool isKinematic, RigidbodyConstraints constraints, float mass)
		{
			_isKinematic = isKinematic;
			_constraints = constraints;
			_mass = mass;
		}

		public bool IsKinematic { get { return _isKinematic; } }
		public float Mass { get { return _mass; } }
		public RigidbodyConstraints Constraints { get { return _constraints; } }

		public void ResetRigidbody(Rigidbody rigidbody)
		{
			// Velocity and angular velocity are zeroed too, so a restored body starts at rest;
			// other Rigidbody settings are left as they are.
			rigidbody.velocity = rigidbody.angularVelocity = Vector3.zero;
			rigidbody.mass = Mass;
			rigidbody.isKinematic = IsKinematic;
			rigidbody.constraints = Constraints;
		}

		public static implicit operator RigidbodyConfig(Rigidbody rigidbody)
		{
			// Converting a null Rigidbody gives null instead of reading its properties.
			return rigidbody == null ? null : new RigidbodyConfig(rigidbody);
		}
	}

	[SerializeField] [HideInInspector]
	private Transform _transform;
	[HideInInspector] [SerializeField]
	private List<TransformRigidbodyConfigs> _tranformRigibodyConfigs = new List<TransformRigidbodyConfigs>();

	private void Start()
	{
		_transform = transform;
		SaveTransformBreadthFirst(_transform);
	}

	public void ResetGameobject()
	{
		RestoreTransformsBreadthFirst(_transform);
	}

	private void SaveTransformBreadthFirst(Transform root)
	{
		// Clearing first means a repeated save replaces the snapshot list instead of adding to it.
		if (_tranformRigibodyConfigs.Count > 0) {
			_tranformRigibodyConfigs.Clear();
		}
		var queue = new Queue<Transform>();
		queue.Enqueue(root);

		while (queue.Count > 0)
		{
			var next = queue.Dequeue();
			_tranformRigibodyConfigs.Add(new TransformRigidbodyConfigs(next, next.GetComponent<Rigidbody>()));

			for (int i = 0; i < next.childCount; ++i) {
				queue.Enqueue(next.GetChild(i));
			}
		}
	}

	private void RestoreTransformsBreadthFirst(Transform root)
	{
		var queue = new Queue<Transform>();
		queue.Enqueue(root);

		int index = 0;
		while (queue.Count > 0)
		{
			var next = queue.Dequeue();
			// index goes up once per dequeued transform, matching the order in which
			// SaveTransformBreadthFirst added entries.
			_tranformRigibodyConfigs[index].Reset(next, next.GetComponent<Rigidbody>());

			for (int i = 0; i < next.childCount; ++i) {
				queue.Enqueue(next.GetChild(i));
			}

			++index;
		}
	}
}
