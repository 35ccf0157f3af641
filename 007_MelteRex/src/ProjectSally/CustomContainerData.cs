/*
 * Container data that also states whether it saves to Common or Project.
 */
using Logicross.Container;

namespace ProjectSally
{
	public interface ICustomContainerData : IContainerData
	{
		SaveTo SaveTo { get; }
	}

	public enum SaveTo
	{
		Common,
		Project
	}
}
