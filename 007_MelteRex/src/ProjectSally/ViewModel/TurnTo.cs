using Logicross.Container;
using Logicross.NET.Framework.NetE;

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
