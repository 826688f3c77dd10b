/*
 * Base for per-response handlers. HandleMsg runs HandleSucceedMsg when the error id is NoError.
 * Otherwise it yields a warning box with the error name and text, then runs HandleFailureMsg,
 * which does nothing unless a subclass overrides it.
 */
using System.Collections;
using Google.Protobuf;
using Mahjong.UI.StaticUI;
using Proto.ProtoInterface;
using Proto.ProtoTransfers;

namespace Mahjong.Managers.HttpManagers
{
    public abstract class HttpManagerBase
    {
        protected abstract IEnumerator HandleSucceedMsg(IMessage req, IMessage res);

        public IEnumerator HandleMsg(IMessage req, IMessage res)
        {
            if (res.GetResInfo().ErrorId == Proto_ErrorIds.NoError)
            {
                yield return HandleSucceedMsg(req, res);
            }
            else
            {
                yield return MsgBox.Instance.ShowWarn("Http Server Error",
                    res.GetResInfo().ErrorId.GetNameStr() + res.GetResInfo().Error,
                    MsgBoxStyle.Ok);
                yield return HandleFailureMsg(req, res);
            }

        }

        protected virtual IEnumerator HandleFailureMsg(IMessage req, IMessage res)
        {
            yield break;
        }
    }
}
