/*
 * Sends a configured message to a target object when the sibling UIDialog is dismissed, either on
 * every dismissal or only after TriggerMessageOnClose has armed it.
 */
using UnityEngine;

[RequireComponent(typeof(UIDialog))]
public class MessageOnClose : MonoBehaviour
{
    [SerializeField]
    private GameObject Object;
    [SerializeField]
    private string Message;
    [SerializeField]
    private bool AlwaysTrigger;

    private bool ShouldTrigger;
    private UIDialog dialog;

    private void SendClosedMessage()
    {
        if (AlwaysTrigger || ShouldTrigger)
        {
            if (Object != null && !string.IsNullOrEmpty(Message))
            {
                // Clearing the flag before sending makes an armed trigger fire once; with
                // AlwaysTrigger set, each dismissal sends anyway.
                ShouldTrigger = false;
                Object.SendMessage(Message);
            }
        }
    }

    public void TriggerMessageOnClose()
    {
        ShouldTrigger = true;
    }

    private void Awake()
    {
        dialog = GetComponent<UIDialog>();
    }

    private void OnEnable()
    {
        dialog.OnDismiss += SendClosedMessage;
    }

    private void OnDisable()
    {
        dialog.OnDismiss -= SendClosedMessage;
    }

}
