/*
 * Extension helpers for parenting UI objects and locating prefabs by type.
 */
using System;
using Mahjong.MonoBases;
using UnityEngine;

namespace Mahjong.UI
{
    public static class UIExtension
    {
        public static void SetParentExUI(this Transform uiTransform, Transform parent)
        {
            uiTransform.SetParentEx(parent);

            var rt = uiTransform.GetComponent<RectTransform>();
            // Only a stretch-anchored RectTransform (min 0,0, max 1,1) under a RectTransform
            // parent gets zero offsets, so it fills the parent exactly.
            if (rt && parent.GetComponent<RectTransform>() && rt.anchorMax == Vector2.one && rt.anchorMin==Vector2.zero)
            {
                rt.offsetMin = Vector2.zero;
                rt.offsetMax = Vector2.zero;
            }
        }

        public static string GetPrefabPath(this Type dialogType)
        {
            var fullName = dialogType.FullName;
            if (fullName == null) throw new Exception("FullName Cannot null "+dialogType.Name);
            // For example, Mahjong.UI.StaticUI.Waiting maps to
            // Assets/Resources/Prefabs/UI/StaticUI/Waiting.prefab.
            return fullName.Replace(".", "/").Replace("Mahjong/", "Assets/Resources/Prefabs/") + ".prefab";
        }
    }
}
