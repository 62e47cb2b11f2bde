/*
 * Callback signature that takes one RESTServiceResult and returns nothing.
 */
namespace PRSVault.RESTServiceClient {
	public delegate void RESTServiceCallback(RESTServiceResult result);
}
