/*
 * Shared constants: the 44100 Hz audio sample rate and a HoldPhoneSecond value of 10.
 */
namespace Mahjong.CS_Share
{
    public static class ShareConst
    {
        public const int SoundFrequency = 44100;
        public const int HoldPhoneSecond = 10;
    }
}
