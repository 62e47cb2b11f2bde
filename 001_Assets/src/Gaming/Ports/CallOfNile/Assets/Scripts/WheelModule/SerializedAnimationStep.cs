/*
 * One wheel animation step as stored in serialized data: duration in milliseconds, speed in
 * degrees per second, direction, stop-sound flag and the target the wheel should stop on.
 */
using System;

namespace WheelModule
{
    [Serializable]
    public class SerializedAnimationStep
    {
        public string type = "";
        public long duration = 1000;
        public float speed = 720f;
        public float speedInitial;
        public float speedFinal;
        public bool clockwise = true;
        public bool playWheelStopAudio;
        public string interpolationType = "";
        public string targetType = "";
        public float targetValue;
        public float rotationOffset;
    }
}
