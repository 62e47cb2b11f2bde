/*
 * A single picker option: on enable it assigns its unpicked and picked sprites to their renderers,
 * and SetOptionAmount shows its value.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CallaZa {
	public class PickerOption : MonoBehaviour {
		
		[SerializeField] Sprite UnpickedSprite;
		[SerializeField] Sprite PickedSprite;
		[SerializeField] SpriteRenderer UnpickedRenderer;
		[SerializeField] SpriteRenderer PickedRenderer;
		[SerializeField] TextMeshPro TextAmount;
		
		void OnEnable() {
			this.UnpickedRenderer.sprite = UnpickedSprite;
			this.PickedRenderer.sprite = PickedSprite;
		}
		
		public void SetOptionAmount(int amount) {
			// N0 adds group separators and no decimals; e.g. 12500 shows as 12,500 under an
			// English culture.
			this.TextAmount.text = amount.ToString("N0");
		}
	}
}
