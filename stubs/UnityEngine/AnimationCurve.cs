// Stand-in for the Unity engine: AnimationCurve and Keyframe, holding the keys a tween is given.
namespace UnityEngine
{
    public struct Keyframe
    {
        private readonly float mTime;
        private readonly float mValue;
        private readonly float mInTangent;
        private readonly float mOutTangent;

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            mTime = time;
            mValue = value;
            mInTangent = inTangent;
            mOutTangent = outTangent;
        }
    }

    public class AnimationCurve
    {
        private readonly Keyframe[] mKeys;

        public AnimationCurve(params Keyframe[] keys)
        {
            mKeys = keys;
        }
    }
}
