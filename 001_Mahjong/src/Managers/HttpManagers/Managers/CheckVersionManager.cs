/*
 * Sets Https.VersionValid from the check-version response: true on success, which also raises
 * CheckVersionSucceed, and false on a server error, after which Https refuses every other request.
 */
using System.Collections;
using Google.Protobuf;
using Proto.ProtoInterface;

namespace Mahjong.Managers.HttpManagers.Managers
{
    public class CheckVersionManager : HttpManagerBase
    {
        protected override IEnumerator HandleFailureMsg(IMessage req, IMessage res)
        {
            Https.Instance.VersionValid = false;
            yield break;
        }

        protected override IEnumerator HandleSucceedMsg(IMessage req, IMessage res)
        {
            Https.Instance.VersionValid = true;
            HttpActions.Instance.OnCheckVersionSucceed();
            yield break;
        }
    }
}
