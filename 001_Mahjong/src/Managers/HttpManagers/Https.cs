/*
 * Unity singleton that sends protobuf requests over HTTP. Until the version check succeeds,
 * SendMsg lets only the check-version request through. It stamps the current user's id and token,
 * refuses a second request of a type already in flight, and runs the send through HandleAnimSync.
 * The send coroutine shows Waiting and awaits the proxy. It then clears the in-flight mark and
 * either reports the web error or hands the response to HttpActions.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Google.Protobuf;
using Mahjong.CS_Share;
using Mahjong.CS_Share.Entities;
using Mahjong.CS_Share.Statics;
using Mahjong.MonoBases;
using Mahjong.StaticData;
using Mahjong.StaticHelpers;
using Mahjong.UI.StaticUI;
using Proto.ProtoInterface;
using Proto.ProtoTransfers;
using Proto.ProtoTransfers.Interfaces;

namespace Mahjong.Managers.HttpManagers
{
    public class Https : HandleAnimSyncBase
    {
        public static Https Instance { get; private set; }

        /// <summary>
        /// 请求正在发送
        /// </summary>
        private readonly HashSet<System.Type> _sendingReqs = new HashSet<System.Type>();

        /// <summary>
        /// 该版本是否有效
        /// </summary>
        public bool? VersionValid { get; set; }

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
            _httpProxy = new HttpProxy();
        }

        private HttpProxy _httpProxy;

        public bool SendMsg(IMessage reqMsg)
        {
            // This empty branch lets the version check through whatever VersionValid holds.
            if (reqMsg.GetType() == typeof(Proto_CheckVersionReq))
            {
                //成功后才允许继续发送消息
            }
            else if (VersionValid == false)
            {
                MsgBox.Instance.ShowWarn("Http Server Error",
                    Proto_ErrorIds.VersionNumberError.GetNameStr(),
                    MsgBoxStyle.Ok);
                return false;
            }
            else if (VersionValid == null)
            {
                // Null means no version check has been answered yet, so the request is dropped
                // without a message.
                return false;
            }

            if (CurUser.Instance.RedisUser != null)
            {
                reqMsg.GetReqInfo().UserId = CurUser.Instance.RedisUser.UserId;
                reqMsg.GetReqInfo().Token = CurUser.Instance.RedisUser.Token;
            }

            // Only one request per type can be in flight, e.g. a second login request returns
            // false until the first reaches EndSend.
            if (_sendingReqs.Contains(reqMsg.GetType()))
            {
                return false;
            }

            _sendingReqs.Add(reqMsg.GetType());
            HandleAnimSync(HandleSendMsg(reqMsg));
            return true;
        }

        private IEnumerator HandleSendMsg(IMessage req)
        {
            Waiting.Instance.Show();
            var request = _httpProxy.SendMsg(Address.HttpAddress, req);
            yield return request;
            // The mark is cleared before any handling, so handlers and the retry below can send a
            // request of the same type again.
            EndSend(req);
            if (!string.IsNullOrEmpty(request.WebException))
            {
                if (req.GetType() == typeof(Proto_CheckVersionReq))
                {
                    var curIp = Address.ServerIP;
                    // Only a failed version check tries a new server IP. If the IP changed, the
                    // check is resent and no error box is shown; otherwise the code falls through
                    // to the error box.
                    yield return Address.TryUpdateServerIp();
                    if (curIp != Address.ServerIP)
                    {
                        SendMsg(InterfaceGene.GeneCheckVersionReq());
                        yield break;
                    }
                }

                yield return MsgBox.Instance.ShowWarn("网络数据错误：",
                    request.WebException.Replace(System.Environment.NewLine, string.Empty),
                    MsgBoxStyle.Ok);
            }
            else
            {
                yield return HttpActions.Instance.OnHttpMsgIn(req, request.Result);
            }
        }

        private void EndSend(IMessage req)
        {
            _sendingReqs.Remove(req.GetType());
            // Waiting hides only once no request of any type remains in flight.
            if (!_sendingReqs.Any())
            {
                Waiting.Instance.Hide();
            }
        }
    }
}
