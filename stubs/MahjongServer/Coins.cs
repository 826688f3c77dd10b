// A stand-in for the game server: coins given from one user to another.
using Google.Protobuf;
using Mahjong.CS_Share;
using Proto.ProtoInterface;

namespace MahjongServer
{
    public static class Coins
    {
        /// <summary>
        /// Asks first with the receiver's name; once the client sends that name back, the coins move
        /// and the receiver, if online, is told.
        /// </summary>
        static IMessage Handle(Proto_GiveMoneyToOthersReq req)
        {
            var account = Accounts.Of(req.MsgReqInfo);
            if (!Accounts.All.TryGetValue(req.OtherUserId, out var other))
                throw new ServerError("用户不存在");
            if (req.OtherUserName != other.RedisUser.UserName)
                return InterfaceGene.GeneGiveMoneyToOthersRes(other.UserId, other.RedisUser.UserName, true);
            if (req.Money > account.InfoEx.Coin)
                throw new ServerError("剩余代币不足");
            account.InfoEx.Coin -= (int) req.Money;
            other.InfoEx.Coin += (int) req.Money;
            other.Send(InterfaceGene.GeneUpdateUserInfoRes(other.UserId, other.InfoEx));
            return InterfaceGene.GeneGiveMoneyToOthersRes(account.InfoEx.Coin);
        }
    }
}
