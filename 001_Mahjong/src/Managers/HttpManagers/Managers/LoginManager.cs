/*
 * Handles the login response. On success it reinitializes CurUser from the response, raises
 * LoginSucceed, then switches to the main view scene. On a server error it clears the current
 * user.
 */
using System.Collections;
using Google.Protobuf;
using Mahjong.Scenes;
using Mahjong.UI.StaticUI;
using Proto.ProtoInterface;

namespace Mahjong.Managers.HttpManagers.Managers
{
    public class LoginManager : HttpManagerBase
    {
        protected override IEnumerator HandleFailureMsg(IMessage req, IMessage res)
        {
            StaticData.CurUser.Instance.Clear();
            yield break;
        }

        protected override IEnumerator HandleSucceedMsg(IMessage req, IMessage res)
        {
            var loginRes = res as Proto_LoginRes;
            StaticData.CurUser.Instance.ReInit(loginRes);
            HttpActions.Instance.OnLoginSucceed();
            GameController.Instance.SwitchScene(SceneNames.MainView);
            yield break;
        }
    }
}
