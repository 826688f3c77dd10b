/*
 * Stores one user's new state in the shared AllUserStates map, overwriting any older value, then
 * passes the id and state to OnGroupUserStateChanged.
 */
using System.Collections;
using Google.Protobuf;
using Mahjong.StaticData;
using Proto.ProtoInterface;

namespace Mahjong.Managers.TcpManagers.Groups
{
    public class GroupUserStateChangedManager : TcpManagerBase
    {
        public override IEnumerator HandleMsg(IMessage tcpResBase)
        {
            Proto_GroupUserStateChangedRes curRes = (Proto_GroupUserStateChangedRes)tcpResBase;
            CurUser.Instance.AllUserStates[curRes.UserId] = curRes.UserState;
            TcpActions.Instance.OnGroupUserStateChanged(curRes.UserId, curRes.UserState);
            yield break;
        }
    }
}
