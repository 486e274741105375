/*
 * Filled one to one from StatisticFile by Target.RetrieveStatistics. ScanResultsCount alone is
 * nullable, so an unknown count serializes as null rather than 0, while the other ints always
 * carry a number.
 */
namespace ApiSup.Models
{
    /// <summary>
    /// Statistics posted to the server; mirrors the fields of StatisticFile.
    /// </summary>
    public class Statistics
    {
        public string SoftwareVersion { get; set; }
        public string LicenseKey { get; set; }
        public int LicenseType { get; set; }
        public string DeviceId { get; set; }
        public int Platform { get; set; }
        public string ActivationDate { get; set; }
        public string ThreatDbVersion { get; set; }
        public string FutureScanDate { get; set; }
        public string LastScanDate { get; set; }
        public int? ScanResultsCount { get; set; }
        public string LastDetectedAlive { get; set; }
        public int LabelId { get; set; }
    }
}
