/*
 * Loads the room the user joined and switches to the game scene, unless it is the game that was
 * last deleted.
 */
using System.Collections;
using Google.Protobuf;
using Mahjong.CS_Share;
using Mahjong.Scenes;
using Mahjong.StaticData;
using Mahjong.UI.StaticUI;
using Proto.ProtoInterface;
using Proto.ProtoTransfers;

namespace Mahjong.Managers.TcpManagers
{
    public class JoinRoomManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            Proto_JoinRoomRes curRes = (Proto_JoinRoomRes)tcpResBase;
            // A join reply for the most recently deleted game is answered with a dismissed-room
            // box, and that room's data is never loaded.
            if (curRes.SelfRoomData.RoomData.GameId == CurRoom.Instance.LastDeleteGameId)
            {
                MsgBox.Instance.Show(Proto_ErrorIds.RoomDismissed.GetNameStr(), MsgBoxStyle.Ok);
                yield break;
            }
            CurRoom.Instance.SelfRoomData = curRes.SelfRoomData;
            CurRoom.Instance.InitUsing(true);
            // If the game has started and is paused on a hu, a ready-to-start request is sent
            // right after the room is set up.
            if (CurRoom.Instance.SelfRoomData.RoomData.IsStart && CurRoom.Instance.SelfRoomData.RoomData.HuPause)
            {
                Tcps.Instance.SendMsg(InterfaceGene.GeneReadyToStartReq());
            }
            GameController.Instance.SwitchScene(SceneNames.Game);
        }
    }
}
