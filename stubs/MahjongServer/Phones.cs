// A stand-in for the game server: the quick audio tips and the phone of each room, whose holder is
// heard by the others in the room.
using System;
using System.Collections.Generic;
using System.Linq;
using Google.Protobuf;
using Mahjong.CS_Share;
using Proto.ProtoInterface;

namespace MahjongServer
{
    public static class Phones
    {
        /// <summary>
        /// Who holds the phone of each room.
        /// </summary>
        static readonly Dictionary<Room, Account> Holders = new Dictionary<Room, Account>();

        static void Init()
        {
            VoiceLink.Hearers = speaker =>
            {
                var room = Rooms.Of(speaker);
                return room != null && Holders.TryGetValue(room, out var holder) && holder == speaker
                    ? room.Seats.Where(a => a != null && a != speaker)
                    : Enumerable.Empty<Account>();
            };
        }

        static Room RoomOf(Session session)
        {
            return Rooms.Of(session.Account) ?? throw new ServerError(null, Proto_ErrorIds.RoomDismissed);
        }

        static void SendToRoom(Room room, IMessage msg)
        {
            foreach (var account in room.Seats.Where(a => a != null))
                account.Send(msg);
        }

        static void Handle(Session session, Proto_PlayAudioReq req)
        {
            var room = RoomOf(session);
            SendToRoom(room, InterfaceGene.GenePlayAudioRes(Array.IndexOf(room.Seats, session.Account), req.EnumIndex));
        }

        /// <summary>
        /// The phone goes to the first who asks while it is free, and is free again when its holder lets go.
        /// </summary>
        static void Handle(Session session, Proto_PhoneReq req)
        {
            var room = RoomOf(session);
            Holders.TryGetValue(room, out var holder);
            if (req.StartPhone && holder == null)
            {
                Holders[room] = session.Account;
                SendToRoom(room, InterfaceGene.GenePhoneRes(Array.IndexOf(room.Seats, session.Account)));
            }
            else if (!req.StartPhone && holder == session.Account)
            {
                Holders.Remove(room);
                SendToRoom(room, InterfaceGene.GenePhoneRes(-1));
            }
        }
    }
}
