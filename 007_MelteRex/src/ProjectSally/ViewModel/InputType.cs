/*
 * Input kinds No and Name, with No as the zero default.
 */
namespace ProjectSally.ViewModel
{
	public enum InputType
	{
		No,
		Name
	}
}
