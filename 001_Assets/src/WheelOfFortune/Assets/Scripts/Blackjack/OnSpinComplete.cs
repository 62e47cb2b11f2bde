/*
 * Signature of a handler that is given the chips won when a wheel spin finishes.
 */
namespace Casino_BlackJack {
	public delegate void OnSpinComplete(long winAmount);
}
