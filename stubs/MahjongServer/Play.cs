// A stand-in for the game server: the game in a room: ready, the wall, the deal, turns, claims,
// gang, fa, sign-ups, hu, the draw, the end of the game, and the stand-in players who take the
// free seats.
using System;
using System.Collections.Generic;
using System.Linq;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Mahjong.CS_Share;
using Mahjong.CS_Share.Enums;
using Mahjong.CS_Share.HuPaiHelpers;
using Mahjong.CS_Share.Statics;
using Proto.ProtoInterface;
using Proto.ProtoTransfers;

namespace MahjongServer
{
    /// <summary>
    /// A stand-in player: an account of the server with no link. It is ready at once, plays the
    /// tile it draws, passes on every claim and declares a win when its draw makes one.
    /// </summary>
    public class StandIn : Account
    {
        public StandIn(int seat)
        {
            RedisUser = InterfaceEntityGene.GeneRedisUser((ulong) seat + 1, "电脑" + seat, Proto_Gender.Boy, null, null, null);
        }
    }

    public static class Play
    {
        /// <summary>
        /// The 136 tiles of a wall, four of each.
        /// </summary>
        static readonly int[] Tiles = (from type in Enumerable.Range(1, 5)
            from num in Enumerable.Range(1, MjConst.MjIndexLength[type])
            from copy in Enumerable.Range(0, 4)
            select type * 10 + num).ToArray();

        /// <summary>
        /// The room as a seat may see it: the wall face down but for the revealed tile and the
        /// gaps. A wall not laid yet (before a hand) is seen whole, as the client lays it.
        /// </summary>
        public static Proto_RoomData Seen(Proto_RoomData roomData)
        {
            var seen = roomData.Clone();
            foreach (var wall in seen.UnUsed)
            {
                if (wall.Sint32.Count == 0)
                    wall.Sint32.AddRange(Enumerable.Repeat(1, seen.TotalCount / MjConst.USER_COUNTS));
                for (var i = 0; i < wall.Sint32.Count; i++)
                    if (wall.Sint32[i].GetMjUnUsedType() == UnUsedType.UnKnow)
                        wall.Sint32[i] = 1;
            }
            return seen;
        }

        static RepeatedField<int> Hand(Room room, int seat) => room.Data.NUsing[seat].Sint32;

        static int SeatOf(Room room, Session session) => Array.IndexOf(room.Seats, session.Account);

        /// <summary>
        /// Sends each seat its own copy of a reply: the seat that drew sees the tile, the others 0.
        /// </summary>
        static void Tell(Room room, int drawer, int tile, Func<int, IMessage> gene)
        {
            for (var seat = 0; seat < MjConst.USER_COUNTS; seat++)
                room.Seats[seat]?.Send(gene(seat == drawer ? tile : 0));
        }

        /// <summary>
        /// The seconds since the last move count to the seat that moves now.
        /// </summary>
        static void Spend(Room room, int seat)
        {
            room.UseTime[seat] += (int) (DateTime.Now - room.TurnStart).TotalSeconds;
            room.TurnStart = DateTime.Now;
        }

        static void CheckTurn(Room room, bool isTurn)
        {
            if (!room.RoomData.IsStart || room.RoomData.HuPause || !isTurn)
                throw new ServerError("还没轮到你");
        }

        static bool IsTurn(Room room, int seat) => room.RoomData.CurPlayer.Count == 1 && room.RoomData.CurPlayer[0] == seat;

        /// <summary>
        /// A seat after the first in CurPlayer may claim the discard.
        /// </summary>
        static bool IsClaim(Room room, int seat) => room.RoomData.CurPlayer.LastIndexOfEx(seat) > 0;

        static bool IsFaOrRascal(Room room, int tile)
        {
            var show = tile.ToShowNum(room.RoomData.Rascal);
            return show == MjConst.RascalNum || show == MjConst.ShowFaNum;
        }

        /// <summary>
        /// Takes tiles out of the hand; as on the client, a tile that leaves the hand is no longer
        /// declared.
        /// </summary>
        static void Take(Room room, int seat, int tile, int count)
        {
            for (var i = 0; i < count; i++)
                Hand(room, seat).Remove(tile);
            room.Data.SignUp[seat].Sint32.Remove(tile);
        }

        static void Handle(Session session, Proto_ReadyToStartReq req)
        {
            var room = Rooms.Of(session.Account);
            // The hu dialog of the last hand sends this after the game is over and the room gone.
            if (room == null)
            {
                session.Send(InterfaceGene.GeneTcpAlertTextRes(Proto_ErrorIds.NoError, "本局游戏已结束"));
                return;
            }
            var roomData = room.RoomData;
            if (roomData.IsStart && !roomData.HuPause)
                throw new ServerError("游戏已经开始");
            Ready(room, SeatOf(room, session));
            if (room.Seats.Where((a, seat) => a != null && !(a is StandIn) && !roomData.ReadyPlayer[seat]).Any())
                return;
            // Every person is ready: stand-in players take the free seats and are ready at once.
            for (var seat = 0; seat < MjConst.USER_COUNTS; seat++)
            {
                if (room.Seats[seat] == null)
                {
                    Rooms.Seat(room, new StandIn(seat));
                    roomData.UserConnects[seat] = true;
                }
                if (!roomData.ReadyPlayer[seat])
                    Ready(room, seat);
            }
            Start(room);
        }

        static void Ready(Room room, int seat)
        {
            room.RoomData.ReadyPlayer[seat] = true;
            Rooms.Send(room, InterfaceGene.GeneReadyToStartRes(seat));
        }

        static void Handle(Session session, Proto_CancelReadyReq req)
        {
            var room = Rooms.RoomOf(session);
            if (room.RoomData.IsStart)
                throw new ServerError("游戏已经开始");
            var seat = SeatOf(room, session);
            room.RoomData.ReadyPlayer[seat] = false;
            Rooms.Send(room, InterfaceGene.GeneCancelReadyRes(seat));
        }

        /// <summary>
        /// A new hand: a shuffled wall (or the --deck one) laid out from the dice as the client lays
        /// it: the revealed tile at the rascal's place, the others in the order PopNextOne reaches
        /// them. Then the deal as the client pops it: the dealer's 14, then 13 to each seat after.
        /// </summary>
        static void Start(Room room)
        {
            var roomData = room.RoomData;
            roomData.IsStart = true;
            roomData.HuPause = false;
            roomData.Rdm1 = Program.Random.Next(1, 7);
            roomData.Rdm2 = Program.Random.Next(1, 7);
            var tiles = (Program.Deck ?? new int[0]).ToList();
            var rest = Tiles.ToList();
            tiles.ForEach(t => rest.Remove(t));
            tiles.AddRange(rest.OrderBy(t => Program.Random.Next()));

            roomData.NextPos = roomData.GeneStartPos();
            roomData.LastPos = roomData.GenePrePos(roomData.NextPos);
            roomData.RascalPos = roomData.GeneRascalPos();
            roomData.Rascal = MjConst.GeneNextItemNum(tiles[0]);
            foreach (var wall in roomData.UnUsed)
                wall.Sint32.AddRange(new int[roomData.TotalCount / MjConst.USER_COUNTS]);
            var pos = roomData.RascalPos;
            roomData.UnUsed[pos / 100].Sint32[pos % 100] = tiles[0] * 10 + (int) UnUsedType.Know;
            pos = roomData.NextPos;
            foreach (var tile in tiles.Skip(1))
            {
                if (pos == roomData.RascalPos)
                    pos = roomData.GeneNextPos(pos);
                roomData.UnUsed[pos / 100].Sint32[pos % 100] = tile * 10 + (int) UnUsedType.UnKnow;
                pos = roomData.GeneNextPos(pos);
            }
            roomData.CurCount--;
            for (var i = 0; i < 53; i++)
                Hand(room, (roomData.CurDealer + (i < 14 ? 0 : (i - 1) / 13)) % MjConst.USER_COUNTS).Add(roomData.PopNextOne());

            roomData.CurPlayer.Add(roomData.CurDealer);
            for (var seat = 0; seat < MjConst.USER_COUNTS; seat++)
                room.Seats[seat].Send(InterfaceGene.GeneStartGameRes(roomData.Rdm1, roomData.Rdm2, roomData.Rascal, Hand(room, seat), 0));
            room.TurnStart = DateTime.Now;
            StandInMoves(room);
        }

        static void Handle(Session session, Proto_PlayOneReq req)
        {
            var room = Rooms.RoomOf(session);
            var seat = SeatOf(room, session);
            CheckTurn(room, IsTurn(room, seat));
            if (!Hand(room, seat).Contains(req.ItemNum))
                throw new ServerError("手里没有这张牌");
            PlayOne(room, seat, req.ItemNum, req.ItemIndex, req.InsertIndex);
        }

        /// <summary>
        /// The discard goes to the seat's pile. The persons whose hand can pen it (a pair of it, pens
        /// left) are asked in CurPlayer after the next seat; stand-in players pass on every claim,
        /// so they are not asked. With nobody to ask, the next seat draws.
        /// </summary>
        static void PlayOne(Room room, int seat, int tile, int index, int insert)
        {
            var roomData = room.RoomData;
            Spend(room, seat);
            Take(room, seat, tile, 1);
            roomData.Used[seat].Sint32.Add(tile);
            room.Ghh[seat] = false;
            roomData.CurPlayer.Clear();
            roomData.CurPlayer.Add((seat + 1) % MjConst.USER_COUNTS);
            roomData.CurPlayer.AddRange(Enumerable.Range(0, MjConst.USER_COUNTS).Where(s => s != seat && room.Seats[s].Online
                && Hand(room, s).Count(t => t == tile) >= 2 && roomData.CanPenGang(s) && !IsFaOrRascal(room, tile)));
            var drawn = Draw(room);
            Tell(room, roomData.CurPlayer.FirstOrDefault(), drawn,
                t => InterfaceGene.GenePlayOneRes(tile, index, insert, seat, roomData.CurPlayer, roomData.CurCount, t, 0));
            Next(room);
        }

        /// <summary>
        /// When nobody is asked to claim, the next seat draws from the front of the wall; with the
        /// wall used up nobody does.
        /// </summary>
        static int Draw(Room room)
        {
            var roomData = room.RoomData;
            if (roomData.CurPlayer.Count != 1)
                return 0;
            if (roomData.CurCount == 0)
            {
                roomData.CurPlayer.Clear();
                return 0;
            }
            var tile = roomData.PopNextOne();
            Hand(room, roomData.CurPlayer[0]).Add(tile);
            return tile;
        }

        /// <summary>
        /// A replacement from the end of the wall, after a gang or a fa.
        /// </summary>
        static int Replace(Room room, int seat)
        {
            var tile = room.RoomData.PopLastOne();
            Hand(room, seat).Add(tile);
            room.Ghh[seat] = true;
            return tile;
        }

        /// <summary>
        /// After a draw: a used-up wall is a drawn hand; otherwise a stand-in player's turn is
        /// played.
        /// </summary>
        static void Next(Room room)
        {
            if (room.RoomData.CurPlayer.Count == 0)
                CardHu(room);
            else
                StandInMoves(room);
        }

        static void CardHu(Room room)
        {
            Rooms.Send(room, InterfaceGene.GeneCardHuRes());
            EndHand(room);
        }

        /// <summary>
        /// A stand-in player whose turn it is declares a win when its hand wins, as the Hu button
        /// would show, and otherwise plays the tile it drew (the last of its hand).
        /// </summary>
        static void StandInMoves(Room room)
        {
            var roomData = room.RoomData;
            var seat = roomData.CurPlayer[0];
            if (!IsTurn(room, seat) || !(room.Seats[seat] is StandIn))
                return;
            var hand = Hand(room, seat);
            var rascal = roomData.Rascal;
            if (ComputeHu.Compute(hand.Select(t => t.ToShowNum(rascal)).ToList(), roomData.UnNUsing[seat].Sint32.ToList(), hand.Last().ToShowNum(rascal),
                    rascal, out var huType, out var huItems, out var result) && huItems.Any(roomData.RoomConfig.CanHuItems.Contains) && Hu(room, seat, result, huType))
                return;
            PlayOne(room, seat, hand.Last(), hand.Count - 1, -1);
        }

        static void Handle(Session session, Proto_PassReq req)
        {
            var room = Rooms.RoomOf(session);
            var seat = SeatOf(room, session);
            CheckTurn(room, IsClaim(room, seat));
            var roomData = room.RoomData;
            Spend(room, seat);
            roomData.CurPlayer.RemoveAt(roomData.CurPlayer.LastIndexOfEx(seat));
            var drawn = Draw(room);
            Tell(room, roomData.CurPlayer.FirstOrDefault(), drawn, t => InterfaceGene.GenePassRes(roomData.CurPlayer, t, 0));
            Next(room);
        }

        /// <summary>
        /// Claims the last discard: the discarder is the seat before the one that was to draw.
        /// </summary>
        static void Claim(Room room, int seat, int count, PenGangType type)
        {
            var roomData = room.RoomData;
            var from = (roomData.CurPlayer[0] + 3) % MjConst.USER_COUNTS;
            var tile = roomData.Used[from].Sint32.Last();
            if (Hand(room, seat).Count(t => t == tile) < count)
                throw new ServerError("手里的牌不够");
            Spend(room, seat);
            Take(room, seat, tile, count);
            roomData.Used[from].Sint32.RemoveLastEx();
            roomData.UnNUsing[seat].Sint32.Add(tile * 100 + (int) type * 10 + from);
            roomData.PenTimes[seat]++;
            if (!roomData.CanPenGang(seat))
                room.Data.SignUp[seat].Sint32.Clear();
            roomData.CurPlayer.Clear();
            roomData.CurPlayer.Add(seat);
        }

        static void Handle(Session session, Proto_PenReq req)
        {
            var room = Rooms.RoomOf(session);
            var seat = SeatOf(room, session);
            CheckTurn(room, IsClaim(room, seat));
            Claim(room, seat, 2, PenGangType.Pen);
            Rooms.Send(room, InterfaceGene.GenePenRes(seat, req.PenIndex, 0));
        }

        /// <summary>
        /// On a discard (three in hand), concealed (four in hand) or added to an earlier pen (the
        /// fourth in hand); the last two at any time of the hand, as the client offers them. The
        /// replacement comes from the end of the wall; with none left the hand is drawn.
        /// </summary>
        static void Handle(Session session, Proto_GangReq req)
        {
            var room = Rooms.RoomOf(session);
            var seat = SeatOf(room, session);
            var tile = req.GangNum;
            var melds = room.RoomData.UnNUsing[seat].Sint32;
            CheckTurn(room, req.GangType != Proto_GangType.GangOther || IsClaim(room, seat));
            if (room.RoomData.CurCount == 0)
            {
                CardHu(room);
                return;
            }
            switch (req.GangType)
            {
                case Proto_GangType.GangOther:
                    Claim(room, seat, 3, PenGangType.MingGang);
                    tile = melds.Last() / 100;
                    break;
                case Proto_GangType.AnGang when Hand(room, seat).Count(t => t == tile) == 4 && !IsFaOrRascal(room, tile):
                    Spend(room, seat);
                    Take(room, seat, tile, 4);
                    melds.Add(tile * 100 + (int) PenGangType.AnGang * 10);
                    break;
                case Proto_GangType.GangSelf when Hand(room, seat).Contains(tile) && melds.Any(m => m / 10 == tile * 10 + (int) PenGangType.Pen):
                    Spend(room, seat);
                    Take(room, seat, tile, 1);
                    // Written as the client's UsingItem writes it, with the seat's own index.
                    melds[melds.IndexOfEx(m => m / 100 == tile)] = tile * 100 + (int) PenGangType.MingGang * 10 + seat;
                    break;
                default:
                    throw new ServerError("不能杠这张牌");
            }
            var drawn = Replace(room, seat);
            Tell(room, seat, drawn, t => InterfaceGene.GeneGangRes(seat, req.GangType, true, tile, t, req.GanIndex, req.InsertIndex, 0));
        }

        /// <summary>
        /// The fa tile (shown as 99) is set aside, at any time of the hand, for a replacement from the
        /// end of the wall; with none left the hand is drawn.
        /// </summary>
        static void Handle(Session session, Proto_FaReq req)
        {
            var room = Rooms.RoomOf(session);
            var seat = SeatOf(room, session);
            var fa = MjConst.GetRealFa(room.RoomData.Rascal);
            CheckTurn(room, true);
            if (!Hand(room, seat).Contains(fa))
                throw new ServerError("手里没有发");
            if (room.RoomData.CurCount == 0)
            {
                CardHu(room);
                return;
            }
            Take(room, seat, fa, 1);
            room.RoomData.FaCount[seat]++;
            var drawn = Replace(room, seat);
            Tell(room, seat, drawn, t => InterfaceGene.GeneFaRes(seat, t, true, req.FaIndex, req.InsertIndex));
        }

        static void Handle(Session session, Proto_SignUpReq req)
        {
            var room = Rooms.RoomOf(session);
            var signUp = room.Data.SignUp[SeatOf(room, session)].Sint32;
            signUp.AddRange(req.Items.Distinct().Where(t => !signUp.Contains(t)).ToList());
            session.Send(InterfaceGene.GeneSignUpRes(signUp.ToList()));
        }

        static void Handle(Session session, Proto_UnSignUpReq req)
        {
            var room = Rooms.RoomOf(session);
            var signUp = room.Data.SignUp[SeatOf(room, session)].Sint32;
            foreach (var tile in req.Items)
                signUp.Remove(tile);
            session.Send(InterfaceGene.GeneUnSignUpRes(signUp));
        }

        static void Handle(Session session, Proto_HuReq req)
        {
            var room = Rooms.RoomOf(session);
            var seat = SeatOf(room, session);
            CheckTurn(room, IsTurn(room, seat));
            if (!Hu(room, seat, req.Normals.ToList(), req.HuType))
                session.Send(InterfaceGene.GeneTcpMsgBoxRes("胡牌", "这手牌不能胡"));
        }

        /// <summary>
        /// The arranged tiles are checked against the seat's hand with the shared CheckHu; a win the
        /// room's config allows ends the hand. Its goal is each item's goal (with Hu, and Zhuang for
        /// the dealer), doubled once for each item the config doubles, as HuDialog adds it up; the
        /// winner gets it from each of the three others.
        /// </summary>
        static bool Hu(Room room, int seat, List<int> result, Proto_HuType huType)
        {
            var roomData = room.RoomData;
            var config = roomData.RoomConfig;
            var hand = Hand(room, seat);
            if (!CheckHu.Check(result.ToList(), hand.ToList(), roomData.UnNUsing[seat].Sint32.ToList(), hand.Last(), roomData.Rascal,
                    roomData.FaCount[seat], room.Ghh[seat], huType, out var huItems) || !huItems.Any(config.CanHuItems.Contains))
                return false;
            huItems.Add(Proto_HuItems.Hu);
            if (seat == roomData.CurDealer)
                huItems.Add(Proto_HuItems.Zhuang);
            var goal = huItems.Sum(i => (int) config.HuGoals[(uint) i]) << huItems.Count(config.DoubleGoalHuItems.Contains);
            Spend(room, seat);
            var res = InterfaceGene.GeneHuRes(huItems, Enumerable.Range(0, MjConst.USER_COUNTS).Select(s => s == seat ? 3 * goal : -goal).ToArray(),
                seat, result, roomData.UnNUsing[seat].Sint32, room.UseTime);
            // As the client's AddHuRes keeps it: the hand's record, then the dealer and the rounds.
            roomData.HuInfoPerTime.Add(res.GeneHuInfo(roomData.CurDealer, roomData.CurHuTimes + 1, roomData.Rascal, roomData.CurPlayTimes, res.UseTime));
            if (seat == roomData.CurDealer)
                roomData.CurHuTimes++;
            else
            {
                roomData.CurDealer = (roomData.CurDealer + 1) % MjConst.USER_COUNTS;
                roomData.CurHuTimes = 0;
            }
            if (roomData.CurDealer == 0 && roomData.CurHuTimes == 0)
                roomData.CurPlayTimes++;
            Rooms.Send(room, res);
            EndHand(room);
            return true;
        }

        /// <summary>
        /// The hand is over and the room waits for everyone to be ready, cleared as the client's
        /// AddHuRes clears it. After the rounds the config asks for, the game is over: each person's
        /// play count, goal and coins (one coin a point) change, the game goes into the history, and
        /// the room closes.
        /// </summary>
        static void EndHand(Room room)
        {
            var roomData = room.RoomData;
            roomData.HuPause = true;
            roomData.CurPlayer.Clear();
            roomData.CurCount = roomData.TotalCount;
            for (var seat = 0; seat < MjConst.USER_COUNTS; seat++)
            {
                roomData.ReadyPlayer[seat] = room.Ghh[seat] = false;
                roomData.FaCount[seat] = roomData.PenTimes[seat] = room.UseTime[seat] = 0;
                roomData.Used[seat].Sint32.Clear();
                roomData.UnNUsing[seat].Sint32.Clear();
                roomData.UnUsed[seat].Sint32.Clear();
                Hand(room, seat).Clear();
                room.Data.SignUp[seat].Sint32.Clear();
            }
            if (roomData.CurPlayTimes < roomData.RoomConfig.PlayTimes)
                return;
            var people = room.Seats.Where(a => !(a is StandIn)).ToList();
            foreach (var account in people)
            {
                var goal = roomData.HuInfoPerTime.Sum(h => h.HuGoals[Array.IndexOf(room.Seats, account)]);
                account.InfoEx.PlayTimes++;
                account.InfoEx.Goal += goal;
                account.InfoEx.Coin += goal * 100;
            }
            foreach (var account in people)
                people.ForEach(a => a.Send(InterfaceGene.GeneUpdateUserInfoRes(account.UserId, account.InfoEx)));
            Rooms.Send(room, InterfaceGene.GeneGameOverRes());
            History.Record(room);
            Rooms.Close(room);
        }
    }
}
