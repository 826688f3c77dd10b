/*
 * Handles a player leaving. If the seat is the user's own, the whole room is cleared; otherwise
 * that seat is emptied and two refresh events fire.
 */
using System.Collections;
using Google.Protobuf;
using Mahjong.StaticData;
using Proto.ProtoInterface;

namespace Mahjong.Managers.TcpManagers
{
    public class LeaveRoomManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            Proto_LeaveRoomRes curRes = (Proto_LeaveRoomRes)tcpResBase;
            if (curRes.UserIndex == CurRoom.Instance.SelfRoomData.SelfIndex)
            {
                CurRoom.Instance.Clear();
                yield break;
            }
            // The seat object stays in place. For example, UserIndex 2 sets RoomUsers[2].UserId to
            // 0 and ReadyPlayer[2] to false.
            CurRoom.Instance.SelfRoomData.RoomData.RoomUsers[curRes.UserIndex].UserId = 0;
            CurRoom.Instance.SelfRoomData.RoomData.ReadyPlayer[curRes.UserIndex] = false;
            TcpActions.Instance.OnPlayerInfoChanged();
            TcpActions.Instance.OnReadyPlayerChanged();
        }
    }
}
