/*
 * Wedge view for the blackjack wheel that adds a chip-award text and a highlight to the base
 * wedge's sprites.
 */
using UnityEngine;

public class BlackjackSpinWheelWedgeMediator : SpinWheelWedgeMediator {
	[SerializeField]
	private TMPro.TextMeshPro m_chipAwardText;
	[SerializeField]
	private GameObject m_primaryWedgeHighlight;

	/// <summary>
	/// This hides the base method with new, so a call made through a SpinWheelWedgeMediator
	/// reference runs the base version and leaves the chip text unchanged.
	/// </summary>
	public new void ChangeSprites(string backgroundSpriteName, string chipAwardText, Vector3 rotPoint){
		if (m_chipAwardText != null && chipAwardText != null){
			m_chipAwardText.text = chipAwardText;
		}
		base.ChangeSprites(backgroundSpriteName, null, rotPoint);
	}

	public void SetPrimaryWedge(bool primary){ // the wedge under the flipper, highlighted
		if (m_primaryWedgeHighlight != null){
			m_primaryWedgeHighlight.SetActive(primary);
		}
	}
}
