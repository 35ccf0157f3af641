
/*
 * Generic event handler delegate with a typed sender and typed arguments.
 */
namespace SiteMeasure
{
	public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);
}
