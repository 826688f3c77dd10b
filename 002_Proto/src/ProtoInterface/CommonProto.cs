#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Proto.ProtoInterface {

  #region Enums
  /// <summary>
  ///------------------------ 房间相关 ------------------------
  /// </summary>
  public enum Proto_RoomType {
    /// <summary>
    /// Zero is the proto3 default, so a room whose type field is unset or absent reads as Friend.
    /// </summary>
    [pbr::OriginalName("Friend")] Friend = 0,
    [pbr::OriginalName("Match")] Match = 1,
  }

  /// <summary>
  /// 胡牌类型
  /// </summary>
  public enum Proto_HuType {
    /// <summary>
    /// None at zero is what a message with no win type set decodes to.
    /// </summary>
    [pbr::OriginalName("None")] None = 0,
    /// <summary>
    ///十三烂

    /// </summary>
    [pbr::OriginalName("ShiSanLan")] ShiSanLan = 1,
    /// <summary>
    ///七对

    /// </summary>
    [pbr::OriginalName("QiDui")] QiDui = 2,
    [pbr::OriginalName("YiTiaoLong")] YiTiaoLong = 3,
    [pbr::OriginalName("Normal")] Normal = 4,
  }

  public enum Proto_HuItems {
    /// <summary>
    /// With no None member, an unset item field decodes as ShiSanLan; values travel as integers, so
    /// renumbering changes what stored or peer messages mean.
    /// </summary>
    [pbr::OriginalName("ShiSanLan")] ShiSanLan = 0,
    [pbr::OriginalName("HaoQi")] HaoQi = 1,
    [pbr::OriginalName("SiGeZuan")] SiGeZuan = 2,
    [pbr::OriginalName("FengYiSe")] FengYiSe = 3,
    [pbr::OriginalName("MenQing")] MenQing = 4,
    [pbr::OriginalName("PaoFen")] PaoFen = 5,
    [pbr::OriginalName("Ghh")] Ghh = 6,
    [pbr::OriginalName("YingDu")] YingDu = 7,
    [pbr::OriginalName("JiuZhi")] JiuZhi = 8,
    [pbr::OriginalName("QingYiSe")] QingYiSe = 9,
    [pbr::OriginalName("YiTiaoLong")] YiTiaoLong = 10,
    [pbr::OriginalName("HunYiSe")] HunYiSe = 11,
    [pbr::OriginalName("QiDui")] QiDui = 12,
    [pbr::OriginalName("Gang")] Gang = 13,
    [pbr::OriginalName("Fa")] Fa = 14,
    [pbr::OriginalName("Que")] Que = 15,
    [pbr::OriginalName("Hu")] Hu = 16,
    [pbr::OriginalName("Zhuang")] Zhuang = 17,
    [pbr::OriginalName("Zhong3")] Zhong3 = 18,
    [pbr::OriginalName("Bai3")] Bai3 = 19,
  }

  public enum Proto_UserState {
    [pbr::OriginalName("Outline")] Outline = 0,
    [pbr::OriginalName("Online")] Online = 1,
    [pbr::OriginalName("Fighting")] Fighting = 2,
  }

  public enum Proto_GangType {
    /// <summary>
    ///不知道

    /// </summary>
    [pbr::OriginalName("UnKnow")] UnKnow = 0,
    /// <summary>
    ///暗杠

    /// </summary>
    [pbr::OriginalName("AnGang")] AnGang = 1,
    /// <summary>
    ///自己上

    /// </summary>
    [pbr::OriginalName("GangSelf")] GangSelf = 2,
    /// <summary>
    ///别人点

    /// </summary>
    [pbr::OriginalName("GangOther")] GangOther = 3,
  }

  public enum Proto_FiredFromGroupType {
    /// <summary>
    /// An unset reason decodes as GroupDelete, the zero value.
    /// </summary>
    [pbr::OriginalName("GroupDelete")] GroupDelete = 0,
    [pbr::OriginalName("BeFired")] BeFired = 1,
    [pbr::OriginalName("QuitSucceed")] QuitSucceed = 2,
  }

  public enum Proto_Gender {
    [pbr::OriginalName("Boy")] Boy = 0,
    [pbr::OriginalName("Girl")] Girl = 1,
  }

  #endregion

}

#endregion Designer generated code
