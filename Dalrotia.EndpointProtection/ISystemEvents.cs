using MessageRpc.Net;

namespace Dalrotia.EndpointProtection
{

    /// <summary>
    /// Enables the notification about events of interest for SEP solution
    /// </summary>
    public interface ISystemEvents
    {
        /// <summary>
        /// USB device arrived event
        /// </summary>
        event System.EventHandler<UsbDeviceItem> DeviceArrival;

        /// <summary>
        /// Process start event
        /// </summary>
        event System.EventHandler<ProcessInfoOnStart> ProcessStart;

        /// <summary>
        /// Process exit event
        /// </summary>
        event System.EventHandler<ProcessInfoOnExit> ProcessExit;

        /// <summary>
        /// Get or set the status of USB notifier.
        /// </summary>
        bool UsbNotifierActive { get; set; }

        /// <summary>
        /// Get or set the status of process-start notifier.
        /// </summary>
        bool ProcessStartNotifierActive { get; set; }

        /// <summary>
        /// Get or set the status of process-exit notifier.
        /// </summary>
        bool ProcessExitNotifierActive { get; set; }
    }
}
