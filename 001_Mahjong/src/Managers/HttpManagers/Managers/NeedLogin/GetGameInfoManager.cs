/*
 * Passes the users, room config and hu infos of a successful response to HttpActions, which raises
 * GetGameInfoSucceed; errors get only the base warning.
 */
using System.Collections;
using Google.Protobuf;
using Proto.ProtoInterface;

namespace Mahjong.Managers.HttpManagers.Managers.NeedLogin
{
    public class GetGameInfoManager : HttpManagerBase
    {
        protected override IEnumerator HandleSucceedMsg(IMessage req, IMessage res)
        {
            var getGameInfoRes = res as Proto_GetGameInfoRes;
            HttpActions.Instance.OnGetGameInfoSucceed(getGameInfoRes.Users, getGameInfoRes.RoomConfig,
                getGameInfoRes.HuInfos);
            yield break;
        }
    }
}
