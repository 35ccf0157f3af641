/*
 * Display modes a control can take: Numeric or one of three angle forms.
 */
namespace ProjectSally.Controls
{
	public enum DispMode
	{
		Numeric,
		HyphenAngle,
		DmsAngle,
		HyphenDmsAngle
	}
}
