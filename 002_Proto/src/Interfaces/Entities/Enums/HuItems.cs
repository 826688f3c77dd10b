/*
 * Gives each hand item its Chinese label through a Name attribute on the member. Each member's
 * name must stay the same as its Proto_HuItems counterpart, because the lookup goes by name and
 * not by numeric value.
 */
using Proto.ProtoTransfers;

namespace Proto.Interfaces.Entities.Enums
{
    /// <summary>
    /// Display text of each Proto_HuItems member, found by member name.
    /// </summary>
    public enum HuItems
    {
        [Name("十三烂")]
        ShiSanLan,
        [Name("豪七")]
        HaoQi,
        [Name("四个钻")]
        SiGeZuan,
        [Name("风一色")]
        FengYiSe,
        [Name("门清")]
        MenQing,
        [Name("炮风")]
        PaoFen,
        [Name("杠后花")]
        Ghh,
        [Name("硬独")]
        YingDu,
        [Name("九支")]
        JiuZhi,
        [Name("清一色")]
        QingYiSe,
        [Name("一条龙")]
        YiTiaoLong,
        [Name("混一色")]
        HunYiSe,
        [Name("七对")]
        QiDui,
        [Name("杠")]
        Gang,
        [Name("花")]
        Fa,
        [Name("缺一门")]
        Que,
        [Name("胡")]
        Hu,
        [Name("庄")]
        Zhuang,
        [Name("三中")]
        Zhong3,
        [Name("三白")]
        Bai3
    }
}
