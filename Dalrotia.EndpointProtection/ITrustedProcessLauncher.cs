using MessageRpc.Net;

namespace Dalrotia.EndpointProtection
{
    /// <summary>
    /// Allows controlled starting of processes that shall be trusted by driver protection.
    /// </summary>
    public interface ITrustedProcessLauncher
    {
        /// <summary>
        /// Returns information if the process is trusted or not.
        /// </summary>
        /// <param name="pid">Process ID of the process to be checked.</param>
        /// <returns>Returns true if the process is trusted.</returns>
        bool IsTrustedProcess(uint pid);

        /// <summary>
        /// Prevents the process from being trusted by driver protection.
        /// </summary>
        /// <remarks>This function is intended only for getting back trust for the driver protection after the forced crash.</remarks>
        /// <param name="pid">Process ID of the process to be untrusted.</param>
        [Security(SecurityLevel.User, "sdk.untrustprocess")]
        void UntrustProcess(uint pid);

        /// <summary>
        /// This method starts a trusted process. The process will gain the dropped privileges.
        /// </summary>
        /// <remarks>The token owner is always the process itself. This method should not be used with elevated token.</remarks>
        /// <param name="path">The full path of the executable file.</param>
        /// <param name="parameters">Command line parameters for the process.</param>
        /// <param name="token">The token to start the process with.</param>
        /// <param name="tokenOwnerPid">The pid of the token owner.</param>
        /// <returns>Returns the exit code of the process.</returns>
        [Security(SecurityLevel.Administrator)]
        int LaunchTrustedProcess(string path, string parameters, int token, int tokenOwnerPid);
    }
}
