namespace Dalrotia.EndpointProtection
{
    /// <summary>
    /// Incident types
    /// </summary>
    public enum IdsIncidentType
    {
        /// <summary>
        /// In case of portscan incident
        /// </summary>
        PortScan = 0
    }

    /// <summary>
    /// Possible IDS rule actions
    /// </summary>
    public enum IdsRuleAction
    {
        /// <summary>
        /// Permanently allow
        /// </summary>
        Allow = 0,

        /// <summary>
        /// Permanently block
        /// </summary>
        Block = 1,

        /// <summary>
        /// Temporary allow, deleted after application is finished
        /// </summary>
        AllowTemp = 2,

        /// <summary>
        /// Temporary block, deleted after application is finished
        /// </summary>
        BlockTemp = 3
    }
}
