/*
 * Checks two parts of StatisticFile. One picks the next future scan date. The other builds the
 * statistics for an endpoint, either from the saved JSON file or, when the file is absent or
 * unreadable, from SoftwareVersion and the registry. Every Load raises OnLoaded with its endpoint.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ApiSup.Models;
using Microsoft.Win32;
using Xunit;

namespace Backend.Tests
{
    [Collection(TargetStateCollection.Name)]
    public class StatisticFileTests
    {
        [Fact]
        public void FindFirstFutureDateTimeTakesTheEarliestFutureDate()
        {
            var now = DateTime.Now;

            // Dates before now are skipped and the earliest later one wins, here now + 1 day over
            // now + 2 days. No future date, or a null list, gives DateTime.MinValue.
            Assert.Equal(now.AddDays(1),
                StatisticFile.FindFirstFutureDateTime(new List<DateTime> { now.AddDays(-1), now.AddDays(2), now.AddDays(1) }));
            Assert.Equal(DateTime.MinValue, StatisticFile.FindFirstFutureDateTime(new List<DateTime> { now.AddDays(-1) }));
            Assert.Equal(DateTime.MinValue, StatisticFile.FindFirstFutureDateTime(null));
        }

        [Fact]
        public void LoadTakesTheSavedFileOrRetrievesAndRaisesOnLoaded()
        {
            var loaded = new List<StatisticsEndpoint>();
            // The handler records each endpoint in call order and returns a finished task.
            StatisticFile.LoadedFile onLoaded = (file, endpoint) =>
            {
                loaded.Add(endpoint);
                return Task.FromResult(0);
            };
            StatisticFile.OnLoaded += onLoaded;
            try
            {
                StatisticFile.Delete(StatisticFile.FilePath);
                StatisticFile.SoftwareVersion = "1.2.3";
                // FoundIssues is stored as the string "4" and read back as the count 4.
                Registry.SetValue(TargetStateCollection.LabelKey, "FoundIssues", "4");

                var afterScan = StatisticFile.Load(StatisticsEndpoint.ScanComplete);
                Assert.Equal("1.2.3", afterScan.SoftwareVersion);
                Assert.Equal(4, afterScan.ScanResultsCount);
                Assert.NotNull(afterScan.LastScanDate);
                // No Task Scheduler here: no next scan is found
                Assert.Equal(DateTime.MinValue.ToLocalTime().ToString("o"), afterScan.FutureScanDate);

                var alive = StatisticFile.Load(StatisticsEndpoint.Alive);
                // Alive leaves the scan fields null; only ScanComplete fills them.
                Assert.Null(alive.ScanResultsCount);
                Assert.Null(alive.LastScanDate);

                // A saved file wins over the live values.
                File.WriteAllText(StatisticFile.FilePath, "{\"SoftwareVersion\":\"saved\",\"ScanResultsCount\":9}");
                var saved = StatisticFile.Load(StatisticsEndpoint.ScanComplete);
                Assert.Equal("saved", saved.SoftwareVersion);
                Assert.Equal(9, saved.ScanResultsCount);

                File.WriteAllText(StatisticFile.FilePath, "{ not json");
                // Unreadable JSON falls back to the live values instead of throwing.
                Assert.Equal("1.2.3", StatisticFile.Load(StatisticsEndpoint.Alive).SoftwareVersion);

                // All four loads raised OnLoaded, including the two served from the file.
                Assert.Equal("ScanComplete,Alive,ScanComplete,Alive", string.Join(",", loaded));
            }
            finally
            {
                // Unsubscribing stops later tests from adding to this list.
                StatisticFile.OnLoaded -= onLoaded;
                StatisticFile.SoftwareVersion = null;
                StatisticFile.Delete(StatisticFile.FilePath);
                TargetStateCollection.DeleteLabelValue("FoundIssues");
            }
        }
    }
}
