using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class FollowTarget : MonoBehaviour
    {
        public Transform target; // The target object to follow
        public Vector3 offset = new Vector3(0f, 7.5f, 0f); // The offset distance between the cameraand the target


        private void LateUpdate()
        {
            // Runs in LateUpdate so the target has already moved this frame. The target must be
            // assigned.
            transform.position = target.position + offset;

        }
    }
}
