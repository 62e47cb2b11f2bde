/*
 * One wedge of the wheel: it holds its peg count, degrees per segment and last placement angle,
 * shows a background sprite picked by name and an award text, and is placed by turning its
 * transform around a point.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace WheelModule
{
    public class WheelModuleWedgeMediator : MonoBehaviour
    {
        [SerializeField] private Image BackgroundImage;
        [SerializeField] private Sprite[] BackgroundSprites;
        [SerializeField] private TextMeshProUGUI ChipAwardText;

        /// <summary>
        /// Stays -1 until the spin animator copies in the wedge's model index.
        /// </summary>
        public int index = -1;

        private int m_iNumPegs;
        private float m_fDegreesPerSegment;
        private float m_fRotationAroundWheel;

        public int NumPegs
        {
            get { return m_iNumPegs; }
        }

        public float DegreesPerSegment
        {
            get { return m_fDegreesPerSegment; }
        }

        public float RotationAroundWheel
        {
            get { return m_fRotationAroundWheel; }
        }

        public void SetPegs(int numPegs, float degreesPerSegment)
        {
            m_iNumPegs = numPegs;
            m_fDegreesPerSegment = degreesPerSegment;
        }

        public void ChangeSprites(string backgroundSpriteName, string chipAwardText)
        {
            if (BackgroundImage != null && BackgroundSprites != null)
            {
                // The first matching name wins; with no match the sprite is unchanged.
                foreach (Sprite sprite in BackgroundSprites)
                {
                    if (sprite != null && sprite.name == backgroundSpriteName)
                    {
                        BackgroundImage.sprite = sprite;
                        break;
                    }
                }
            }

            // Null text leaves the label as it was.
            if (ChipAwardText != null && chipAwardText != null)
            {
                ChipAwardText.SetText(chipAwardText);
            }
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            // The angle replaces the stored one, while the transform turns on top of its current
            // pose.
            m_fRotationAroundWheel = angle;
            transform.RotateAround(point, axis, m_fRotationAroundWheel);
        }
    }
}
