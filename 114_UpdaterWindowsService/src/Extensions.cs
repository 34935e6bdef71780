/*
 * Extension methods that convert DateTime values to and from Unix seconds and read typed registry
 * values with a fallback. Every typed reader goes through ReadValue, which returns the default
 * when the value is missing, stored as another type, or the read throws. The unsigned readers read
 * the signed type and reinterpret its bits.
 */
using System;
using Microsoft.Win32;

namespace UpdaterWindowsService
{
    public static class Extensions
    {
        /// <summary>
        /// The DateTimeOffset constructor treats Local and Unspecified kinds as local time, so the
        /// local offset is removed before counting seconds from the epoch.
        /// </summary>
        public static long ToUnixTimestamp(this DateTime dateTime) =>
            new DateTimeOffset(dateTime).ToUnixTimeSeconds();

        /// <summary>
        /// The result is of kind Utc, so a local time converted there and back comes back as the
        /// same instant in UTC, not in local time.
        /// </summary>
        public static DateTime FromUnixTimestamp(this long timestamp) =>
            DateTimeOffset.FromUnixTimeSeconds(timestamp).UtcDateTime;

        public static string ReadString(this RegistryKey registryKey, string valueName) =>
            ReadValue(registryKey, valueName, (string)null);

        public static string ReadString(this RegistryKey registryKey, string valueName, string defaultValue) =>
            ReadValue(registryKey, valueName, defaultValue);

        public static int ReadInt32(this RegistryKey registryKey, string valueName) =>
            ReadValue(registryKey, valueName, 0);

        public static int ReadInt32(this RegistryKey registryKey, string valueName, int defaultValue) =>
            ReadValue(registryKey, valueName, defaultValue);

        /// <summary>
        /// Registry DWORDs come back as boxed int, so the bits are reinterpreted: a stored -1 reads
        /// as 4294967295.
        /// </summary>
        public static uint ReadUInt32(this RegistryKey registryKey, string valueName) =>
            unchecked((uint)ReadValue(registryKey, valueName, 0));

        /// <summary>
        /// The uint default is cast to int so it can match the boxed int. For example, 4294967295
        /// becomes -1 and turns back into 4294967295 on return.
        /// </summary>
        public static uint ReadUInt32(this RegistryKey registryKey, string valueName, uint defaultValue) =>
            unchecked((uint)ReadValue(registryKey, valueName, (int)defaultValue));

        public static long ReadInt64(this RegistryKey registryKey, string valueName) =>
            ReadValue(registryKey, valueName, 0L);

        public static long ReadInt64(this RegistryKey registryKey, string valueName, long defaultValue) =>
            ReadValue(registryKey, valueName, defaultValue);

        public static ulong ReadUInt64(this RegistryKey registryKey, string valueName) =>
            unchecked((ulong)ReadValue(registryKey, valueName, 0L));

        public static ulong ReadUInt64(this RegistryKey registryKey, string valueName, ulong defaultValue) =>
            unchecked((ulong)ReadValue(registryKey, valueName, (long)defaultValue));

        /// <summary>
        /// GetValue gives null for an absent value, and ConvertOrDefault then yields the default. A
        /// value of another type, such as a string where an int is asked for, also yields the
        /// default, and so does any exception from the key.
        /// </summary>
        public static T ReadValue<T>(this RegistryKey registryKey, string valueName, T defaultValue)
        {
            try
            {
                return ConvertOrDefault(registryKey.GetValue(valueName), defaultValue);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        public static bool ReadBool(this RegistryKey registryKey, string valueName) =>
            registryKey.ReadBool(valueName, false);

        public static bool ReadBool(this RegistryKey registryKey, string valueName, bool defaultValue)
        {
            try
            {
                // Only a boxed int counts: above zero is true, zero or negative is false. A
                // missing value falls back to defaultValue through 1 or 0.
                return ConvertOrDefault(registryKey.GetValue(valueName), defaultValue ? 1 : 0) > 0;
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        public static void SetValueSafe(this RegistryKey registryKey, string valueName, object value, RegistryValueKind valueKind)
        {
            if (value != null)
            {
                registryKey.SetValue(valueName, value, valueKind);
            }
        }

        private static T ConvertOrDefault<T>(object val, T defaultValue)
        {
            // A null val never matches the type pattern. No conversion is tried, so a stored long
            // does not satisfy a request for an int.
            return val is T arg ? arg : defaultValue;
        }
    }
}
