// Stands in for Unity's Animator. Nothing is animated here, so playing a state changes nothing.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public void Play(string stateName) { }
    }
}
