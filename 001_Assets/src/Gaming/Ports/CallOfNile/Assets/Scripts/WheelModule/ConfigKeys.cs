/*
 * Key names and accepted values read from wheel configuration data: field names for wedges and
 * animation steps, plus the allowed animation, interpolation and target type values.
 * WheelAnimFactory switches on the ANIM_TYPE values and WheelAnimEaseOutToTarget switches on the
 * interpolation values, so changing a string here also means changing the data that uses it. Those
 * switches compare strings exactly, including case.
 */
using UnityEngine;

namespace WheelModule
{
    public class ConfigKeys
    {
        /// <summary>
        /// These wedge key strings equal the field names of WedgeModel.
        /// </summary>
        public const string BACKGROUND_SPRITE = "backgroundSpriteName";
        public const string CHIP_AWARD_TEXT = "chipAwardText";
        public const string CHIP_AWARD_AMOUNT = "chipAward";
        public const string SEGMENT_COUNT = "segmentCount";
        public const string WEDGE_WEIGHT = "weight";

        //wheel specific settings
        public const string SPEED_DEPRECATED = "speed";
        public const string SPEED_FINAL = "speedFinal";
        public const string SPEED_INITIAL = "speedInitial";
        public const string DURATION = "duration";
        public const string CLOCKWISE = "clockwise";

        //Behavior Specific Settings
        public const string PLAY_WHEEL_STOP_AUDIO = "playWheelStopAudio";
        public const string MIN_ROTATION = "minRotation";

        //Animation Configuration
        public const string INTERPOLATION_TYPE = "interpolationType";

        //animation types
        public const string ANIM_TYPE_INTERP_FOR_DURATION = "interpolateRotateForDuration";
        public const string ANIM_TYPE_INTERP_TO_TARGET = "interpolateRotateToTarget";
        public const string ANIM_TYPE_ROTATE_FOR_DURATION = "rotateForDuration";
        public const string ANIM_TYPE_ROTATE_TO_TARGET = "rotateToTarget";
        /// <summary>
        /// Unlike the other animation type values, this one starts with a capital letter, and data
        /// must match that case exactly.
        /// </summary>
        public const string ANIM_TYPE_EASE_OUT_TO_TARGET = "EaseOutToTarget";

        //interpolation types
        public const string INTERP_TYPE_LINEAR_IN = "linearEaseIn";
        /// <summary>
        /// Only the _OUT variants are recognised by WheelAnimEaseOutToTarget; any other value there
        /// falls back to the linear curve.
        /// </summary>
        public const string INTERP_TYPE_LINEAR_OUT = "linearEaseOut";
        public const string INTERP_TYPE_QUAD_IN = "quadraticEaseIn";
        public const string INTERP_TYPE_QUAD_OUT = "quadraticEaseOut";
        public const string INTERP_TYPE_CUBIC_IN = "cubicEaseIn";
        public const string INTERP_TYPE_CUBIC_OUT = "cubicEaseOut";

        //shared Rotate to target types
        public const string TARGET_TYPE = "targetType";
        public const string TARGET_VALUE = "targetValue";
        public const string ROTATION_OFFSET = "rotationOffset";

        public const string TARGET_TYPE_END = "end";
        public const string TARGET_TYPE_DEGREES = "degrees";
        public const string TARGET_TYPE_CURRENT = "current";
        public const string TARGET_TYPE_BEGIN = "being";
    }
}
