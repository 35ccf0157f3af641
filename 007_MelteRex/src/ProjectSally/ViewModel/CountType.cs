/*
 * Count direction, Up or Down, with Up as the zero default.
 */
namespace ProjectSally.ViewModel
{
	public enum CountType
	{
		Up,
		Down
	}
}
