/*
 * Resizes a box-shaped particle emitter to a TextMeshPro's preferred width and height, keeping its
 * depth; Awake throws for any other shape.
 */
using UnityEngine;

namespace CallaZa {
    public class SyncParticleBoxToTextMeshPro : MonoBehaviour {

        [SerializeField]
        private TMPro.TextMeshPro Text;

        [SerializeField]
        private ParticleSystem Particles;

        void Awake() {
            if (Particles.shape.shapeType != ParticleSystemShapeType.Box) {
                throw new System.InvalidProgramException("only particles with a box shape can be sync'd with this behavior");
            }
        }

        public void SyncParticleBoxToText() {
            // The shape module's setters write straight to the particle system, so no reassignment
            // is needed.
            var box = Particles.shape;
            var currentScale = box.box;
            box.box = new Vector3(Text.preferredWidth, Text.preferredHeight, currentScale.z);
        }
    }
}
