using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Proto.ProtoInterface;
using Proto.ProtoTransfers.Interfaces;

namespace Proto.ProtoTransfers
{
    /// <summary>
    /// Message ids, shared with the server through the file CS_SharedFiles/MsgIds:
    /// {"Http":{"Proto_XxxReq":id,...},"Tcp":{...}}. Id 0 is the heartbeat (MsgTransferHelper.NullMsg).
    /// </summary>
    public class MsgIdHelper
    {
        public static MsgIdHelper Instance { get; } = new MsgIdHelper();

        /// <summary>
        /// Response type of each HTTP manager, keyed by the manager's name without "Manager".
        /// </summary>
        public Dictionary<string, Type> HttpRes { get; } = new Dictionary<string, Type>();

        public Dictionary<string, Type> TcpRes { get; } = new Dictionary<string, Type>();

        public Dictionary<Type, int> Ids { get; } = new Dictionary<Type, int>();

        public Dictionary<int, Type> Types { get; } = new Dictionary<int, Type>();

        public void InitFromJson()
        {
            var groups = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, int>>>(FileReader.Instance.ReadFromFile("MsgIds"));
            foreach (var group in groups)
            {
                foreach (var kv in group.Value)
                {
                    var type = typeof(Proto_MsgResInfo).Assembly.GetType("Proto.ProtoInterface." + kv.Key, true);
                    Ids[type] = kv.Value;
                    Types[kv.Value] = type;
                    if (kv.Key.EndsWith("Res"))
                        (group.Key == "Http" ? HttpRes : TcpRes)[kv.Key.TrimStartEx("Proto_").TrimEndEx("Res")] = type;
                }
            }
            Ids[MsgTransferHelper.NullMsg.GetType()] = 0;
        }
    }
}
