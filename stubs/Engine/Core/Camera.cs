// Stands in for part of the Unity engine: Camera as a plain pinhole camera (no rendering).
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        const float NearClipPlane = 0.3f;

        public float fieldOfView { get; set; } = 60f;

        // The first active, enabled camera whose object is tagged MainCamera.
        public static Camera main => EngineHost.objects
            .Where(go => go.CompareTag("MainCamera") && go.activeInHierarchy)
            .Select(go => go.GetComponent<Camera>())
            .FirstOrDefault(camera => camera != null && camera.enabled);

        float TanHalfFov => MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        float Aspect => (float)Screen.width / Screen.height;

        // Through the pixel, from the near plane.
        public Ray ScreenPointToRay(Vector3 position)
        {
            var local = new Vector3((2 * position.x / Screen.width - 1) * TanHalfFov * Aspect, (2 * position.y / Screen.height - 1) * TanHalfFov, 1);
            Vector3 direction = transform.rotation * local;
            return new Ray(transform.position + direction * NearClipPlane, direction);
        }

        // Pixel x, y and the depth along the camera's forward axis.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((local.x / (local.z * TanHalfFov * Aspect) + 1) / 2 * Screen.width,
                (local.y / (local.z * TanHalfFov) + 1) / 2 * Screen.height, local.z);
        }

        // Viewport x, y in 0..1 at distance z in front of the camera.
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var local = new Vector3((2 * position.x - 1) * TanHalfFov * Aspect * position.z, (2 * position.y - 1) * TanHalfFov * position.z, position.z);
            return transform.position + transform.rotation * local;
        }
    }
}
