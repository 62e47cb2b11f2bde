/*
 * Exposes a single integer Priority property for implementing types to supply.
 */
namespace CallaZa {
	public interface HasPriority {
		int Priority { get; }
	}
}
