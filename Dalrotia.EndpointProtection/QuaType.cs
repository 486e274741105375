namespace Dalrotia.EndpointProtection
{

    /// <summary>
    /// Scan type
    /// </summary>
    public enum QuaType
    {
        /// <summary>
        /// File
        /// </summary>
        File,
        /// <summary>
        /// Email
        /// </summary>
        Email,
        /// <summary>
        /// URL
        /// </summary>
        Url
    }
}
