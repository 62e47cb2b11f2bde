/*
 * Source of random integers, each below the exclusive upper bound it is given.
 */
namespace TorvoNo {
	public interface IRandomInt {
		int Next(int exclusiveMax);
	}
}
