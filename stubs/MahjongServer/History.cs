// A stand-in for the game server: the finished games and each user's list of them.
using System;
using System.Collections.Generic;
using System.Linq;
using Google.Protobuf;
using Mahjong.CS_Share;
using Proto.ProtoInterface;

namespace MahjongServer
{
    public static class History
    {
        /// <summary>
        /// The finished games by game id: their players, config and the record of each hand.
        /// </summary>
        static readonly Dictionary<ulong, Proto_RoomData> Games = new Dictionary<ulong, Proto_RoomData>();

        /// <summary>
        /// Every person's entry for each game they finished.
        /// </summary>
        static readonly List<Proto_UserGame> UserGames = new List<Proto_UserGame>();

        /// <summary>
        /// At the end of a game: the game is kept and each person in it gets an entry with their goal.
        /// </summary>
        public static void Record(Room room)
        {
            var roomData = room.RoomData;
            Games[roomData.GameId] = roomData;
            var names = roomData.RoomUsers.Select(u => u.UserName).ToArray();
            for (var seat = 0; seat < room.Seats.Length; seat++)
                if (!(room.Seats[seat] is StandIn))
                    UserGames.Add(InterfaceEntityGene.GeneUserGame(room.Seats[seat].UserId, roomData.GameId, roomData.RoomId, roomData.CurPlayTimes,
                        roomData.HuInfoPerTime.Sum(h => h.HuGoals[seat]), names, DateTime.Now));
        }

        static IMessage Handle(Proto_GetRankHistoryReq req)
        {
            var account = Accounts.Of(req.MsgReqInfo);
            return InterfaceGene.GeneGetRankHistoryRes(UserGames.Where(g => g.UserId == account.UserId));
        }

        static IMessage Handle(Proto_GetGameInfoReq req)
        {
            Accounts.Of(req.MsgReqInfo);
            if (!Games.TryGetValue(req.GameId, out var game))
                throw new ServerError("对局不存在");
            return InterfaceGene.GeneGetGameInfoRes(game.GameId, game.RoomUsers, game.RoomConfig, game.HuInfoPerTime);
        }
    }
}
