/*
 * Empty component with no fields or methods; only its presence on a GameObject matters.
 */
using UnityEngine;

namespace CallaZa
{
    public class RunningLightAnchor : MonoBehaviour
    {
    }
}
