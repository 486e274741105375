namespace Dalrotia.EndpointProtection
{
    /// <summary>
    /// Scanner status.
    /// </summary>
    public enum ScanStatus
    {
        /// <summary>
        /// The scan is running.
        /// </summary>
        Running,

        /// <summary>
        /// The scan was successfully stopped.
        /// </summary>
        Stopped,

        /// <summary>
        /// The scan finished successfully.
        /// </summary>
        Finished,

        /// <summary>
        /// An error occurred while stopping, pausing or resuming the scan.
        /// </summary>
        Error,

        /// <summary>
        /// The scan session is paused.
        /// </summary>
        Paused,

        /// <summary>
        /// Prepares the scan to be paused, waiting for current file and remediations to be finished.
        /// </summary>
        PreparingToPause,
    }

    /// <summary>
    /// Predefined types of scan.
    /// </summary>
    public enum PredefinedScans
    {
        /// <summary>
        /// Active processes scan.
        /// </summary>
        ActiveProcess = 1,

        /// <summary>
        /// Quick system scan.
        /// </summary>
        QuickSystem = 2,

        /// <summary>
        /// Windows registry scan.
        /// </summary>
        Registry = 3,

        /// <summary>
        /// Windows tasks scan.
        /// </summary>
        WindowsTask = 4,

        /// <summary>
        /// Full system scan.
        /// </summary>
        FullSystem = 5,

        /// <summary>
        /// Local drives scan.
        /// </summary>
        LocalDrives = 6
    }
}
