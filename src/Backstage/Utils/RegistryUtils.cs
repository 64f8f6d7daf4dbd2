/*
 * Reads and writes named values under HKEY_CURRENT_USER subkeys. The generic read reports whether
 * the value exists. The write stores a DWORD and never overwrites a value that is already present.
 */
using Microsoft.Win32;
using System;
using System.Linq;

namespace Box.Backstage.Utils
{
    /// <summary>
    /// Miscellaneous utilities for the Win32 registry.
    /// </summary>
    internal static class RegistryUtils
    {
        /// <summary>
        /// Returns false and leaves value at default(T) when either the subkey or the named value
        /// is absent.
        /// </summary>
        internal static bool GetCurrentUserSubKeyValue<T>(string subKeyName, string name, out T value)
        {
            value = default(T);
            object valueTemp = null;

            using (RegistryKey subKey = Registry.CurrentUser.OpenSubKey(subKeyName))
            {
                if (subKey != null)
                {
                    valueTemp = subKey.GetValue(name);
                    subKey.Close();
                }
            }

            if (valueTemp != null)
            {
                // An unboxing cast, so T must match the stored type exactly: a DWORD comes back as
                // a boxed int, and reading it with T = long or string throws InvalidCastException.
                value = (T)valueTemp;
            }

            return valueTemp != null;
        }

        internal static void SetCurrentUserSubKeyValue(string subKeyName, string name, int value)
        {
            using (RegistryKey subKey = Registry.CurrentUser.CreateSubKey(subKeyName))
            {
                if (subKey != null)
                {
                    // The name is matched case-insensitively, so an existing value differing only
                    // in case is kept as is.
                    if (!subKey.GetValueNames().Contains(name, StringComparer.OrdinalIgnoreCase))
                    {
                        subKey.SetValue(name, value, RegistryValueKind.DWord);
                    }
                    subKey.Close();
                }
            }
        }
    }
}
