/*
 * Contract for static UI that can be reparented under a canvas, hidden, and flagged by
 * ShowOnLoading.
 */
using UnityEngine;

namespace Mahjong.UI.StaticUI
{
    public interface IStaticUI
    {
        void SetParent(Transform canvas);

        void Hide();
        
        bool ShowOnLoading { get; }
    }
}
