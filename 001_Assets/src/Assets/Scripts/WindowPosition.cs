/*
 * Immutable row and column pair locating one cell of a grid.
 */
namespace TorvoNo {
	public struct WindowPosition {
		public readonly int Row;
		public readonly int Col;

		public WindowPosition(int row, int col) {
			Row = row;
			Col = col;
		}
	}
}
