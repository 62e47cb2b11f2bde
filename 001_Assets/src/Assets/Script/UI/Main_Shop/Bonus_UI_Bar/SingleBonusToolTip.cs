/*
 * A Unity component holding inspector-set text fields for a name, plus chip and VIP objects with
 * their bonus texts.
 */
using UnityEngine;
using TMPro;

public class SingleBonusToolTip : MonoBehaviour {
	[SerializeField] TextMeshPro CharmNameText;

	[SerializeField] GameObject Chip;
	[SerializeField] TextMeshPro ChipBonusText;

	[SerializeField] GameObject VIP;
	[SerializeField] TextMeshPro VIPBonusText;
	




}
