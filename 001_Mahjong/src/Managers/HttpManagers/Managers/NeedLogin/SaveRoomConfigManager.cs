/*
 * On success copies the room config from the request, not the response, into CurUser and closes
 * the current dialog with false; errors get only the base warning.
 */
using System.Collections;
using Google.Protobuf;
using Mahjong.UI.DialogBase;
using Proto.ProtoInterface;

namespace Mahjong.Managers.HttpManagers.Managers.NeedLogin
{
    public class SaveRoomConfigManager : HttpManagerBase
    {
        protected override IEnumerator HandleSucceedMsg(IMessage req, IMessage res)
        {
            var saveRoomConfigReq = req as Proto_SaveRoomConfigReq;
            StaticData.CurUser.Instance.RoomConfig = saveRoomConfigReq.RoomConfig;
            Dialog.Instance.CloseCur(false);
            yield break;
        }
    }
}
