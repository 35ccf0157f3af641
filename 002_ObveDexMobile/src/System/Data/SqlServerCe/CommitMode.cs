/*
 * Names two commit modes: Deferred is 0 and Immediate is 1.
 */
namespace System.Data.SqlServerCe
{
    public enum CommitMode
    {
        Deferred,
        Immediate
    }
}
