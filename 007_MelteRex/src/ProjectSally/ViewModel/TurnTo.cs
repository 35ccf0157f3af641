/*
 * Four turn directions in clockwise order, starting from Up.
 */
using Logicross.Container;

namespace ProjectSally.ViewModel
{
	public enum TurnTo
	{
		Up,
		Right,
		Down,
		Left
	};
}
