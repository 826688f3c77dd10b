// A stand-in for the game server: rooms, their seats, joining, leaving, the vote to dismiss, and
// the return of a user who dropped.
using System;
using System.Collections.Generic;
using System.Linq;
using Google.Protobuf;
using Mahjong.CS_Share;
using Mahjong.CS_Share.Statics;
using Proto.ProtoInterface;

namespace MahjongServer
{
    public class Room
    {
        /// <summary>
        /// The whole room: RoomData, and each seat's hand and sign-ups.
        /// </summary>
        public Proto_TotalRoomData Data;

        /// <summary>
        /// The seated users by seat, null for a free seat.
        /// </summary>
        public readonly Account[] Seats = new Account[4];

        /// <summary>
        /// Who agreed to dismiss the room while a vote runs; null when none runs.
        /// </summary>
        public HashSet<Account> Confirms;

        /// <summary>
        /// In a hand: whose last draw came from the end of the wall (after a gang or a fa), the
        /// seconds each seat took, and when the last move was made.
        /// </summary>
        public readonly bool[] Ghh = new bool[4];
        public readonly int[] UseTime = new int[4];
        public DateTime TurnStart;

        public Proto_RoomData RoomData => Data.RoomData;
    }

    public static class Rooms
    {
        /// <summary>
        /// The open rooms by game id.
        /// </summary>
        public static readonly Dictionary<ulong, Room> All = new Dictionary<ulong, Room>();

        static ulong _lastGameId;

        /// <summary>
        /// A seated user's drop is shown to the others; the seat is kept, and a vote to dismiss
        /// no longer waits for that user.
        /// </summary>
        static void Init()
        {
            Accounts.WentOffline += account =>
            {
                var room = Of(account);
                if (room == null)
                    return;
                var seat = Array.IndexOf(room.Seats, account);
                room.RoomData.UserConnects[seat] = false;
                Send(room, InterfaceGene.GeneOutLineRes(seat), account);
                Confirm(room, account);
            };
        }

        /// <summary>
        /// A new empty room with a new game id and a free 6-digit room number.
        /// </summary>
        public static Room Open(ulong owner, Proto_RoomConfig config, Proto_RoomType roomType, Proto_CoinType coinType)
        {
            uint roomId;
            do roomId = (uint) Program.Random.Next(100000, 1000000);
            while (All.Values.Any(r => r.RoomData.RoomId == roomId));
            var room = new Room {Data = InterfaceEntityGene.GeneTotalRoomData(++_lastGameId, roomType, coinType, config.Clone(), roomId, owner, new List<int>[0], 0)};
            All[_lastGameId] = room;
            return room;
        }

        /// <summary>
        /// Puts the user in the first free seat and tells the others; returns the seat.
        /// </summary>
        public static int Seat(Room room, Account account)
        {
            var seat = Array.IndexOf(room.Seats, null);
            if (seat < 0)
                throw new ServerError("房间已满");
            room.Seats[seat] = account;
            room.RoomData.RoomUsers[seat] = account.User;
            room.RoomData.UserConnects[seat] = account.Online;
            account.JoinedGameId = room.RoomData.GameId;
            Accounts.OnStateChanged(account);
            Send(room, InterfaceGene.GeneOtherJoinRoomRes(account.User, seat), account);
            return seat;
        }

        /// <summary>
        /// The room as the seat may see it: its own hand and sign-ups, no other hand, the wall face down.
        /// </summary>
        public static Proto_SelfRoomData ViewFor(Room room, int seat)
        {
            var view = InterfaceEntityGene.GeneSelfRoomData(Play.Seen(room.RoomData), seat);
            view.SelfNUsing.AddRange(room.Data.NUsing[seat].Sint32);
            view.SelfSignUp.AddRange(room.Data.SignUp[seat].Sint32);
            return view;
        }

        /// <summary>
        /// The room the user is seated in, or null.
        /// </summary>
        public static Room Of(Account account)
        {
            return All.TryGetValue(account.JoinedGameId, out var room) ? room : null;
        }

        /// <summary>
        /// Ends the room: everyone in it is out.
        /// </summary>
        public static void Close(Room room)
        {
            All.Remove(room.RoomData.GameId);
            foreach (var account in room.Seats.Where(a => a != null))
            {
                account.JoinedGameId = 0;
                Accounts.OnStateChanged(account);
            }
        }

        /// <summary>
        /// Pushes to every seated user online but the one given.
        /// </summary>
        public static void Send(Room room, IMessage msg, Account except = null)
        {
            foreach (var account in room.Seats.Where(a => a != null && a != except))
                account.Send(msg);
        }

        /// <summary>
        /// The sender's room; a request from outside any room is refused.
        /// </summary>
        public static Room RoomOf(Session session)
        {
            return Of(session.Account) ?? throw new ServerError(null, Proto_ErrorIds.RoomDismissed);
        }

        static IMessage Handle(Proto_SaveRoomConfigReq req)
        {
            var account = Accounts.Of(req.MsgReqInfo);
            if (!req.RoomConfig.CheckValid())
                throw new ServerError("房间设置不合法");
            account.RoomConfig = req.RoomConfig;
            return InterfaceGene.GeneSaveRoomConfigRes();
        }

        /// <summary>
        /// A room with the user's saved config; a user already in a room gets that one.
        /// </summary>
        static IMessage Handle(Proto_CreateRoomReq req)
        {
            var account = Accounts.Of(req.MsgReqInfo);
            if (account.JoinedGameId == 0)
                Seat(Open(account.UserId, account.RoomConfig, Proto_RoomType.Friend, Proto_CoinType.Free), account);
            return InterfaceGene.GeneCreateRoomRes(account.JoinedGameId);
        }

        /// <summary>
        /// Into the user's room, after creating it or coming back: the others see the seat taken again.
        /// </summary>
        static void Handle(Session session, Proto_ReturnRoomReq req)
        {
            var room = RoomOf(session);
            var seat = Array.IndexOf(room.Seats, session.Account);
            room.RoomData.UserConnects[seat] = true;
            Send(room, InterfaceGene.GeneOtherJoinRoomRes(session.Account.User, seat), session.Account);
            session.Send(InterfaceGene.GeneJoinRoomRes(ViewFor(room, seat)));
        }

        static void Handle(Session session, Proto_JoinRoomReq req)
        {
            var room = All.Values.FirstOrDefault(r => r.RoomData.RoomId == req.RoomId) ?? throw new ServerError("房间不存在");
            session.Send(InterfaceGene.GeneJoinRoomRes(ViewFor(room, Seat(room, session.Account))));
        }

        static void Handle(Session session, Proto_LeaveRoomReq req)
        {
            var room = RoomOf(session);
            if (room.RoomData.IsStart || room.RoomData.Owner == session.Account.UserId)
                throw new ServerError("房主或游戏开始后不能退出，只能解散");
            var seat = Array.IndexOf(room.Seats, session.Account);
            Send(room, InterfaceGene.GeneLeaveRoomRes(seat));
            room.Seats[seat] = null;
            room.RoomData.RoomUsers[seat] = new Proto_User();
            room.RoomData.UserConnects[seat] = false;
            room.RoomData.ReadyPlayer[seat] = false;
            session.Account.JoinedGameId = 0;
            Accounts.OnStateChanged(session.Account);
        }

        /// <summary>
        /// Starts the vote: the proposer agrees, the others are asked.
        /// </summary>
        static void Handle(Session session, Proto_DeleteRoomReq req)
        {
            var room = RoomOf(session);
            if (!room.RoomData.IsStart && room.RoomData.Owner != session.Account.UserId)
                throw new ServerError("游戏开始前只有房主能解散房间");
            room.Confirms = new HashSet<Account>();
            Send(room, InterfaceGene.GeneTryDeleteRes(Array.IndexOf(room.Seats, session.Account)), session.Account);
            Confirm(room, session.Account);
        }

        static void Handle(Session session, Proto_ConfirmDeleteReq req)
        {
            Confirm(RoomOf(session), session.Account);
        }

        /// <summary>
        /// Once everyone online agreed, the room is dismissed.
        /// </summary>
        static void Confirm(Room room, Account account)
        {
            if (room.Confirms == null)
                return;
            room.Confirms.Add(account);
            if (room.Seats.All(a => a == null || !a.Online || room.Confirms.Contains(a)))
            {
                Send(room, InterfaceGene.GeneConfirmDeleteRes(room.RoomData.GameId));
                Close(room);
            }
        }

        /// <summary>
        /// One refusal ends the vote; the others are told who refused.
        /// </summary>
        static void Handle(Session session, Proto_CancelDeleteReq req)
        {
            var room = RoomOf(session);
            room.Confirms = null;
            Send(room, InterfaceGene.GeneCancelDeleteRes(Array.IndexOf(room.Seats, session.Account)), session.Account);
        }
    }
}
