/*
 * Converts between the plain user message and its Redis variant. ToUser keeps only id, name and
 * gender. ToRedisUser copies those fields, sets the token, and appends the owner and joined group
 * ids, skipping either list when it is null.
 */
using System.Collections.Generic;
using Proto.ProtoInterface;

namespace Mahjong.CS_Share {
	public static class InterfaceEntityEx
	{
		public static Proto_User ToUser( this Proto_RedisUser redisUser )
		{
			return new Proto_User
			       {
				       UserId   = redisUser.UserId,
				       UserName = redisUser.UserName,
				       Gender   = redisUser.Gender,
			       };
		}

		public static Proto_RedisUser ToRedisUser( this Proto_User redisUser, string token,
			IEnumerable<ulong> joinGroupIds, IEnumerable<ulong> ownerGroupIds )
		{
			var q = new Proto_RedisUser()
			        {
				        UserId   = redisUser.UserId,
				        UserName = redisUser.UserName,
				        Gender   = redisUser.Gender,
				        Token    = token,
			        };
			if ( ownerGroupIds != null ) q.OwnerGroupIds.AddRange( ownerGroupIds );

			if ( joinGroupIds  != null ) q.JoinGroupIds.AddRange( joinGroupIds );

			return q;
		}
	}
}
