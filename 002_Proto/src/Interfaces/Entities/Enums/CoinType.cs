using Proto.ProtoTransfers;

namespace Proto.Interfaces.Entities.Enums
{
    /// <summary>
    /// Display text of each Proto_CoinType member, found by member name.
    /// </summary>
    public enum CoinType
    {
        [Name("免费")]
        Free,
        [Name("代币")]
        Coin
    }
}
