/*
 * Enumerates camera names and scene names, each numbered from 0 in declaration order.
 */
namespace Mahjong.Scenes
{
    public enum CameraNames
    {
        CanvasCamera,
        LoginBtnCamera,
        MjCamera,
        SelfCamera,
        SignUpCamera,
        SpotLightCamera,
        ChooseMjCamera
    }

    public enum SceneNames
    {
        Loading,
        EnterGame,
        MainView,
        Game,
        Test
    }
}
