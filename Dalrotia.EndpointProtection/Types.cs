namespace Dalrotia.EndpointProtection
{
    /// <summary>
    /// Status of protection
    /// </summary>
    public enum ProtectionStatus
    {
        /// <summary>
        /// The protection is inactive or disabled
        /// </summary>
        Inactive = 0,

        /// <summary>
        /// The protection is running and active
        /// </summary>
        Active = 1,
    }


    /// <summary>
    /// Real time scan result
    /// </summary>
    public enum RtpScanResult
    {
        /// <summary>
        /// Clean scan result
        /// </summary>
        Clean = 0,

        /// <summary>
        /// Malware found scan result
        /// </summary>
        Malware = 1,

        /// <summary>
        /// Error scan result
        /// </summary>
        Error = 2,
    }
}
