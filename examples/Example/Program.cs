/*
 * Points LabelSetup.DomainInfo at the address given, opens a log in the temp folder and drives one
 * Adapter through the requests in a fixed order, printing each callback message and return value
 * as JSON. IpAddress goes first through the callback-only Request, then the get jobs through
 * RequestTaskAsync, then Reviver, VpnApi and LicenseStatus, then licence checks for a malformed
 * and a well-formed key, one activation, install stats and a statistics send. Every step is
 * awaited, so each starts only after the previous one ended. Last, it reflects over the interfaces
 * in IScanner's assembly and prints each method whose Security attribute asks for more than User.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ApiSup.Models;
using ApiSup.Responses;
using Dalrotia.EndpointProtection;
using MessageRpc.Net;
using Newtonsoft.Json;

namespace Example
{
    /// <summary>
    /// Runs every request job of ApiSup's Adapter against the web API at the address given, then
    /// lists the endpoint-protection calls that need Administrator or System rights.
    /// </summary>
    public static class Program
    {
        private static void Print(string job, object answer)
        {
            // Bools, strings and message objects all go through the same serializer; a null answer
            // prints as null.
            Console.WriteLine("== {0}: {1}", job, JsonConvert.SerializeObject(answer));
        }

        // Request is async void: its callback tells when it is done
        private static Task Request(Adapter adapter, Target.ModelType modelType)
        {
            // The TaskCompletionSource turns the callback into something awaitable; if the
            // callback never runs, the await at the call site never finishes.
            var done = new TaskCompletionSource<bool>();
            adapter.Request(modelType, message =>
            {
                Print("Request " + modelType, message);
                done.SetResult(true);
            });
            return done.Task;
        }

        public static async Task Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("usage: Example.exe http://127.0.0.1:PORT");
                return;
            }

            // Trimmed because ApiStringFormat adds its own '/' before the label path.
            LabelSetup.DomainInfo = args[0].TrimEnd('/');
            Logger.Open(Path.Combine(Path.GetTempPath(), "apisup-example.log"), true);
            var adapter = new Adapter();

            await Request(adapter, Target.ModelType.IpAddress);
            foreach (var modelType in new[]
            {
                Target.ModelType.IpAddress, Target.ModelType.IpAddressVirtual, Target.ModelType.UpdateLink,
                Target.ModelType.LabelConfig, Target.ModelType.KeyBlack, Target.ModelType.UpdateAllowed,
                Target.ModelType.IsRegistered, Target.ModelType.IsFirstRun, Target.ModelType.UserDetails
            })
            {
                var result = await adapter.RequestTaskAsync(modelType, message => Print("callback " + modelType, message));
                Print("RequestTaskAsync " + modelType + " returned", result);
            }

            await Request(adapter, Target.ModelType.Reviver);
            await Request(adapter, Target.ModelType.VpnApi);
            await Request(adapter, Target.ModelType.LicenseStatus);

            // "NOT-A-KEY" fails Target.CheckKeyFormat's pattern, while the five-group key matches
            // it.
            foreach (var license in new[] { "NOT-A-KEY", "ABCDE-12345-FGHIJ-KLMNO-PQRST" })
            {
                var free = await adapter.RequestLicenseStatus(new LicenseActivationUserParams { License = license },
                    message => Print("RequestLicenseStatus " + license, message));
                Print("RequestLicenseStatus " + license + " returned", free);
            }

            // RequestActivate records this licence in Target's shared pending field before
            // anything else.
            var activated = await adapter.RequestActivate(
                new LicenseActivationUserParams { License = "ABCDE-12345-FGHIJ-KLMNO-PQRST" },
                message => Print("RequestActivate", message));
            Print("RequestActivate returned", activated);

            var installStats = await adapter.RequestInstallStats(new InstallStatsModel(), message => Print("RequestInstallStats", message));
            Print("RequestInstallStats returned", installStats);

            // Its callback writes to the Logger
            await StatisticFile.SendData(StatisticsEndpoint.ScanComplete);

            Console.WriteLine("== Endpoint-protection calls that need Administrator or System rights:");
            // GetMethods on an interface lists only that interface's own methods, not those it
            // inherits from other interfaces.
            foreach (var type in typeof(IScanner).Assembly.GetTypes().Where(t => t.IsInterface))
            {
                foreach (var method in type.GetMethods())
                {
                    var security = method.GetCustomAttribute<SecurityAttribute>();
                    // Methods without the attribute are skipped; a null Permission prints as
                    // nothing.
                    if (security != null && security.Level != SecurityLevel.User)
                        Console.WriteLine("{0}.{1}: {2} {3}", type.Name, method.Name, security.Level, security.Permission);
                }
            }

            Logger.Close();
        }
    }
}
