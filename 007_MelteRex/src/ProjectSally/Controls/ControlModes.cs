namespace ProjectSally.Controls
{
	public enum DispMode
	{
		Numeric,
		HyphenAngle,
		DmsAngle,
		HyphenDmsAngle
	}

	public enum JoystickDrawMode
	{
		Up,
		Right,
		Down,
		Left
	}
}
