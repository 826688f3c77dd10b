using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Mahjong.StaticHelpers
{
    /// <summary>
    /// A PlayerPrefs string kept encrypted for the device's user (DPAPI), so the prefs file does not
    /// hold it in plain text.
    /// </summary>
    public static class SecretPrefs
    {
        public static void SetString(string key, string value)
        {
            var secret = ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null, DataProtectionScope.CurrentUser);
            PlayerPrefs.SetString(key, Convert.ToBase64String(secret));
        }

        /// <summary>
        /// A value stored before it was encrypted is read as it is; the next SetString encrypts it.
        /// </summary>
        public static string GetString(string key)
        {
            var stored = PlayerPrefs.GetString(key);
            try
            {
                return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(stored), null, DataProtectionScope.CurrentUser));
            }
            catch (Exception)
            {
                return stored;
            }
        }
    }
}
