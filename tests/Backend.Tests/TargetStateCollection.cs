using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// Tests that touch the static state of Target, Logger, StatisticFile or the label's registry key
    /// run in this collection, one at a time.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class TargetStateCollection
    {
        public const string Name = "Target state";

        public const string LabelKey = @"HKEY_CURRENT_USER\Software\Example Software Inc\QuadaVik Privacy Shield";

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static string TempFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
