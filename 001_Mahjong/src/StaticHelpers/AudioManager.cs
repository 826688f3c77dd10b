/*
 * Audio enums: AudioEnum lists sound categories, the UI effect enum is numbered by order, and the
 * tips enum carries Name attributes with display text.
 */
using Proto.ProtoTransfers;

namespace Mahjong.StaticHelpers
{
    public enum AudioEnum
    {
        Music,
        MjItem,
        Effect,
        Tips,
        Phone
    }

    /// <summary>
    /// 游戏中的音效
    /// </summary>
    public enum AudioMjExGenderEnum
    {
        /// <summary>
        /// Explicit values 0 to 7 keep each integer fixed even if members are reordered.
        /// </summary>
        AiYa = 0,
        Fa = 1,
        Peng = 2,
        Gang = 3,
        Hu1 = 4,
        Hu2 = 5,
        Hu3 = 6,
        Hu4 = 7
    }
    
    /// <summary>
    /// UI音效
    /// </summary>
    public enum AudioEffectEnum
    {
        TimeUp,
        Deal,
        Select,
        LayerSwitch,
        MsgBox,
        BtnClick
    }

    public enum AudioTipsGenderEnum
    {
        [Name("打个来碰")]GivePeng,
        [Name("快一点")]KuaiDian
    }
}
