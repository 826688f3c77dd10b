/*
 * Five choice kinds, Pai through AnGang, numbered 0 to 4 in declaration order.
 */
namespace Mahjong.Scenes.Test
{
    public enum ChooseMjType
    {
        Pai,
        Rascal,
        Pen,
        MingGang,
        AnGang
    }
}
