/*
 * Two direction values, Next and Last, numbered 0 and 1.
 */
namespace Mahjong.StaticHelpers
{
    public enum DealType
    {
        Next,
        Last
    }
}
