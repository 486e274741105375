/*
 * Stores DateTime values in the registry as round-trip "O" strings and parses them back with
 * RoundtripKind, so Kind and full tick precision survive; for example, a UTC value loads as UTC.
 * The first pair of methods addresses a full key path through the static Registry methods. The
 * second pair works on a RegistryKey that the caller opened and still owns. A missing value loads
 * as DateTime.MinValue.
 */
using System;
using System.Globalization;
using Microsoft.Win32;

namespace ApiSup.Models
{
    public static class RegistryDateTimeAsString
    {
        public static void SaveDateTimeAsString(string keyPath, string valueName, DateTime dateTime)
        {
            var dateTimeStr = dateTime.ToString("O", CultureInfo.InvariantCulture);
            Registry.SetValue(keyPath, valueName, dateTimeStr, RegistryValueKind.String);
        }


        public static DateTime LoadDateTimeAsString(string keyPath, string valueName)
        {
            // The cast throws InvalidCastException when the value exists but is not stored as a
            // string.
            var dateTimeStr = (string) Registry.GetValue(keyPath, valueName, null);

            if (dateTimeStr != null)
            {
                return DateTime.Parse(dateTimeStr, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }

            return DateTime.MinValue;
        }

        #region Previous

        /// <summary>
        /// The key must have been opened writable, or SetValue throws.
        /// </summary>
        public static void SaveDateTimeAsString(RegistryKey createSubKey, String valueName, DateTime dateTime)
        {
            var dateTimeStr = dateTime.ToString("O", CultureInfo.InvariantCulture);
            createSubKey.SetValue(valueName, dateTimeStr, RegistryValueKind.String);
        }

        public static DateTime LoadDateTimeAsString(RegistryKey openSubKey, String valueName)
        {
            var dateTimeStr = (string) openSubKey.GetValue(valueName, null);

            if (dateTimeStr != null)
            {
                return DateTime.Parse(dateTimeStr, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }

            return DateTime.MinValue;
        }

        #endregion
    }
}
