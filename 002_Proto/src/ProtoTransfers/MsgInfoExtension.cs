using System;
using System.Reflection;
using Google.Protobuf;
using Proto.ProtoInterface;

namespace Proto.ProtoTransfers
{
    /// <summary>
    /// Every request carries a MsgReqInfo field and every response a MsgResInfo field; these find
    /// them through the message descriptor.
    /// </summary>
    public static class MsgInfoExtension
    {
        /// <summary>
        /// Sets a new info stamped with the current time, a MsgResInfo with NoError on a response,
        /// a MsgReqInfo on a request.
        /// </summary>
        public static T InitMsgInfo<T>(this T msg) where T : IMessage
        {
            var resField = msg.Descriptor.FindFieldByName("MsgResInfo");
            if (resField != null)
                resField.Accessor.SetValue(msg, new Proto_MsgResInfo {TimeTick = DateTime.Now.Ticks});
            else
                msg.Descriptor.FindFieldByName("MsgReqInfo").Accessor.SetValue(msg, new Proto_MsgReqInfo {TimeTick = DateTime.Now.Ticks});
            return msg;
        }

        /// <summary>
        /// Never null: a message without its info gets an empty one attached.
        /// </summary>
        public static Proto_MsgResInfo GetResInfo(this IMessage msg)
        {
            return GetInfo<Proto_MsgResInfo>(msg, "MsgResInfo");
        }

        public static Proto_MsgReqInfo GetReqInfo(this IMessage msg)
        {
            return GetInfo<Proto_MsgReqInfo>(msg, "MsgReqInfo");
        }

        private static T GetInfo<T>(IMessage msg, string fieldName) where T : class, IMessage, new()
        {
            var accessor = msg.Descriptor.FindFieldByName(fieldName).Accessor;
            if (accessor.GetValue(msg) == null)
                accessor.SetValue(msg, new T());
            return (T) accessor.GetValue(msg);
        }

        public static MessageParser GetProtoParser(this Type msgType)
        {
            return (MessageParser) msgType.GetProperty("Parser", BindingFlags.Public | BindingFlags.Static).GetValue(null);
        }

        public static IMessage GeneNew(this MessageParser parser)
        {
            return parser.ParseFrom(new byte[0]);
        }
    }
}
