// Stands in for Unity's Animator. Nothing is animated: playing a state to which the scene gives an end position
// (endPositions, the host's stand-in for the state's last keyframe) moves the object there; other states change nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public Dictionary<string, Vector3> endPositions = new Dictionary<string, Vector3>();

        public void Play(string stateName)
        {
            if (endPositions.TryGetValue(stateName, out Vector3 end)) transform.position = end;
        }
    }
}
