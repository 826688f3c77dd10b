using System;

namespace Proto.ProtoTransfers
{
    public static class StringExtension
    {
        /// <summary>
        /// Removes suffix once when str ends with it: "LoginManager" gives "Login".
        /// </summary>
        public static string TrimEndEx(this string str, string suffix)
        {
            return str.EndsWith(suffix, StringComparison.Ordinal) ? str.Substring(0, str.Length - suffix.Length) : str;
        }

        public static string TrimStartEx(this string str, string prefix)
        {
            return str.StartsWith(prefix, StringComparison.Ordinal) ? str.Substring(prefix.Length) : str;
        }

        /// <summary>
        /// The first maxLen characters of a name, for narrow labels.
        /// </summary>
        public static string GetUserNameStr(this string userName, int maxLen = 4)
        {
            return userName.Length > maxLen ? userName.Substring(0, maxLen) : userName;
        }

        /// <summary>
        /// Display width of a name: a Chinese (non-ASCII) character counts 2, any other 1.
        /// </summary>
        public static int GetUserNameLen(this string userName)
        {
            var len = 0;
            foreach (var c in userName)
                len += c < 128 ? 1 : 2;
            return len;
        }

        public static float TrimTo2(this float value)
        {
            return (float) Math.Round(value, 2);
        }
    }
}
