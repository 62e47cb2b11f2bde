using UnityEngine;

public class OpenDialog : MonoBehaviour
{
    // The dialog to open.
    public DialogInterface dialog;

    public void Open()
    {
        dialog.Show();
    }
}
