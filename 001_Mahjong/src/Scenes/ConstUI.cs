namespace Mahjong.Scenes
{
    /// <summary>
    /// Names of the ConstCanvas prefab's fixed children.
    /// </summary>
    public enum ConstUI
    {
        SetUp
    }
}
