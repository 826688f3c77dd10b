/*
 * Explicit values for a three-state None/UnKnow/Know enum and for the AnGang, MingGang and Pen
 * kinds, which start at 2.
 */
namespace Mahjong.CS_Share.Enums
{
    public enum UnUsedType
    {
        None = 0,
        UnKnow = 1,
        Know =2
    }

    public enum PenGangType
    {
        AnGang = 2,
        MingGang = 3,
        Pen = 4
    }
}
