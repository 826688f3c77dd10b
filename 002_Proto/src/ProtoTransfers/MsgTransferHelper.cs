using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;

namespace Proto.ProtoTransfers
{
    public static class MsgTransferHelper
    {
        /// <summary>
        /// The heartbeat, message id 0. ReadOneTcpMsg returns this very instance, so compare by reference.
        /// </summary>
        public static readonly IMessage NullMsg = new Empty();
    }
}
