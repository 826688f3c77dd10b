/*
 * On success stores the returned game id as CurRoom's joined game, then calls TryReturnRoom;
 * server errors get only the base warning.
 */
using System.Collections;
using Google.Protobuf;
using Mahjong.StaticData;
using Proto.ProtoInterface;

namespace Mahjong.Managers.HttpManagers.Managers.NeedLogin
{
    public class CreateRoomManager : HttpManagerBase
    {
        protected override IEnumerator HandleSucceedMsg(IMessage req, IMessage res)
        {
            var createRoomRes = res as Proto_CreateRoomRes;
            CurRoom.Instance.JoinedGameId = createRoomRes.GameId;
            CurRoom.Instance.TryReturnRoom();
            yield break;
        }
    }
}
