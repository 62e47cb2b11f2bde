using UnityEngine;

namespace CallaZa {
    ///<summary>
    /// A AnimationControlBehavior is a component that is included in a supported animated object
    /// that can perform a "stop current reel spin animation" action if required by a win of a 
    /// game feature.
    ///</summary>
    public abstract class AnimationControlBehavior : MonoBehaviour {
        // Indicates whether the parent animation of the object implementing this interface has
        // yet to complete, or is still playing.
        public abstract bool IsPlaying { get; }

        ///<summary>Ends the parent animation of the object implementing this interface.</summary>
        public abstract void End();
    }
}
