/*
 * Sorts the user's joined group ids in place. Ids of groups the user owns come first, and ids
 * ascend within each part. For example, with owned ids {7}, the joined ids 3, 7, 5 become 7, 3, 5.
 */
using Proto.ProtoInterface;
using Proto.ProtoTransfers;

namespace Mahjong.StaticHelpers.Extensions
{
    public static class RedisUserEx
    {
        public static void SortJoinGroupIds(this Proto_RedisUser redisUser)
        {
            redisUser.JoinGroupIds.Sort((a,b) =>
            {
                var isOwnerA = redisUser.OwnerGroupIds.Contains(a);
                var isOwnerB = redisUser.OwnerGroupIds.Contains(b);
                if (isOwnerA != isOwnerB)
                {
                    return isOwnerA ? -1 : 1;
                }
                
                return a >= b ? 1 : -1;

            });
        }
    }
}
