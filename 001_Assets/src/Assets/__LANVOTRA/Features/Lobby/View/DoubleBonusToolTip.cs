/*
 * Keeps inspector-set TextMeshPro references for charm name, chip bonus and VIP bonus texts.
 */
using UnityEngine;

public class DoubleBonusToolTip : MonoBehaviour 
{
	[SerializeField] private TMPro.TextMeshPro CharmNameText;
	[SerializeField] private TMPro.TextMeshPro ChipBonusText;
	[SerializeField] private TMPro.TextMeshPro VIPBonusText;
	
}
