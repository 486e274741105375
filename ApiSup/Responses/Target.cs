/*
 * Holds the web API's request kinds, the static results that answers leave behind, and helpers
 * that build request URLs, check key format and keep state in the user's registry key and in JSON
 * files under Documents. The instance request methods here only log and hand back false or an
 * empty string, without calling their callback, so a class overriding them does the network work.
 * RequestActivate and RequestLicenseStatus first record the licence in a static field that
 * CreateUrlStringRequest, CreateLicenseJson and InnerTask read later. Every field and result
 * property is static, so all instances and all tests share them.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ApiSup.Models;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace ApiSup.Responses
{
    /// <summary>
    /// The requests of the web API and the state their answers leave behind; Adapter carries the
    /// requests out. URLs are built on LabelSetup.DomainInfo and the label id.
    /// </summary>
    public class Target
    {
        /// <summary>
        /// The web API's requests.
        /// </summary>
        public enum ModelType
        {
            /// <summary>
            /// ApiStringFormat lowercases the member name to form the PHP file name, so renaming a
            /// member changes its URL: IsFirstRun goes to isfirstrun.php.
            /// </summary>
            IpAddress,
            Reviver,
            LicenseStatus,
            VpnApi,
            KeyBlack,
            UpdateAllowed,
            UpdateLink,
            LabelConfig,
            IpAddressVirtual,
            IsRegistered,
            IsFirstRun,
            UserDetails,
            ActivateLicense,
            InstallStats,
            LicenseStatusPre,
            Statistics
        }

        // The licence last given to RequestActivate or RequestLicenseStatus
        private static LicenseActivationUserParams _licenseActivationUserParams;

        public static IpCountryModel IpCountryModel { get; set; }
        public static ReviverConfiguration ReviverConfiguration { get; set; }
        public static KeyStatusEx KeyStatus { get; set; }
        public static VpnConfigurationModel VpnUserNameAndPassword { get; set; }
        public static KeyBlackVersion IsAllowedWithKey { get; set; }
        public static UpdateServerLink UpdateServer { get; set; }
        public static LabelConfigurationModel LabelConfigurationModel { get; set; }
        public static IpCountryModelVirtual IpCountryModelVirtual { get; set; }
        public static IsRegisteredModel IsRegisteredModel { get; set; }
        /// <summary>
        /// Starts as an empty model, so reading IsFirstRun.Success before any request gives false
        /// instead of throwing; the other results start as null.
        /// </summary>
        public static IsFirstRunModel IsFirstRun { get; set; } = new IsFirstRunModel();
        public static UserDetails UserDetails { get; set; }
        public static ActivationStatusModel KeyActivateStatusModel { get; set; }

        public static string DocumentsFolder
        {
            get
            {
                // Built and created on every read; CreateDirectory does nothing when the folder
                // exists, so callers can write into it straight away, e.g.
                // Documents\CompanyNameNoSpace\LabelNameNoSpace\reviver.json.
                var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                    LabelSetup.CompanyNameNoSpace, LabelSetup.LabelNameNoSpace);
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        // The key under which LabelSetup reads Custom1
        private static string RegistryKeyPath =>
            string.Format(@"HKEY_CURRENT_USER\Software\{0}\{1}", LabelSetup.CompanyName, LabelSetup.LabelName);

        private static string ReviverConfigFile => Path.Combine(DocumentsFolder, "reviver.json");

        private static string VpnConfigFile => Path.Combine(DocumentsFolder, "vpn.json");

        public static string RegisteredKey
        {
            // Registry.GetValue gives null when the key or value is missing, and the as-cast also
            // gives null for a value that is not a string.
            get { return Registry.GetValue(RegistryKeyPath, "RegisteredKey", null) as string; }
            // Registry.SetValue rejects a null value, so clearing stores an empty string and later
            // reads give "" rather than null.
            set { Registry.SetValue(RegistryKeyPath, "RegisteredKey", value ?? string.Empty); }
        }

        // True when the server at LabelSetup.DomainInfo takes a connection
        public static bool IsOnline
        {
            get
            {
                try
                {
                    var uri = new Uri(LabelSetup.DomainInfo);
                    using (var client = new TcpClient())
                    {
                        // Wait(5000) returns false if the connection is not made within five
                        // seconds; a refused connection faults the task, and Wait then throws into
                        // the catch. A DomainInfo without a port uses the scheme's default, 80 for
                        // http.
                        return client.ConnectAsync(uri.Host, uri.Port).Wait(5000) && client.Connected;
                    }
                }
                catch (Exception e)
                {
                    // A malformed DomainInfo also lands here, through the Uri constructor, and
                    // counts as offline.
                    Logger.Write("IsOnline: " + e.Message);
                    return false;
                }
            }
        }

        /// <summary>
        /// The base request methods below only write a log line; none of them invokes its callback.
        /// </summary>
        public virtual void Request(ModelType modelType, Action<CallbackMessage> callback)
        {
            Logger.Write("Request " + modelType);
        }

        public virtual Task<bool> RequestTaskAsync(ModelType modelType, Action<CallbackMessage> callback)
        {
            Logger.Write("RequestTaskAsync " + modelType);
            return Task.FromResult(false);
        }

        public virtual Task<bool> RequestActivate(LicenseActivationUserParams licenseActivationUserParams,
                                                  Action<CallbackMessageActivation> action)
        {
            // Stored before anything else so that CreateUrlStringRequest for LicenseStatusPre,
            // CreateLicenseJson and InnerTask see this licence; it stays until the next
            // RequestActivate or RequestLicenseStatus replaces it.
            _licenseActivationUserParams = licenseActivationUserParams;
            Logger.Write("RequestActivate");
            return Task.FromResult(false);
        }

        public virtual Task<string> RequestInstallStats(InstallStatsModel model, Action<CallbackMessage> callback)
        {
            Logger.Write("RequestInstallStats");
            return Task.FromResult(string.Empty);
        }

        public virtual Task<bool> RequestLicenseStatus(LicenseActivationUserParams licenseActivationUserParams,
                                                       Action<CallbackLicenseStatus> callback)
        {
            // Shares the field with RequestActivate, so whichever of the two ran last decides the
            // pending licence.
            _licenseActivationUserParams = licenseActivationUserParams;
            Logger.Write("RequestLicenseStatus");
            return Task.FromResult(false);
        }

        public virtual Task<string> RequestStatistics(Statistics model, StatisticsEndpoint statisticsEndpoint,
                                                      Action<CallbackMessageStatistics> action)
        {
            Logger.Write("RequestStatistics " + statisticsEndpoint);
            return Task.FromResult(string.Empty);
        }

        // URL of a post
        public static string ApiStringFormat(ModelType modelType)
        {
            return string.Format("{0}/an{1}/{2}.php", LabelSetup.DomainInfo, LabelSetup.LabelId,
                modelType.ToString().ToLowerInvariant());
        }

        // URL of a get, carrying the pending licence for LicenseStatusPre and else the registered key
        public static string CreateUrlStringRequest(ModelType modelType)
        {
            // The pending licence is null when neither RequestActivate nor RequestLicenseStatus
            // has run; every other kind sends the registered key from the registry.
            var key = modelType == ModelType.LicenseStatusPre
                ? _licenseActivationUserParams?.License
                : RegisteredKey;

            // Uri.EscapeDataString throws on null, hence the empty fallback that gives "?key="; a
            // key such as ABCDE-12345 passes through unchanged, since letters, digits and '-' need
            // no escaping.
            return string.Format("{0}?key={1}", ApiStringFormat(modelType), Uri.EscapeDataString(key ?? string.Empty));
        }

        public static string ApiStringFormatStatistics(ModelType modelType, StatisticsEndpoint endpoint)
        {
            // Statistics with ScanComplete gives .../statistics.php?endpoint=scancomplete.
            return string.Format("{0}?endpoint={1}", ApiStringFormat(modelType), endpoint.ToString().ToLowerInvariant());
        }

        public static KeyActivateModel CreateLicenseJson()
        {
            // License is null when no licence has been recorded yet.
            return new KeyActivateModel { License = _licenseActivationUserParams?.License };
        }

        // Five-character groups joined by '-'; a "TRLVL" key holds its five-digit level at index 6
        public static bool CheckKeyFormat(string key)
        {
            // One five-character group of capitals or digits followed by at least one more, so
            // "ABCDE-12345-FGHIJ" passes and "NOT-A-KEY" or lowercase keys fail.
            if (key == null || !Regex.IsMatch(key, "^[A-Z0-9]{5}(-[A-Z0-9]{5})+$"))
                return false;

            // The pattern already guarantees at least eleven characters, so Substring(6, 5) stays
            // in range and reads the second group: "TRLVL-00042" passes, "TRLVL-ABCDE" fails.
            return !key.StartsWith("TRLVL") || Regex.IsMatch(key.Substring(6, 5), "^[0-9]{5}$");
        }

        protected Task InnerTask(ModelType modelType)
        {
            // The licence is written to the registry only when the stored activation answer
            // reports success; any other request kind leaves RegisteredKey alone.
            if (modelType == ModelType.ActivateLicense && KeyActivateStatusModel != null && KeyActivateStatusModel.Success)
                RegisteredKey = _licenseActivationUserParams.License;

            return Task.FromResult(0);
        }

        public static void WriteConfigFile()
        {
            // A null configuration serializes to the text null, which reads back as null.
            File.WriteAllText(ReviverConfigFile, JsonConvert.SerializeObject(ReviverConfiguration));
        }

        public static ReviverConfiguration ReadReviverConfigFile()
        {
            return ReadConfigFile<ReviverConfiguration>(ReviverConfigFile);
        }

        public static void WriteConfigFileVpn()
        {
            File.WriteAllText(VpnConfigFile, JsonConvert.SerializeObject(VpnUserNameAndPassword));
        }

        public static VpnConfigurationModel ReadConfigFileVpn()
        {
            return ReadConfigFile<VpnConfigurationModel>(VpnConfigFile);
        }

        private static T ReadConfigFile<T>(string path) where T : class
        {
            try
            {
                // A missing file, unreadable text and malformed JSON all give null, so callers
                // cannot tell them apart and must handle null.
                return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : null;
            }
            catch (Exception e)
            {
                Logger.Write("ReadConfigFile " + path + ": " + e.Message);
                return null;
            }
        }

        public static void SaveConfigParams(LabelConfigurationModel labelConfigurationModel)
        {
            // Kept as JSON text in a registry value; an empty model is stored as "{}".
            Registry.SetValue(RegistryKeyPath, "LabelConfig", JsonConvert.SerializeObject(labelConfigurationModel));
        }

        public static void ReadConfigParams(ref LabelConfigurationModel labelConfigurationModel)
        {
            var json = Registry.GetValue(RegistryKeyPath, "LabelConfig", null) as string;

            // The caller's model is left as it was when the value is missing or holds JSON that
            // deserializes to null.
            if (json != null)
                labelConfigurationModel = JsonConvert.DeserializeObject<LabelConfigurationModel>(json) ?? labelConfigurationModel;
        }

        // The count of issues the last scan found
        public static string LoadFoundIssuesFromRegistry()
        {
            // ToString turns a DWORD value into its digits, e.g. 5 into "5"; a missing value gives
            // null.
            return Registry.GetValue(RegistryKeyPath, "FoundIssues", null)?.ToString();
        }

        public static Statistics RetrieveStatistics()
        {
            // A snapshot of StatisticFile at the moment of the call; later changes to
            // StatisticFile do not reach the returned object.
            return new Statistics
            {
                SoftwareVersion = StatisticFile.SoftwareVersion,
                LicenseKey = StatisticFile.LicenseKey,
                LicenseType = StatisticFile.LicenseType,
                DeviceId = StatisticFile.DeviceId,
                Platform = StatisticFile.Platform,
                ActivationDate = StatisticFile.ActivationDate,
                ThreatDbVersion = StatisticFile.ThreatDbVersion,
                FutureScanDate = StatisticFile.FutureScanDate,
                LastScanDate = StatisticFile.LastScanDate,
                ScanResultsCount = StatisticFile.ScanResultsCount,
                LastDetectedAlive = StatisticFile.LastDetectedAlive,
                LabelId = StatisticFile.LabelId
            };
        }
    }
}
