/*
 * Handles the auth reply: it hands the returned secret key to the game connection and records the
 * joined game id. It then waits one frame at a time until the mahjong items report ready, and only
 * then tries to return to that room.
 */
using System.Collections;
using Google.Protobuf;
using Mahjong.StaticData;
using Mahjong.StaticHelpers;
using Proto.ProtoInterface;

namespace Mahjong.Managers.TcpManagers
{
    public class AuthManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            Proto_AuthRes curRes = (Proto_AuthRes)tcpResBase; 
            Tcps.Instance.AuthSucceed(curRes.SecretKey.ToByteArray());
            CurRoom.Instance.JoinedGameId = curRes.JoinedGameId;

            while (!AllMjItems.Instance.IsMjItemInitReady)
            {
                yield return null;
            }
            CurRoom.Instance.TryReturnRoom();
        }
    }
}
