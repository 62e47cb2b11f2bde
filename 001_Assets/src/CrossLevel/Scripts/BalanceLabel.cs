/*
 * Writes the balance, with grouped thousands, into the TextMeshPro text on the same object.
 */
using TMPro;
using UnityEngine;

// Shows the player's balance, and follows PlayerDataController's balance changes.
[RequireComponent(typeof(TextMeshProUGUI))]
public class BalanceLabel : MonoBehaviour
{
    private void OnEnable()
    {
        PlayerDataController.Instance.OnBalanceChangeEvent += ShowBalance;
        // Before the player data has loaded, only the subscription is made, and the first balance
        // change fills the label.
        if (PlayerDataController.Instance.IsLoaded)
        {
            ShowBalance(PlayerDataController.Instance.GetCurrentBalance());
        }
    }

    private void OnDisable()
    {
        PlayerDataController.Instance.OnBalanceChangeEvent -= ShowBalance;
    }

    private void ShowBalance(int balance)
    {
        // Groups by the current culture: 1234567 shows as 1,234,567 under English.
        GetComponent<TextMeshProUGUI>().text = balance.ToString("#,##0");
    }
}
