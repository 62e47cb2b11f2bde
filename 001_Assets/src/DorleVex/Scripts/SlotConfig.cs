/*
 * Exposes a public Slot field as a component on a GameObject.
 */
using UnityEngine;
using TorvoNo;

namespace CallaZa
{
	public class SlotConfig : MonoBehaviour
	{
		public Slot Config;
	}
}
