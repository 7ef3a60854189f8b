using System;
using Evritra.Voice.Common;
using Microsoft.Win32;

namespace SeldeVia.Common
{
    /// <summary>
    /// Reads values under one registry hive, named as in "LOCAL_MACHINE" or "CURRENT_USER".
    /// </summary>
    public class RegistryHelper
    {
        private static readonly string ClassName = nameof(RegistryHelper);

        private readonly string _hiveName;

        public RegistryHelper(string hiveName)
        {
            _hiveName = hiveName;
        }

        /// <summary>
        /// Returns the value as text, or defaultValue when the hive, key or value is missing or
        /// cannot be read.
        /// </summary>
        public string GetRegVal(string subKey, string valueName, string defaultValue)
        {
            try
            {
                // "LOCAL_MACHINE" names RegistryHive.LocalMachine, "CURRENT_USER" CurrentUser.
                var hive = (RegistryHive) Enum.Parse(typeof(RegistryHive), _hiveName.Replace("_", ""), true);
                using (var baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
                using (var key = baseKey.OpenSubKey(subKey))
                {
                    return key?.GetValue(valueName)?.ToString() ?? defaultValue;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, nameof(GetRegVal), $"Failed for {ex.Message}");
            }

            return defaultValue;
        }
    }
}
