/*
 * Four tile material kinds, Normal, Blank, Fa and Rascal, numbered 0 to 3.
 */
namespace Mahjong.StaticHelpers
{
    public enum MjMaterialType
    {
        Normal,
        Blank,
        Fa,
        Rascal
    }
}
