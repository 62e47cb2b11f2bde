/*
 * Builds the wheel animation object for one serialized step by matching its type string against
 * the ConfigKeys animation values; only the to-target kinds receive the spin result.
 */
namespace WheelModule
{
    public class WheelAnimFactory
    {
        public static WheelAnimation CreateAnim(SerializedAnimationStep anim, SpinResultData result)
        {
            switch (anim.type)
            {
                case ConfigKeys.ANIM_TYPE_INTERP_FOR_DURATION:
                    return new WheelAnimInterpolateRotateForDuration(anim);
                case ConfigKeys.ANIM_TYPE_ROTATE_FOR_DURATION:
                    return new WheelAnimRotateForDuration(anim);
                case ConfigKeys.ANIM_TYPE_ROTATE_TO_TARGET:
                    return new WheelAnimRotateToTarget(anim, result);
                case ConfigKeys.ANIM_TYPE_INTERP_TO_TARGET:
                    return new WheelAnimInterpolateRotateToTarget(anim, result);
                case ConfigKeys.ANIM_TYPE_EASE_OUT_TO_TARGET:
                    return new WheelAnimEaseOutToTarget(anim, result);
            }

            // Any unmatched type, including a case mismatch, yields null, so callers must check
            // the result before using it.
            return null;
        }
    }
}
