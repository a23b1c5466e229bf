// TEMP Stand-in for UnityEngine.AnimationCurve, only until the Unity stand-in has the real one (drop this file at merge): a curve that gives back its time.
namespace UnityEngine
{
    public class AnimationCurve
    {
        public float Evaluate(float time) { return time; }
    }
}
