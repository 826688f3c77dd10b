/*
 * Posts a protobuf message over HTTP on a pool thread and returns at once with an HttpResult that
 * the caller can poll or yield in a coroutine. Send builds the POST and writes the request body.
 * It then reads the reply message. The HttpResult's Finished flag is the signal that Result or
 * WebException has been filled.
 */
using System;
using System.Collections;
using System.Net;
using Google.Protobuf;
using Mahjong.CS_Share.Entities;
using Proto.ProtoTransfers;

namespace Mahjong.Managers
{
    public class HttpProxy
    {
        public HttpResult SendMsg(string url, IMessage requestObj)
        {
            HttpResult result = new HttpResult();

            // Any exception from Send, including the 8000 ms timeout, becomes WebException text.
            // Finished is set in finally, so a waiting caller is released on success and on
            // failure alike.
            ThreadPoolEx.StartAction(() =>
            {
                try
                {
                    result.Result = Send(url, requestObj);
                }
                catch (Exception e)
                {
                    result.WebException = e.Message;
                }
                finally
                {
                    result.Finished = true;
                }
            });

            return result;
        }

        private IMessage Send(string requestUrl, IMessage requestObj)
        {
            HttpWebRequest authHttpReq = (HttpWebRequest) WebRequest.Create(requestUrl);

            authHttpReq.Method = "POST";
            authHttpReq.KeepAlive = true;
            authHttpReq.ProtocolVersion = HttpVersion.Version10;
            authHttpReq.ServicePoint.Expect100Continue = false;
            authHttpReq.Timeout = 8000;

            MsgToTransfer.SendHttpMsgClient(authHttpReq, requestObj);

            // The response is closed after the read, or its connection stays taken and later requests time out.
            using var response = authHttpReq.GetResponse();
            var result = MsgToTransfer.ReadOneHttpMsg(response.GetResponseStream(), response.ContentLength);

            return result;
        }
    }

    public class HttpResult : IEnumerator
    {
        public string WebException { get; set; }

        public bool Finished { get; set; }

        public IMessage Result { get; set; }

        /// <summary>
        /// Returns true while the request runs, so a coroutine that yields this object waits until
        /// Finished is set.
        /// </summary>
        public bool MoveNext()
        {
            return !Finished;
        }

        public void Reset()
        {
            throw new NotImplementedException();
        }

        public object Current => null;
    }
}
