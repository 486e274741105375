/*
 * Builds a Statistics snapshot from Target and adds the next scheduled scan time, taken from Task
 * Scheduler tasks. For the ScanComplete endpoint it also adds the last scan time and the
 * found-issue count. SendData writes the snapshot to stats.json, posts it through Adapter and
 * deletes the file only when a non-empty message comes back. Load prefers that saved file, builds
 * a fresh snapshot when the file is missing or unreadable, and then raises OnLoaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using ApiSup.Responses;
using Microsoft.Win32.TaskScheduler;
using Newtonsoft.Json;

namespace ApiSup.Models
{
    [Serializable]
    public static class StatisticFile
    {
        public static string SoftwareVersion;
        public static string LicenseKey;
        public static int LicenseType;
        public static string DeviceId;
        public static int Platform;
        public static string ActivationDate;
        public static string ThreatDbVersion;
        public static string FutureScanDate;
        public static string LastScanDate;
        public static int? ScanResultsCount;
        public static string LastDetectedAlive;
        public static int LabelId;
        public static string FilePath = Path.Combine(Target.DocumentsFolder, "stats.json");

        /// <summary>
        /// Handlers return a Task, but Load invokes the event without awaiting it, so Load can
        /// return while async handlers are still running.
        /// </summary>
        public delegate System.Threading.Tasks.Task LoadedFile(Statistics file, StatisticsEndpoint endpoint);

        public static event LoadedFile OnLoaded;

        #region Helpers

        private static Statistics RetrieveStatistics(StatisticsEndpoint statisticsEndpoint)
        {
            Logger.Write("RetrieveStatistics: " + statisticsEndpoint.ToString());

            var statistics = Target.RetrieveStatistics();

            // Written in round-trip "o" form. When no future scan task exists, or task loading
            // fails, DateTime.MinValue is still written here.
            var futureScanDate = GetNextScanDateTime().ToLocalTime().ToString("o");

            // Text from the registry that does not parse as an integer leaves the count null, even
            // after a completed scan.
            var isParsed = Int32.TryParse(Target.LoadFoundIssuesFromRegistry(), out var value);

            statistics.FutureScanDate = futureScanDate;
            // The scan date and count are set only for ScanComplete. Otherwise they stay null, and
            // SaveJson omits null values from the file.
            statistics.LastScanDate = statisticsEndpoint == StatisticsEndpoint.ScanComplete
                ? DateTime.Now.ToLocalTime().ToString("o")
                : null;
            statistics.ScanResultsCount = statisticsEndpoint == StatisticsEndpoint.ScanComplete
                ? isParsed ? value : (int?) null
                : null;

            return statistics;
        }

        #endregion

        public static async System.Threading.Tasks.Task SendData(StatisticsEndpoint statisticsEndpoint)
        {
            var statistics = RetrieveStatistics(statisticsEndpoint);

            // Kept in FilePath until the server has taken it
            SaveJson(statistics);

            // CallbackStatistics logs the server's reply. A null or empty message leaves
            // stats.json in place, so a later Load can still read it.
            var message = await new Adapter().RequestStatistics(statistics, statisticsEndpoint, CallbackStatistics);

            if (!string.IsNullOrEmpty(message))
                Delete(FilePath);
        }


        /// <summary>
        /// StreamWriter overwrites any existing file. Errors are logged, not thrown, so SendData
        /// still sends when the file cannot be written.
        /// </summary>
        private static void SaveJson(Statistics statistics)
        {
            try
            {
                var serializer = new JsonSerializer
                {
                    NullValueHandling = NullValueHandling.Ignore
                };

                using (StreamWriter sw = new StreamWriter(FilePath))
                using (JsonWriter writer = new JsonTextWriter(sw))
                {
                    serializer.Serialize(writer, statistics);
                }
            }
            catch (Exception e)
            {
                Logger.Write(e.Message);
            }
        }

        private static void CallbackStatistics(CallbackMessageStatistics callbackMessage)
        {
            if (callbackMessage != null)
            {
                Logger.Write("Statistics callback success: " + callbackMessage.Success + " message: " +
                             callbackMessage.Message);
            }
            else
            {
                Logger.Write($"Statistics callback failed");
            }
        }

        public static Statistics Load(StatisticsEndpoint endpoint)
        {
            Statistics statisticsLoad = null;

            if (File.Exists(FilePath))
            {
                try
                {
                    statisticsLoad = JsonConvert.DeserializeObject<Statistics>(File.ReadAllText(FilePath));

                    // A file holding only the JSON literal null deserializes to null, and that
                    // case is handled the same way as a missing file.
                    if (statisticsLoad == null)
                    {
                        statisticsLoad = RetrieveStatistics(endpoint);
                    }
                }
                catch (Exception e)
                {
                    Logger.Write(e.Message);
                    statisticsLoad = RetrieveStatistics(endpoint);
                }
            }
            else
            {
                // A freshly built snapshot is returned but not saved to FilePath.
                statisticsLoad = RetrieveStatistics(endpoint);
            }

            OnLoaded?.Invoke(statisticsLoad, endpoint);

            return statisticsLoad;
        }

        public static void Delete(String filePath)
        {
            try
            {
                // File.Delete does not throw for a missing file. Any other error is swallowed
                // here.
                File.Delete(filePath);
            }
            catch
            {
            }
        }

        #region Load next Scan from Registry

        /// <summary>
        /// Any scheduled task whose name starts with the label name without spaces, followed by
        /// "Scan", counts as a scan task.
        /// </summary>
        public static string ScanTaskNamePrefix => string.Format(@"{0}Scan", LabelSetup.LabelNameNoSpace);

        public static DateTime GetNextScanDateTime()
        {
            var date = DateTime.MinValue;

            try
            {
                var dates = LoadScanTasks();
                date = FindFirstFutureDateTime(dates);
            }
            catch (Exception e)
            {
                Logger.Write(e.Message);
            }

            return date;
        }

        /// <summary>
        /// At 10:00, the dates 09:00, 12:00 and 11:00 give 11:00. With nothing later than now,
        /// FirstOrDefault yields default(DateTime), which equals MinValue, and a null list is
        /// logged and also gives MinValue.
        /// </summary>
        public static DateTime FindFirstFutureDateTime(List<DateTime> dates)
        {
            // Get the current date and time
            var now = DateTime.Now;

            var dateTime = DateTime.MinValue;

            try
            {
                dateTime = dates.Where(date => date > now)
                    .OrderBy(date => date)
                    .FirstOrDefault();
            }
            catch (Exception e)
            {
                Logger.Write(e.Message);
            }

            return dateTime;
        }


        /// <summary>
        /// Collects NextRunTime from each matching task and disposes TaskService after enumerating.
        /// Exceptions propagate to GetNextScanDateTime, which logs them.
        /// </summary>
        private static List<DateTime> LoadScanTasks()
        {
            List<DateTime> dates = new List<DateTime>();

            using (var ts = new TaskService())
            {
                foreach (var task in ts.RootFolder.AllTasks)
                {
                    if (task.Name.StartsWith(ScanTaskNamePrefix))
                    {
                        dates.Add(task.NextRunTime);
                    }
                }
            }

            return dates;
        }

        #endregion
    }
}
