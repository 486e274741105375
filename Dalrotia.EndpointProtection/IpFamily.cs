namespace Dalrotia.EndpointProtection
{
    #region Firewall/IDS
    /// <summary>
    /// Supported IP protocol families
    /// </summary>
    public enum IpFamily
    {
        /// <summary>
        /// Internet Protocol version 4
        /// </summary>
        IPv4 = 0,
        /// <summary>
        /// Internet Protocol version 6
        /// </summary>
        IPv6 = 1,
    }
    #endregion Firewall/IDS
}
