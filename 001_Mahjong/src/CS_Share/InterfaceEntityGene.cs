/*
 * Builds protobuf messages for game records, room state, test results, users and win info from
 * plain values. GeneTotalRoomData wraps GeneRoomData. Both pre-fill their per-seat repeated fields
 * with four entries, so later code can index them by seat number 0 to 3. Scalars are set through
 * object initializers and lists through AddRange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Proto.ProtoInterface;

namespace Mahjong.CS_Share {
	public static class InterfaceEntityGene
	{
		public static Proto_UserGame GeneUserGame( ulong  userId, ulong gameId, uint roomId, int playTimes,
			int       selfGoal, string[] userNames,
			DateTime  dateTime )
		{
			var o = new Proto_UserGame
			        {
				        UserId    = userId,
				        GameId    = gameId,
				        RoomId    = roomId,
				        PlayTimes = playTimes,
				        SelfGoal  = selfGoal,
				        DateTime  = dateTime.Ticks,
			        };
			o.UserNames.AddRange( userNames );
			return o;
		}

		public static Proto_TotalRoomData GeneTotalRoomData( ulong gameId, Proto_RoomType roomType,
			Proto_CoinType coinType, Proto_RoomConfig roomConfig, uint roomId, ulong owner,
			List<int>[]    unUsed, int           timeInterval )
		{
			var o = new Proto_TotalRoomData
			        {
				        RoomData = GeneRoomData( gameId, roomType, coinType,
					        roomConfig, roomId,  owner,
					        unUsed,     timeInterval ),
			        };
			// Adds one empty array per seat for NUsing and SignUp, matching the four seats
			// GeneRoomData sets up.
			for ( int i = 0; i < 4; i++ )
			{
				o.NUsing.Add( new _Arr_sint32() );
				o.SignUp.Add( new _Arr_sint32() );
			}

			return o;
		}

		public static Proto_TestInfo GeneTestInfo( List<int> realNormals, List<int> unNormals, int rascal, bool canHu, List<Proto_HuItems> huItems, bool right)
		{
			// Scalars are set in the initializer and the three lists are appended afterwards,
			// because protobuf repeated fields are get-only properties.
			Proto_TestInfo o = new Proto_TestInfo() { Rascal = rascal , CanHu = canHu, Right = right};
			o.RealNormals.AddRange( realNormals );
			o.UnNormals.AddRange( unNormals );
			o.HuItems.AddRange( huItems );
			return o;
		}

		public static Proto_RoomData GeneRoomData( ulong gameId, 
			Proto_RoomType                               roomType, 
			Proto_CoinType                               coinType, 
			Proto_RoomConfig                             roomConfig,
			uint                                         roomId, 
			ulong owner, List<int>[] unUsed, int timeInterval )
		{
			// Both counters start from this one constant, so a new room begins with them equal.
			const int myConst = 136;
			var o = new Proto_RoomData
			        {
				        GameId       = gameId,
				        RoomType     = roomType,
				        CoinType     = coinType,
				        RoomConfig   = roomConfig,
				        RoomId       = roomId,
				        Owner        = owner,
				        TimeInterval = timeInterval,
				        CurCount     = myConst,
				        TotalCount   = myConst,
			        };
			// Each inner list of unUsed becomes one _Arr_sint32, in the same order. unUsed must
			// not be null, since both Select and Length are used on it.
			o.UnUsed.AddRange( unUsed.Select( s =>
			                                  {
				                                  var arr = new _Arr_sint32();
				                                  arr.Sint32.AddRange( s );
				                                  return arr;
			                                  } ) );
			// Gives every per-seat list four entries. With an unUsed of length 2, UnUsed gets its
			// two copied arrays first and then empty ones at i = 2 and 3, ending with four. An
			// unUsed longer than four is kept whole.
			for ( int i = 0; i < 4; i++ )
			{
				o.ReadyPlayer.Add( false );
				o.PenTimes.Add( 0 );
				o.UserConnects.Add( false );
				o.Used.Add( new _Arr_sint32() );
				o.UnNUsing.Add( new _Arr_sint32() );
				// UnUsed already holds the seats copied from unUsed; only the missing ones are added.
				if ( i >= unUsed.Length ) o.UnUsed.Add( new _Arr_sint32() );
				o.FaCount.Add( 0 );
				o.RoomUsers.Add( new Proto_User() );
			}

			return o;
		}

		/// <summary>
		/// Pairs the room data with the seat index of the player it is built for.
		/// </summary>
		public static Proto_SelfRoomData GeneSelfRoomData( Proto_RoomData roomData, int selfIndex )
		{
			return new Proto_SelfRoomData
			       {
				       RoomData  = roomData,
				       SelfIndex = selfIndex,
			       };
		}

		public static Proto_User GeneUser( ulong userId, string userName, Proto_Gender gender )
		{
			return new Proto_User
			       {
				       UserId   = userId,
				       UserName = userName,
				       Gender   = gender,
			       };
		}

		/// <summary>
		/// 生成redisUser，不需要的就不传
		/// </summary>
		public static Proto_RedisUser GeneRedisUser( ulong userId, string userName, Proto_Gender gender, 
			string                                          token, IEnumerable<ulong> ownerGroupIds, 
			IEnumerable<ulong>                              joinGroupIds )
		{
			Proto_RedisUser redisUser = new Proto_RedisUser()
			                            {
				                            UserId   = userId,
				                            UserName = userName,
				                            Gender   = gender,
			                            };
			// A null or empty token leaves Token at its default instead of assigning it.
			if ( !string.IsNullOrEmpty( token ) ) redisUser.Token = token;

			if ( ownerGroupIds != null ) redisUser.OwnerGroupIds.AddRange( ownerGroupIds );

			if ( joinGroupIds != null ) redisUser.JoinGroupIds.AddRange( joinGroupIds );

			return redisUser;
		}

		/// <summary>
		/// Works as an extension on a win result: it copies the winner's index and the item, goal
		/// and tile lists from huRes, then adds the caller's round values and the useTime sequence.
		/// </summary>
		public static Proto_HuInfo GeneHuInfo(this Proto_HuRes huRes,
			int                                            dealer, int huTimes, int rascal,
			int                                            playTime, IEnumerable<int> useTime )
		{
			Proto_HuInfo huInfo = new Proto_HuInfo()
			                      {
				                      Dealer      = dealer,
				                      HuTimes     = huTimes,
				                      Rascal      = rascal,
				                      PlayTime    = playTime,
				                      HuUserIndex = huRes.HuUserIndex,
			                      };
			huInfo.HuItems.AddRange( huRes.HuItems );
			huInfo.HuGoals.AddRange( huRes.HuGoals );
			huInfo.Normals.AddRange( huRes.Normals );
			huInfo.UnNormals.AddRange( huRes.UnNormals );
			huInfo.UseTime.AddRange( useTime );
			return huInfo;
		}
	}
}
