/*
 * Shot kinds: StationSetup, Resection or Collect, with StationSetup as zero.
 */
namespace ProjectSally.DatabaseExtensions
{
	public enum ShotType
	{
		StationSetup,
		Resection,
		Collect
	}
}
