/*
 * Moves a target between a backward and a forward marker in proportion to a given percentage.
 */
using UnityEngine;

public class BikerPositionAnimations : MonoBehaviour {
    [SerializeField] private Transform _target;
    [SerializeField] private Transform _forwardAnimationTarget;
    [SerializeField] private Transform _backwardAnimationTarget;

    public void UpdatePositionsWithPercentage(float percentage) {
        // Lerp clamps the percentage to 0–1, so 0.5 gives the midpoint and 1.5 gives the forward
        // marker.
        _target.position = Vector3.Lerp(_backwardAnimationTarget.position, _forwardAnimationTarget.position, percentage);
    }
}
