/*
 * Serializable data for one wheel wedge; its field names equal the ConfigKeys wedge key strings.
 */
namespace WheelModule
{
    [System.Serializable]
    public class WedgeModel
    {
        public long chipAward;
        public string chipAwardText;
        public string backgroundSpriteName;
        public long segmentCount;
        public long weight;
        public int index;
    }
}
