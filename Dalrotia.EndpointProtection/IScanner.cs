/*
 * Declares a remote scanner that runs predefined scans together with path scans and offers stop,
 * pause and resume control. Seven events, all marked with weak event order, report status changes,
 * the total file count as a ulong, the current file, each finished file, malware found,
 * remediations and session statistics.
 */
using System.Collections.Generic;
using MessageRpc.Net;

namespace Dalrotia.EndpointProtection
{
    [SupportMultipleInstances]
    public interface IScanner
    {
        void Start(List<PredefinedScans> predefinedScans, List<string> paths);

        /// <summary>
        /// Takes the same inputs as Start plus a ScanConfiguration; DefaultConfiguration returns a
        /// ScanConfiguration that a caller can start from.
        /// </summary>
        void StartCustomized(List<PredefinedScans> predefinedScans, List<string> paths, ScanConfiguration scanConfiguration);

        void Stop();

        void Pause();

        void Resume();

        List<ScanSessionInfo> GetOpenScanSessions();

        ScanSessionInfo GetCurrentScanSession();

        ScanConfiguration DefaultConfiguration { get; }

        [Events(EventsOrder.Weak)]
        event System.EventHandler<ScanStatus> StatusChanged;

        [Events(EventsOrder.Weak)]
        event System.EventHandler<ulong> TotalAmountOfFilesToBeScannedCalculated;

        [Events(EventsOrder.Weak)]
        event System.EventHandler<string> CurrentScannedFileChanged;

        [Events(EventsOrder.Weak)]
        event System.EventHandler<FileItem> FileScanFinished;

        [Events(EventsOrder.Weak)]
        event System.EventHandler<MalwareItem> MalwareFound;

        [Events(EventsOrder.Weak)]
        event System.EventHandler<RemediationItem> RemediationFinished;

        [Events(EventsOrder.Weak)]
        event System.EventHandler<ScanStatistic> ScanSessionFinished;
    }
}
