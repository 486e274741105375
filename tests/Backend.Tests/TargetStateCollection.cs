using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using ApiSup.Responses;
using Microsoft.Win32;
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

        public const string LabelSubKey = @"Software\Example Software Inc\QuadaVik Privacy Shield";

        public const string LabelKey = @"HKEY_CURRENT_USER\" + LabelSubKey;

        public static void DeleteLabelValue(string name)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(LabelSubKey))
            {
                key.DeleteValue(name, false);
            }
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        // Adapter.Request is async void: its callback tells when it is done
        public static Task<CallbackMessage> Request(Target.ModelType modelType)
        {
            var done = new TaskCompletionSource<CallbackMessage>();
            new Adapter().Request(modelType, done.SetResult);
            return done.Task;
        }

        public static string TempFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
