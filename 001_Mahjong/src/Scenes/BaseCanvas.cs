/*
 * On Awake, registers this object's transform as the game's canvas and reparents each static UI
 * under it, except those flagged to show while loading, which are left where they are.
 */
using Mahjong.MonoBases;
using Mahjong.UI.StaticUI;

namespace Mahjong.Scenes
{
    public class BaseCanvas : MonoBehaviourBase
    {
        protected override void Awake()
        {
            base.Awake();
            GameController.Instance.Canvas = transform;
            foreach (var staticUI in GameController.Instance.StaticUIs)
            {
                if (staticUI.ShowOnLoading)
                {
                    continue;
                }
                
                staticUI.SetParent(transform);
            }
        }
    }
}
