/*
 * String keys for values kept in local storage. PhoneHelper reads and writes PhoneItemOn,
 * PhoneItemX and PhoneItemY through PlayerPrefs, and it reads PhoneItemOn as an int where 1 means
 * the phone button is shown.
 */
namespace Mahjong.StaticData
{
    public static class ConstLocalKey
    {
        public const string TestModel = "TestModel";
        public const string AutoLogin = "AutoLogin";
        public const string UserName = "UserName";
        public const string Password = "Password";
        public const string IPAddress = "IPAddress";
        public const string AutoSignUp = "AutoSignUp";
        public const string AudioOnPre = "AudioOn";
        public const string AudioVolumePre = "AudioVolume";
        public const string PlaySpeed = "PlaySpeed";
        public const string PhoneVolume = "PhoneVolume";
        public const string PhoneItemOn = "PhoneItemOn";
        /// <summary>
        /// PhoneItemX and PhoneItemY hold the phone button's saved anchored position. A missing
        /// value comes back as -1, and PhoneHelper.Show then centers the button.
        /// </summary>
        public const string PhoneItemX = "PhoneItemX";
        public const string PhoneItemY = "PhoneItemT";
        public static string MTAlert = "MingTangAlert";
        public static string MatchGroupIdPre = "MatchGroupId";
    }
}
