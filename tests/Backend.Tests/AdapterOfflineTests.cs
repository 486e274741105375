/*
 * Checks how Adapter behaves when its server cannot be reached. Each request reports JsonSuccess
 * false. The Target model it serves is then rebuilt from what was saved, or left as an empty
 * default when nothing was saved. The class runs in the TargetStateCollection, since Target,
 * LabelSetup and the saved files are shared static state.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ApiSup.Models;
using ApiSup.Responses;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// Adapter with its server unreachable: each job falls back to what is stored here.
    /// </summary>
    [Collection(TargetStateCollection.Name)]
    public class AdapterOfflineTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test points LabelSetup.DomainInfo at a
        /// loopback port that FreePort has just released; with nothing listening there, every
        /// request fails to connect.
        /// </summary>
        public AdapterOfflineTests()
        {
            LabelSetup.DomainInfo = "http://127.0.0.1:" + TargetStateCollection.FreePort();
        }

        [Fact]
        public async Task ReviverAndVpnApiFallBackToTheirFiles()
        {
            // The later deletes rely on these being the files WriteConfigFile and
            // WriteConfigFileVpn write. The finally block removes them again, and File.Delete does
            // not throw when a file is already gone.
            var reviverFile = Path.Combine(Target.DocumentsFolder, "reviver.json");
            var vpnFile = Path.Combine(Target.DocumentsFolder, "vpn.json");
            try
            {
                Target.ReviverConfiguration = new ReviverConfiguration { Key = "saved", Mark = "3" };
                Target.WriteConfigFile();
                Target.VpnUserNameAndPassword = new VpnConfigurationModel { UserName = "user", Password = "pass" };
                Target.WriteConfigFileVpn();
                // Clearing the in-memory models makes the next assertions prove the values came
                // back from the files, not from memory.
                Target.ReviverConfiguration = null;
                Target.VpnUserNameAndPassword = null;

                Assert.False((await TargetStateCollection.Request(Target.ModelType.Reviver)).JsonSuccess);
                Assert.Equal("saved", Target.ReviverConfiguration.Key);
                await TargetStateCollection.Request(Target.ModelType.VpnApi);
                Assert.Equal("pass", Target.VpnUserNameAndPassword.Password);

                File.Delete(reviverFile);
                File.Delete(vpnFile);
                Target.ReviverConfiguration = null;
                Target.VpnUserNameAndPassword = null;

                // With both files deleted and the models cleared, each request still leaves a
                // model behind. It holds empty strings, and the VPN model has Success false.
                await TargetStateCollection.Request(Target.ModelType.Reviver);
                Assert.Equal(string.Empty, Target.ReviverConfiguration.Mark);
                await TargetStateCollection.Request(Target.ModelType.VpnApi);
                Assert.Equal(string.Empty, Target.VpnUserNameAndPassword.UserName);
                Assert.False(Target.VpnUserNameAndPassword.Success);
            }
            finally
            {
                File.Delete(reviverFile);
                File.Delete(vpnFile);
            }
        }

        [Fact]
        public async Task LabelConfigIsReadBackFromTheSavedParams()
        {
            Target.SaveConfigParams(new LabelConfigurationModel());
            Target.LabelConfigurationModel = null;
            var messages = new List<CallbackMessage>();

            // Single demands exactly one callback message. RequestTaskAsync returns false, yet the
            // label model is non-null, rebuilt from the params saved above.
            Assert.False(await new Adapter().RequestTaskAsync(Target.ModelType.LabelConfig, messages.Add));
            Assert.NotNull(Target.LabelConfigurationModel);
            Assert.False(messages.Single().JsonSuccess);
        }

        [Fact]
        public async Task WithNoStoredKeyIsRegisteredSaysNoAndKeyBlackAllows()
        {
            var adapter = new Adapter();
            var messages = new List<CallbackMessage>();
            Target.IsRegisteredModel = null;

            Assert.False(await adapter.RequestTaskAsync(Target.ModelType.IsRegistered, messages.Add));
            Assert.False(Target.IsRegisteredModel.IsRegistered);
            Assert.Equal(0, Target.IsRegisteredModel.RegistrationLevel);

            // KeyBlack returns true even though its callback, like IsRegistered's, reports
            // JsonSuccess false.
            Assert.True(await adapter.RequestTaskAsync(Target.ModelType.KeyBlack, messages.Add));
            Assert.All(messages, m => Assert.False(m.JsonSuccess));
        }

        [Fact]
        public void KeyFormatIsFiveCharacterGroupsWithATrialLevel()
        {
            // Three hyphen-separated groups of five characters pass. With a TRLVL first group, the
            // middle group must be all digits. Too few groups or null give false rather than an
            // exception.
            Assert.True(Target.CheckKeyFormat("ABCDE-12345-FGHIJ"));
            Assert.True(Target.CheckKeyFormat("TRLVL-00003-ABCDE"));
            Assert.False(Target.CheckKeyFormat("TRLVL-0000A-ABCDE"));
            Assert.False(Target.CheckKeyFormat("ABCD-12345"));
            Assert.False(Target.CheckKeyFormat("ABCDE"));
            Assert.False(Target.CheckKeyFormat(null));
        }
    }
}
