/*
 * Checks that LabelSetup picks its update server suffix and Mark from the Custom1 value under the
 * label's registry key. Also checks that RegistryDateTimeAsString saves and loads dates both by
 * key path and by an open RegistryKey.
 */
using System;
using ApiSup.Models;
using Microsoft.Win32;
using Xunit;

namespace Backend.Tests
{
    [Collection(TargetStateCollection.Name)]
    public class LabelSetupTests
    {
        /// <summary>
        /// A null argument removes Custom1 so the code sees it as missing; any other value is
        /// written as a DWORD.
        /// </summary>
        private static void SetCustom1(int? value)
        {
            if (value == null)
                TargetStateCollection.DeleteLabelValue("Custom1");
            else
                Registry.SetValue(TargetStateCollection.LabelKey, "Custom1", value.Value);
        }

        [Fact]
        public void UpdateServerSuffixFollowsCustom1()
        {
            try
            {
                SetCustom1(null);
                // Without Custom1, the default suffix is used and Mark is -1.
                Assert.Equal("privacy/quadavikprivacyshield/s/updates.txt", LabelSetup.UpdateServerSuffix());
                Assert.Equal(-1, LabelSetup.Mark);

                SetCustom1(1);
                Assert.Equal(LabelSetup.ServerSuffixRegular, LabelSetup.UpdateServerSuffix());

                SetCustom1(4);
                // As expected here, Custom1 4 maps to the mark5 folder while Mark reads 4; 7 maps
                // to mark7, and 1 gives ServerSuffixRegular.
                Assert.Equal("privacy/quadavikprivacyshield/mark5/s/updates.txt", LabelSetup.UpdateServerSuffix());
                Assert.Equal(4, LabelSetup.Mark);

                SetCustom1(7);
                Assert.Equal("privacy/quadavikprivacyshield/mark7/s/updates.txt", LabelSetup.UpdateServerSuffix());
            }
            finally
            {
                // Removing Custom1 afterwards gives the next test the default suffix again.
                SetCustom1(null);
            }
        }

        [Fact]
        public void RegistryDateTimeAsStringRoundTripsInBothForms()
        {
            var when = new DateTime(2026, 12, 14, 10, 30, 15, DateTimeKind.Utc);
            var subKey = TargetStateCollection.LabelSubKey + @"\DateTests";
            try
            {
                RegistryDateTimeAsString.SaveDateTimeAsString(@"HKEY_CURRENT_USER\" + subKey, "ByPath", when);
                // DateTime equality compares ticks only, so this UTC value matches whatever Kind
                // the load returns. Kind is checked only for the local value below.
                Assert.Equal(when, RegistryDateTimeAsString.LoadDateTimeAsString(@"HKEY_CURRENT_USER\" + subKey, "ByPath"));
                // A missing value loads as DateTime.MinValue rather than throwing.
                Assert.Equal(DateTime.MinValue, RegistryDateTimeAsString.LoadDateTimeAsString(@"HKEY_CURRENT_USER\" + subKey, "Missing"));

                using (var key = Registry.CurrentUser.CreateSubKey(subKey))
                {
                    RegistryDateTimeAsString.SaveDateTimeAsString(key, "ByKey", when.ToLocalTime());
                    Assert.Equal(when.ToLocalTime(), RegistryDateTimeAsString.LoadDateTimeAsString(key, "ByKey"));
                    Assert.Equal(DateTimeKind.Local, RegistryDateTimeAsString.LoadDateTimeAsString(key, "ByKey").Kind);
                    Assert.Equal(DateTime.MinValue, RegistryDateTimeAsString.LoadDateTimeAsString(key, "Missing"));
                }
            }
            finally
            {
                // Passing false stops DeleteSubKeyTree from throwing if the subkey was never
                // created.
                Registry.CurrentUser.DeleteSubKeyTree(subKey, false);
            }
        }
    }
}
