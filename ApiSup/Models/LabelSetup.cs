/*
 * Holds fixed label settings (id, display and company names, endpoints, support pages) and builds
 * derived values from them: the bug report link, names with whitespace stripped, the app version
 * and the update-server path. A per-user registry value named Custom1, read from
 * HKCU\Software\<CompanyName>\<LabelName>, feeds both Mark and UpdateServerSuffix. When that value
 * is absent, Mark is -1 and the update path is the regular one.
 */
using System;
using System.Reflection;
using System.Text;
using Microsoft.Win32;

namespace ApiSup.Models
{
    public static class LabelSetup
    {
        // Domain without forward slash
        public static string DomainInfo = "https://tx.service.example";

        /// <summary>
        /// BugReportLink puts LabelId in both the folder and the file name, because its format uses
        /// {1} twice.
        /// </summary>
        public static int LabelId => 4062;

        public static string LabelName => "QuadaVik Privacy Shield";

        public static readonly string ExtensionEndpoint = "http://localhost/MyAdBlocker/";

        public static string DarkWebApiUrl = "https://dw.service.example/api.php";

        public static string CompanyName => "Example Software Inc";

        /// <summary>
        /// Yields ":1113". The leading colon lets it be appended straight after a host name.
        /// </summary>
        public static string Port => string.Format(":{0}", 1113);

        // Url for bug report
        public static string BugReportLink => string.Format("{0}/an{1}/an{1}b.php", DomainInfo, LabelId);

        private static int? Custom1 => 1;

        /// <summary>
        /// Written as a literal rather than derived from LabelName. It is the folder segment in
        /// both update-server suffixes below.
        /// </summary>
        public static readonly string LowercaseLabelName = "quadavikprivacyshield";

        public static string LabelNameNoSpace => RemoveSpace(LabelName);

        public static string CompanyNameNoSpace => RemoveSpace(CompanyName);

        public static string Eula => "https://quadavik.example/terms-and-conditions/";

        public static string PrivacyPolicy => "https://quadavik.example/privacy-policy/";

        public static string UninstallInstructions => "https://quadavik.example/support/";

        // -1 - Not set
        public static int Mark
        {
            get
            {
                // Convert.ToInt32 in GetCustom1Key throws when the stored value is not numeric, so
                // that case does not fall back to -1.
                var custom1 = GetCustom1Key();
                if (custom1 != null) return (int) custom1;
                return -1;
            }
        }

        public const string UserGuideLinkScreenStatus = "https://quadavik.example/support/";

        public const string UserGuideLinkScreenUserPass = "https://quadavik.example/support/";
        public const string UserGuideLinkScreenProfile = "https://quadavik.example/support/";
        public const string UserGuideLinkScreenBrowserHist = "https://quadavik.example/support/";
        public const string UserGuideLinkScreenLocalDocuments = "https://quadavik.example/support/";
        public const string UserGuideLinkScreenTracking = "https://quadavik.example/support/";
        public const string UserGuideLinkScreenDarkWeb = "https://quadavik.example/support/";

        public static string AppVer
        {
            get
            {
                var version = Assembly.GetExecutingAssembly().GetName().Version;
                return String.Format("{0}.{1}.{2}", version.Major, version.Minor, version.Build);
            }
        }

        /// <summary>
        /// Drops every character that Char.IsWhiteSpace accepts, including tabs and line breaks;
        /// for example, "A B\tC" gives "ABC".
        /// </summary>
        private static string RemoveSpace(string fromWhat)
        {
            StringBuilder sb = new StringBuilder();

            foreach (char c in fromWhat)
                if (!Char.IsWhiteSpace(c))
                    sb.Append(c);

            return sb.ToString();
        }

        public static int? GetCustom1Key()
        {
            // Registry.GetValue returns null both when the key is missing and, because the default
            // passed here is null, when the value is missing.
            var value = Registry
                .GetValue(
                    string.Format(@"HKEY_CURRENT_USER\Software\{0}\{1}", CompanyName, LabelName),
                    "Custom1", null);

            if (value == null)
                return null;

            // Handles a DWORD value or a numeric string; any other text throws instead of
            // returning null.
            return Convert.ToInt32(value);
        }

        public static string UpdateServerSuffix()
        {
            // A missing value counts as 0. Both 0 and 1 select the regular path.
            var custom1 = GetCustom1Key() ?? 0;

            if (custom1 == 0 || custom1 == 1)
                return ServerSuffixRegular;

            // Even values are bumped to the next odd number. For example, 4 becomes mark5, 7 stays
            // mark7 and -4 becomes mark-3.
            if (custom1 % 2 == 0)
                custom1 += 1;

            return string.Format(ServerSuffixMarkovi, custom1);
        }

        /// <summary>
        /// Static initializers run in text order, so LowercaseLabelName must stay declared above
        /// these two fields. If it were moved below, they would be built while it is still null.
        /// </summary>
        public static readonly string ServerSuffixRegular =
            string.Format("privacy/{0}/s/updates.txt", LowercaseLabelName);

        /// <summary>
        /// The doubled braces survive this first Format as a literal {0}, which UpdateServerSuffix
        /// fills with the custom number.
        /// </summary>
        private static readonly string ServerSuffixMarkovi =
            string.Format("privacy/{0}/mark{{0}}/s/updates.txt", LowercaseLabelName);
    }
}
