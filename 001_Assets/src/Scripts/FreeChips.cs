/*
 * On enable, reads the starting balance from the standalone rules and shows it after a gold chip
 * sprite tag with N0 grouping, for example 25000 as "25,000". AwardFreeChips adds that stored
 * value to the backend balance and spawns chip effects.
 */
using UnityEngine;
using TMPro;
public class FreeChips :MonoBehaviour
{
    public TextMeshProUGUI _FreeChipsAmount;
    protected int _freechipsval = 0;
   
    public void OnEnable()
    {
        _freechipsval = StandaloneLevelController.Instance.StandaloneRulecController.GetStartingBalance();
        _FreeChipsAmount.text = "<sprite=\"goldChipWT\" index=0>" + _freechipsval.ToString("N0");
    }
    public void AwardFreeChips(int Amount)
    {
        BackendFactory.GetBackendInstance().AddBalance(_freechipsval, null);
        StandaloneLevelController.Instance.StandaloneChipsFXController.SpawnChipPrefabsMainMenu(Vector3.zero, _freechipsval);
    }
}
