/*
 * Holds the client's current room as a singleton that can be replaced: the room data sent by the
 * server, the id of a joined game, and one hand object per seat. Clear swaps in a fresh instance,
 * carries a last-deleted game id over to it and switches to the main view. TryReturnRoom shows a
 * mask and asks the server to rejoin only when a game id is set. InitUsing must run after
 * SelfRoomData is set. It builds hands only while the room is started and HuPause is false.
 */
using Mahjong.Entities;
using Mahjong.Scenes;
using Mahjong.UI.StaticUI;
using Proto.ProtoInterface;

namespace Mahjong.StaticData
{
    public class CurRoom
    {
        public static CurRoom Instance { get; private set; } = new CurRoom();

        /// <summary>
        /// Replaces the singleton; the deleted game id is read from the old instance and kept on the
        /// new one.
        /// </summary>
        public void Clear(ulong lastDeleteGameId = 0)
        {
            Instance = new CurRoom();
            // A non-zero id passed in takes precedence. With 0 passed and no room data, the stored
            // id stays 0.
            if (lastDeleteGameId == 0 && SelfRoomData != null)
            {
                lastDeleteGameId = SelfRoomData.RoomData.RoomId;
            }
            Instance.LastDeleteGameId = lastDeleteGameId;
            GameController.Instance.SwitchScene(SceneNames.MainView);
        }

        public ulong LastDeleteGameId { get; private set; }

        public void TryReturnRoom()
        {
            // With no joined game there is nothing to rejoin, so the mask is only hidden.
            if (JoinedGameId == 0)
            {
                GlobalMask.Instance.Hide();
                return;
            }
        
            GlobalMask.Instance.Show("重新加入房间……");
            
            Managers.TcpManagers.Tcps.Instance.SendMsg(CS_Share.InterfaceGene.GeneReturnRoomReq());
        }

        public ulong JoinedGameId { get; set; }
        
        public Proto_SelfRoomData SelfRoomData { get; set; }
        public SelfUsing SelfUsing { get; private set; }
        public void InitUsing(bool sortSelf = true)
        {
            // On this early return SelfUsing and AllUsings keep their earlier values, which on a
            // fresh instance are null.
            if (!SelfRoomData.RoomData.IsStart || SelfRoomData.RoomData.HuPause)
            {
                return;
            }

            SelfUsing = new SelfUsing(SelfRoomData.SelfNUsing, SelfRoomData.SelfIndex);
            AllUsings = new Google.Protobuf.Collections.RepeatedField<UsingItem>();
            // Builds one entry per seat in seat order. The seat at SelfIndex gets the real hand
            // object, and every other seat gets a UsingItem built from its index and true.
            for (var index = 0; index < CS_Share.Statics.MjConst.USER_COUNTS; index++)
            {
                if (index == SelfRoomData.SelfIndex)
                {
                    AllUsings.Add(SelfUsing);
                    continue;
                }

                AllUsings.Add(new UsingItem(index, true));
            }

            // SelfRoomDataEx.StartGame calls this with false, which leaves the dealt hand
            // unsorted.
            if (sortSelf)
            {
                SelfUsing.Sort();
            }
        }

        public Google.Protobuf.Collections.RepeatedField<UsingItem> AllUsings { get; set; }
    }
}
