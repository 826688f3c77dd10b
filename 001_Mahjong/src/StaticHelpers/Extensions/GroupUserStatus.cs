/*
 * Group member statuses, each tagged with a Name attribute. The first three share the same Name
 * text, and Asking has its own.
 */
using Proto.ProtoTransfers;

namespace Mahjong.StaticHelpers.Extensions
{
    public enum GroupUserStatus
    {
        [Name("移出群组")]
        Online,
        [Name("移出群组")]
        Outline,
        [Name("移出群组")]
        Fighting,
        [Name("处理请求")]
        Asking
    }
}
