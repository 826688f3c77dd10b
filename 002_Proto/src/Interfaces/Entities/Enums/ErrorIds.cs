using Proto.ProtoTransfers;

namespace Proto.Interfaces.Entities.Enums
{
    /// <summary>
    /// Display text of each Proto_ErrorIds member, found by member name.
    /// </summary>
    public enum ErrorIds
    {
        [Name("")]
        NoError,
        [Name("服务器错误：")]
        RemoteErr,
        [Name("版本号错误，请更新到最新版本")]
        VersionNumberError,
        [Name("账号已在其他地方登录")]
        AccDiffIp,
        [Name("登录已失效，正在重新登录")]
        UserRePasswordErr,
        [Name("非法操作")]
        InvalidOp,
        [Name("验证失败，请重新登录")]
        AuthFail,
        [Name("该房间刚刚已解散")]
        LastDeleted,
        [Name("房间已解散")]
        RoomDismissed
    }
}
