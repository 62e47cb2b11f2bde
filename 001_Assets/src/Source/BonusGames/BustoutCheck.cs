/*
 * Logs an error, then hides the DialogInterface that the attribute requires on this object.
 */
using UnityEngine;

[RequireComponent(typeof(DialogInterface))]
public class BustoutCheck : MonoBehaviour
{
    private void CheckBustout()
    {
        Debug.LogError("This should not be used");
        DialogInterface dialog = GetComponent<DialogInterface>();
        dialog.Hide();
    }
}
