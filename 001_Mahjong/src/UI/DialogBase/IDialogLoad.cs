/*
 * Contract for a dialog loaded from a prefab. It reports download, init and shown state and three
 * animation opt-outs, and takes the dialogs root transform through PrefabReady.
 */
using UnityEngine;

namespace Mahjong.UI.DialogBase
{
    public interface IDialogLoad
    {
        bool Downloaded { get; }
        bool HasInit { get; }
        bool HasShown { get; set; }

        bool NoShowAnim { get; }

        bool NoCloseAnim { get; }

        bool NoFirstShowAnim { get; }

        void PrefabReady(Transform dialogsRoot);
        BaseDialog BaseDialog { get; }
    }
}
