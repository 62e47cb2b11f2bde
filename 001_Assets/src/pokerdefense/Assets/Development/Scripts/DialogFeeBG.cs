/// <summary>
/// The entry-fee dialog's backdrop as its own WTDialog.Dialog type, with nothing added.
/// </summary>
public class DialogFeeBG : WTDialog.Dialog
{
}
