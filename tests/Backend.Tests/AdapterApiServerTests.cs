/*
 * Each test gets a fresh Server on a port from TargetStateCollection.FreePort with its own posts
 * folder, points LabelSetup.DomainInfo at it and stops it in Dispose, since xUnit builds a new
 * class instance for every test. Target keeps its results in static properties, the user's
 * registry key and files under Documents, so the class joins TargetStateCollection's collection,
 * whose tests xUnit runs one at a time, and each test resets the state it checks before
 * requesting. The asserts pin down the answers Server gives and what Adapter keeps from them.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using ApiServer;
using ApiSup.Models;
using ApiSup.Responses;
using Microsoft.Win32;
using Newtonsoft.Json;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// Each request job through new Adapter() against the web API's stand-in on a free loopback port.
    /// </summary>
    [Collection(TargetStateCollection.Name)]
    public class AdapterApiServerTests : IDisposable
    {
        private readonly string _posts = TargetStateCollection.TempFolder();
        private readonly Server _server;

        public AdapterApiServerTests()
        {
            var port = TargetStateCollection.FreePort();
            _server = new Server("http://127.0.0.1:" + port + "/", _posts);
            _server.Start();
            LabelSetup.DomainInfo = "http://127.0.0.1:" + port;
        }

        public void Dispose()
        {
            _server.Stop();
        }

        /// <summary>
        /// Asserts the returned bool and hands back the last callback message, which stays null
        /// when the callback never runs.
        /// </summary>
        private static async Task<CallbackMessage> RequestTask(Target.ModelType modelType, bool expected)
        {
            CallbackMessage message = null;
            Assert.Equal(expected, await new Adapter().RequestTaskAsync(modelType, m => message = m));
            return message;
        }

        [Fact]
        public async Task IpAddress()
        {
            Target.IpCountryModel = null;
            // The callback path and RequestTaskAsync are both checked, with the static reset in
            // between so each must set it anew.
            Assert.True((await TargetStateCollection.Request(Target.ModelType.IpAddress)).JsonSuccess);
            Assert.NotNull(Target.IpCountryModel);

            Target.IpCountryModel = null;
            Assert.True((await RequestTask(Target.ModelType.IpAddress, true)).JsonSuccess);
            Assert.NotNull(Target.IpCountryModel);
            Assert.False(ServicePointManager.SecurityProtocol.HasFlag(SecurityProtocolType.Ssl3));
        }

        [Fact]
        public async Task IpAddressVirtual()
        {
            Target.IpCountryModelVirtual = null;
            var message = (CallbackMessageIpAddressVirtual)await RequestTask(Target.ModelType.IpAddressVirtual, true);
            // Assert.Same requires the message to carry the very instance stored on Target, not a
            // copy.
            Assert.Same(Target.IpCountryModelVirtual, message.IpCountryModelVirtualMessage);
            Assert.NotNull(message.IpCountryModelVirtualMessage);
        }

        [Fact]
        public async Task UpdateLink()
        {
            Target.UpdateServer = null;
            Assert.True((await RequestTask(Target.ModelType.UpdateLink, true)).JsonSuccess);
            Assert.NotNull(Target.UpdateServer);
        }

        [Fact]
        public async Task LabelConfigIsSaved()
        {
            TargetStateCollection.DeleteLabelValue("LabelConfig");
            Target.LabelConfigurationModel = null;

            Assert.True((await RequestTask(Target.ModelType.LabelConfig, true)).JsonSuccess);
            Assert.NotNull(Target.LabelConfigurationModel);
            // Server's LabelConfig answer has only LabelId, which the empty model has no property
            // for, so the registry value expected is "{}".
            Assert.Equal("{}", Registry.GetValue(TargetStateCollection.LabelKey, "LabelConfig", null));
        }

        [Fact]
        public async Task ReviverHasNoConfigurationForAnyKey()
        {
            // Deleting the file first means no configuration saved by an earlier run is present;
            // Server answers "null" for Reviver, and the stale key must end up empty.
            File.Delete(Path.Combine(Target.DocumentsFolder, "reviver.json"));
            Target.ReviverConfiguration = new ReviverConfiguration { Key = "stale" };

            Assert.False((await TargetStateCollection.Request(Target.ModelType.Reviver)).JsonSuccess);
            Assert.Equal(string.Empty, Target.ReviverConfiguration.Key);
        }

        [Fact]
        public async Task VpnApiSignsNobodyIn()
        {
            var vpnFile = Path.Combine(Target.DocumentsFolder, "vpn.json");
            try
            {
                Target.VpnUserNameAndPassword = null;
                // Besides the static, vpn.json is expected to hold the answer, since
                // ReadConfigFileVpn must give a model with Success false; the finally removes the
                // file so later tests do not read it.
                Assert.True((await TargetStateCollection.Request(Target.ModelType.VpnApi)).JsonSuccess);
                Assert.False(Target.VpnUserNameAndPassword.Success);
                Assert.Null(Target.VpnUserNameAndPassword.UserName);
                Assert.False(Target.ReadConfigFileVpn().Success);
            }
            finally
            {
                File.Delete(vpnFile);
            }
        }

        [Fact]
        public async Task KeyBlackAndUpdateAllowedRefuse()
        {
            foreach (var modelType in new[] { Target.ModelType.KeyBlack, Target.ModelType.UpdateAllowed })
            {
                Target.IsAllowedWithKey = null;
                // Server answers Allowed false for both kinds, and RequestTaskAsync is expected to
                // return false while the callback still reports JsonSuccess.
                var message = (CallbackMessageAllowed)await RequestTask(modelType, false);
                Assert.True(message.JsonSuccess);
                Assert.False(message.KeyBlackVersionValue.Allowed);
                Assert.Same(Target.IsAllowedWithKey, message.KeyBlackVersionValue);
            }
        }

        [Fact]
        public async Task IsRegisteredRefuses()
        {
            Target.IsRegisteredModel = null;
            Assert.True((await RequestTask(Target.ModelType.IsRegistered, false)).JsonSuccess);
            Assert.False(Target.IsRegisteredModel.IsRegistered);
            Assert.True(Target.IsRegisteredModel.JsonSuccess);
        }

        [Fact]
        public async Task IsFirstRunOnlyTheFirstTime()
        {
            // Server's _seen set lives as long as this test's server; with no registered key the
            // URL carries "?key=" and the client address is used, so the first call gives Success
            // true and the second false with no callback.
            Assert.NotNull(await RequestTask(Target.ModelType.IsFirstRun, true));
            Assert.True(Target.IsFirstRun.Success);
            Assert.Null(await RequestTask(Target.ModelType.IsFirstRun, false));
            Assert.False(Target.IsFirstRun.Success);
        }

        [Fact]
        public async Task UserDetailsSignsNobodyIn()
        {
            Target.IsFirstRun = new IsFirstRunModel { Success = true };
            var message = (CallbackMessageUserDetails)await RequestTask(Target.ModelType.UserDetails, false);
            Assert.False(message.UserDetailsMessage.Success);
            Assert.Same(Target.UserDetails, message.UserDetailsMessage);
        }

        [Fact]
        public async Task LicenseStatusRefusesTheKey()
        {
            Target.KeyStatus = null;
            Assert.True((await TargetStateCollection.Request(Target.ModelType.LicenseStatus)).JsonSuccess);
            // Server answers KeyInvalid for every key.
            Assert.Equal(KeyStatusEnumEx.KeyInvalid, Target.KeyStatus.Status);
        }

        [Fact]
        public async Task RequestLicenseStatusChecksTheFormatThenRefuses()
        {
            var adapter = new Adapter();
            CallbackLicenseStatus message = null;

            // "NOT-A-KEY" fails CheckKeyFormat, so no status is expected; "ABCDE-12345-FGHIJ"
            // matches with three groups, and KeyInvalid is what Server answers on either
            // licence-status URL.
            Assert.False(await adapter.RequestLicenseStatus(new LicenseActivationUserParams { License = "NOT-A-KEY" }, m => message = m));
            Assert.False(message.JsonSuccess);
            Assert.Null(message.KeyStatusExMessage);

            Assert.False(await adapter.RequestLicenseStatus(new LicenseActivationUserParams { License = "ABCDE-12345-FGHIJ" }, m => message = m));
            Assert.True(message.JsonSuccess);
            Assert.Equal(KeyStatusEnumEx.KeyInvalid, message.KeyStatusExMessage.Status);
        }

        [Fact]
        public async Task RequestActivateRefusesAndStoresNoKey()
        {
            // Preset to true so the assert below shows a refused activation clears it;
            // IsNullOrEmpty covers both a missing value and the empty string the RegisteredKey
            // setter stores for null.
            Target.IsRegisteredModel = new IsRegisteredModel { IsRegistered = true };
            CallbackMessageActivation message = null;

            Assert.False(await new Adapter().RequestActivate(new LicenseActivationUserParams { License = "ABCDE-12345-FGHIJ" }, m => message = m));
            Assert.True(message.JsonSuccess);
            Assert.False(message.KeyActivateModel.Success);
            Assert.False(Target.IsRegisteredModel.IsRegistered);
            Assert.True(string.IsNullOrEmpty(Target.RegisteredKey));
        }

        [Fact]
        public async Task RequestInstallStatsIsKept()
        {
            var answer = await new Adapter().RequestInstallStats(new InstallStatsModel(), m => { });

            // The posts folder is new for this test, so the only file is this post: Server's
            // counter gives 1 and no endpoint query adds a suffix, making installstats-1.json,
            // whose name the answer message contains.
            var kept = Directory.GetFiles(_posts).Single();
            Assert.Contains(Path.GetFileName(kept), answer);
            // An InstallStatsModel with no properties serializes to "{}".
            Assert.Equal("{}", File.ReadAllText(kept));

            // Nothing listens on the new port, so the request fails and the result expected is an
            // empty string.
            LabelSetup.DomainInfo = "http://127.0.0.1:" + TargetStateCollection.FreePort();
            Assert.Equal(string.Empty, await new Adapter().RequestInstallStats(new InstallStatsModel(), m => { }));
        }

        [Fact]
        public async Task SendDataPostsTheStatisticsWithTheFoundIssues()
        {
            // The found-issues count in the registry is expected to reach the posted statistics as
            // ScanResultsCount 5.
            Registry.SetValue(TargetStateCollection.LabelKey, "FoundIssues", "5");
            try
            {
                await StatisticFile.SendData(StatisticsEndpoint.ScanComplete);

                // Server names posts by lowercased kind, post number and endpoint query, e.g.
                // statistics-1-scancomplete.json.
                var kept = Directory.GetFiles(_posts, "statistics-*-scancomplete.json").Single();
                Assert.Equal(5, JsonConvert.DeserializeObject<Statistics>(File.ReadAllText(kept)).ScanResultsCount);
                Assert.False(File.Exists(StatisticFile.FilePath));

                // Unreachable server: the statistics stay in the file for the next send
                LabelSetup.DomainInfo = "http://127.0.0.1:" + TargetStateCollection.FreePort();
                await StatisticFile.SendData(StatisticsEndpoint.Alive);
                Assert.True(File.Exists(StatisticFile.FilePath));
            }
            finally
            {
                // Removes the statistics file and the registry value so later tests start without
                // them.
                StatisticFile.Delete(StatisticFile.FilePath);
                TargetStateCollection.DeleteLabelValue("FoundIssues");
            }
        }
    }
}
