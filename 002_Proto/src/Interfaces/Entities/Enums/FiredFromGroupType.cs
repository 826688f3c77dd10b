using Proto.ProtoTransfers;

namespace Proto.Interfaces.Entities.Enums
{
    /// <summary>
    /// Display text of each Proto_FiredFromGroupType member, found by member name; {0} is the group name.
    /// </summary>
    public enum FiredFromGroupType
    {
        [Name("群组[{0}]已被群主删除")]
        GroupDelete,
        [Name("您已被移出群组[{0}]")]
        BeFired,
        [Name("已退出群组[{0}]")]
        QuitSucceed
    }
}
