using MessageRpc.Net;

namespace Dalrotia.EndpointProtection
{
    /// <summary>
    /// Log level used to filter logs
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// No logs
        /// </summary>
        Off = 10,

        /// <summary>
        /// Default is "Information" logging
        /// </summary>
        Default = Information,

        /// <summary>
        /// Debug logging
        /// </summary>
        Debug = 0,

        /// <summary>
        /// Information logging
        /// </summary>
        Information = 1,

        /// <summary>
        /// Warning logging
        /// </summary>
        Warning = 2,

        /// <summary>
        /// Error logging
        /// </summary>
        Error = 3
    }
}
