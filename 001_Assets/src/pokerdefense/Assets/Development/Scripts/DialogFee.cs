/// <summary>
/// The entry-fee dialog as its own WTDialog.Dialog type, with nothing added.
/// </summary>
public class DialogFee : WTDialog.Dialog
{
}
