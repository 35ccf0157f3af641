namespace GARTEBEX.DataExchange.WebClient
{
    /// <summary>
    /// Describes the entities to return when the client invokes WebClient.GetUserEntities.
    /// </summary>
    public enum OrgFilterTCC
    {
        /// <summary>
        /// Specifies that entities are returned regardless of organization; as value zero, it is
        /// the unset default.
        /// </summary>
        All,

        /// <summary>
        /// Specifies that only entities associated with the user's organization are returned.
        /// </summary>
        MyOrg,

        /// <summary>
        /// Specifies that only entities not associated with the user's organization are returned.
        /// </summary>
        OtherOrgs
    }
}
