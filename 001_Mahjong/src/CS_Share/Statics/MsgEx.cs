/*
 * Stamps request and response messages with the local DateTime.Now tick count, and treats a
 * request as logged in whenever its UserId is nonzero.
 */
using Proto.ProtoInterface;
using System;

namespace Mahjong.CS_Share.Statics
{
	public static class MsgEx
	{
		/// <summary>
		/// 发送理由 同步TimeTick
		/// </summary>
		public static void SyncTimeTick(this Proto_MsgReqInfo msg)
		{
			msg.TimeTick = DateTime.Now.Ticks;
		}

		public static void SyncTimeTick(this Proto_MsgResInfo msg)
		{
			msg.TimeTick = DateTime.Now.Ticks;
		}

        public static bool IsLogin(this Proto_MsgReqInfo msg)
        {
            return msg.UserId != 0;
        }
    }
}
