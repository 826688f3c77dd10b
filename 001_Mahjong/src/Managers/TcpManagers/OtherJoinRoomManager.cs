/*
 * Seats another player who joined: the user goes into RoomUsers at JoinedIndex, that seat is
 * marked connected, and OnPlayerInfoChanged lets the views refresh.
 */
using System.Collections;
using Google.Protobuf;
using Mahjong.StaticData;
using Proto.ProtoInterface;

namespace Mahjong.Managers.TcpManagers
{
    public class OtherJoinRoomManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            Proto_OtherJoinRoomRes curRes = (Proto_OtherJoinRoomRes)tcpResBase;
            CurRoom.Instance.SelfRoomData.RoomData.RoomUsers[curRes.JoinedIndex] = curRes.JoinUser;
            CurRoom.Instance.SelfRoomData.RoomData.UserConnects[curRes.JoinedIndex] = true;
            TcpActions.Instance.OnPlayerInfoChanged();
            yield break;
        }
    }
}
