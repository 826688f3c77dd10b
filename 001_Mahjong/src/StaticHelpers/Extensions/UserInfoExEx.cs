/*
 * Returns the stored integer Coin divided by 100, so 1250 becomes 12.5.
 */
using Proto.ProtoInterface;

namespace Mahjong.StaticHelpers.Extensions
{
    public static class UserInfoExEx
    {
        public static float GetRealCoin(this Proto_UserInfoEx userInfoEx)
        {
            return userInfoEx.Coin / 100f;
        }
    }
}
