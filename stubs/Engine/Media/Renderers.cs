// Stands in for Unity's MeshRenderer, TrailRenderer and LineRenderer. Nothing is drawn: they keep the material,
// the trail's recorded positions and the line's points and colours.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MeshRenderer : Component
    {
        [NonSerialized] Material instance;

        // As in Unity, each renderer gets its own material instance.
        public Material material => instance ??= new Material();
    }

    // A MonoBehaviour here so that the frame loop calls LateUpdate, where the trail records the transform's
    // world position each frame while enabled and emitting.
    public class TrailRenderer : MonoBehaviour
    {
        public bool emitting = true;
        [NonSerialized] readonly List<Vector3> points = new List<Vector3>(); // not copied by Instantiate, as in Unity

        public int positionCount => points.Count;
        public Vector3 GetPosition(int index) => points[index];

        public int GetPositions(Vector3[] positions)
        {
            int count = Math.Min(positions.Length, points.Count);
            points.CopyTo(0, positions, 0, count);
            return count;
        }

        void LateUpdate()
        {
            if (emitting) points.Add(transform.position);
        }
    }

    public class LineRenderer : Component
    {
        Vector3[] points = new Vector3[0];
        public Color startColor = Color.white, endColor = Color.white;

        public int positionCount
        {
            get => points.Length;
            set => Array.Resize(ref points, value);
        }

        public void SetPositions(Vector3[] positions) => Array.Copy(positions, points, Math.Min(positions.Length, points.Length));
    }
}
