// Stand-in for Final IK's RagdollUtility (RootMotion.FinalIK): turning the ragdoll on hands the rider's
// rigidbodies to physics.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class RagdollUtility : MonoBehaviour
    {
        public void EnableRagdoll()
        {
            foreach (var body in GetComponentsInChildren<Rigidbody>()) {
                body.isKinematic = false;
            }
        }
    }
}
