using MessageRpc.Net;

namespace Dalrotia.EndpointProtection
{
    /// <summary>
    /// Provides a tool to uninstall the endpoint protection software from a computer.
    /// </summary>
    public interface IUninstaller
    {
        /// <summary>
        /// Triggers the uninstall process
        /// </summary>
        /// <returns>0 if this function was running synchronously, -1 if uninstall was started</returns>
        [Security(SecurityLevel.System, "sdk.secureuninstall")]
        [ResponseTimeout(600000)] //timeout 600sec = 10min, uninstall can take longer or even forever if it waits for user interaction
        int InvokeUninstall();

        /// <summary>
        /// Triggers the uninstall process
        /// </summary>
        /// <param name="cacParameter">The cac parameter for non windows platforms.</param>
        /// <returns>
        /// 0 if this function was running synchronously, -1 if uninstall was started,
        /// and a positive number representing the number of specified cac folders that do no exist
        /// </returns>
        [Security(SecurityLevel.System, "sdk.secureuninstall")]
        [ResponseTimeout(600000)] //timeout 600sec = 10min, uninstall can take longer or even forever if it waits for user interaction
        int InvokeUninstallWithCacParameter(string cacParameter);

        /// <summary>
        /// This method creates a mini dump of avfwsvc process.
        /// </summary>
        /// <remarks>
        /// IMPORTANT: Dump file might contain privacy sensitive data. Use it only in situations where no other troubleshoting methods work.
        /// Ask customer if he is ok to provide it and encouraged to remove any sensitive data from it if possible.
        /// Avoid sending the file by e-mail due to its size, provide another secure transmission method to the customer at this point..
        /// </remarks>
        /// <returns>0 in case of success.</returns>
        [Security(SecurityLevel.Administrator, "sdk.makeDump")]
        int SaveDump();

        /// <summary>
        /// This method creates a full dump of avfwsvc process.
        /// </summary>
        /// <remarks>
        /// IMPORTANT: Dump file might contain privacy sensitive data. Use it only in situations where no other troubleshoting methods work.
        /// Ask customer if he is ok to provide it and encouraged to remove any sensitive data from it if possible.
        /// Avoid sending the file by e-mail due to its size, provide another secure transmission method to the customer at this point..
        /// </remarks>
        /// <returns>0 in case of success.</returns>
        [Security(SecurityLevel.Administrator, "sdk.makeFullDump")]
        int SaveFullDump();
    }
}
