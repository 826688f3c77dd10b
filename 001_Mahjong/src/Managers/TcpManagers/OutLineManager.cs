/*
 * Marks the seat at the given index as disconnected in the room data and raises
 * OnPlayerInfoChanged so that seat's display is refreshed.
 */
using System.Collections;
using Google.Protobuf;
using Mahjong.StaticData;
using Proto.ProtoInterface;

namespace Mahjong.Managers.TcpManagers
{
    public class OutLineManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            Proto_OutLineRes curRes = (Proto_OutLineRes)tcpResBase;
            CurRoom.Instance.SelfRoomData.RoomData.UserConnects[curRes.Index] = false;
            TcpActions.Instance.OnPlayerInfoChanged();
            yield break;
        }
    }
}
