/*
 * Callback signature that takes one PRSResponse and returns nothing.
 */
namespace PRSVault {
	public delegate void AUTHResultDelegate(PRSResponse response);
}
