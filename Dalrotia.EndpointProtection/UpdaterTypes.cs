namespace Dalrotia.EndpointProtection
{
    #region Updater results
    /// <summary>
    /// Update result types
    /// </summary>
    public enum UpdateResult
    {
        /// <summary>
        /// Update successfully installed and all update requests received successfully
        /// </summary>
        Success,
        /// <summary>
        /// Update successfully installed, reload is needed to include the new ENGINE.VDF version
        /// </summary>
        SuccessReloadNeeded,
        /// <summary>
        /// Error while downloading updates
        /// </summary>
        DownloadError,
        /// <summary>
        /// Update cannot be started because another update is currently in progress
        /// </summary>
        UpdateAlreadyRunning,
        /// <summary>
        /// Update was successfully installed, but access to one or more services failed for any reason.
        /// </summary>
        EndpointProtectionServiceBusy,
        /// <summary>
        /// DALROTIA Endpoint protection has internal problems
        /// </summary>
        InternalError,
        /// <summary>
        /// No space available for Update 
        /// </summary>
        NoSpaceOnDevice,
        /// <summary>
        /// Error while downloading engine vdf updates
        /// </summary>
        EngineVdfDownloadError,
        /// <summary>
        /// DALROTIA Endpoint protection has internal problems copying engine vdf files
        /// </summary>
        EngineVdfInternalError,
        /// <summary>
        /// DALROTIA Endpoint protection failed to create a backup of existing installation or engine.vdf version
        /// </summary>
        UpdateBackupError,
    }

    /// <summary>
    /// Updater License status update result types
    /// </summary>
    public enum UpdateLicenseResult
    {
        /// <summary>
        /// Update successfully installed and all update requests received successfully
        /// </summary>
        Success,
        /// <summary>
        /// Update successfully installed, reload is needed to include the new ENGINE.VDF version
        /// </summary>
        SuccessReloadNeeded
    }
    #endregion Updater results
}
