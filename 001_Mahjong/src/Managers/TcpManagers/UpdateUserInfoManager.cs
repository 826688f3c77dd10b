/*
 * Overwrites the cached extended info for one user with the server's copy and raises
 * OnUpdateUserInfo with that user's id.
 */
using System.Collections;
using Google.Protobuf;
using Mahjong.StaticData;
using Proto.ProtoInterface;

namespace Mahjong.Managers.TcpManagers
{
    public class UpdateUserInfoManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            Proto_UpdateUserInfoRes curRes = (Proto_UpdateUserInfoRes)tcpResBase;
            CurUser.Instance.AllUserInfoEx[curRes.UserId] = curRes.UserInfoEx;
            TcpActions.Instance.OnUpdateUserInfo(curRes.UserId);
            yield break;
        }
    }
}
