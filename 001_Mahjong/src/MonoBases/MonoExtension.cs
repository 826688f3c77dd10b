/*
 * Extension helpers for Unity objects: get-or-add of components, and lookup that walks down
 * through last children. They also set text and listeners on uGUI controls, run a coroutine to
 * completion on the spot, and reparent with a reset local transform.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Mahjong.MonoBases
{
    public static class MonoExtension
    {
        public static T AddComponentEx<T>(this Transform trsf) where T : Component
        {
            return AddComponentEx<T>(trsf.gameObject);
        }

        public static T AddComponentEx<T>(this GameObject gameObject) where T : Component
        {
            // Returns the existing component when there is one, so repeated calls never add a
            // second one.
            var component = gameObject.GetComponent<T>();
            if (!component)
            {
                component = gameObject.AddComponent<T>();
            }

            return component;
        }

        public static T GetSelfOrLastChild<T>(this Transform trsf) where T : Object
        {
            T self = trsf.GetComponent<T>();

            // Follows only the last child at each level: self, then its last child, then that
            // child's last child. It stops at the first match, or returns null when a leaf is
            // reached with no match.
            while (!self && trsf.childCount > 0)
            {
                trsf = trsf.GetLastChild();

                self = trsf.GetComponent<T>();
            }

            return self;
        }

        public static string GetText(this Transform trsf)
        {
            Text text = trsf.GetSelfOrLastChild<Text>();

            if (!text)
            {
                return string.Empty;
            }

            return text.text;
        }

        /// <summary>
        /// An InputField found on the path takes priority over a Text. str must not be null,
        /// because ToString is called on it.
        /// </summary>
        public static void SetText(this Transform trsf, object str)
        {
            InputField input = trsf.GetSelfOrLastChild<InputField>();
            if (input)
            {
                input.text = str.ToString();
            }
            else
            {
                Text text = trsf.GetSelfOrLastChild<Text>();
                if (text)
                {
                    text.text = str.ToString();
                }
            }
        }

        public static void SetValueChanged(this Toggle toggle, UnityAction<bool> del)
        {
            // Removing first makes this a replace, so only del stays attached. RemoveAllListeners
            // drops runtime listeners only; inspector-set ones remain.
            toggle.onValueChanged.RemoveAllListeners();
            toggle.onValueChanged.AddListener(del);
        }

        public static void SetTextChanged(this Transform trsf, UnityAction<string> del)
        {
            var input = trsf.GetSelfOrLastChild<InputField>();
            if (input)
            {
                input.onValueChanged.RemoveAllListeners();
                input.onValueChanged.AddListener(del);
            }
        }

        public static void SetBtnClick(this Transform trsf, UnityAction del)
        {
            var btn = trsf.GetSelfOrLastChild<Button>();
            if (btn)
            {
                btn.SetBtnClick(del);
            }
        }

        public static void SetBtnClick(this Button btn, UnityAction del)
        {
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(del);
        }

        /// <summary>
        /// Runs the coroutine synchronously to the end inside this call and recurses into yielded
        /// IEnumerators. Other yielded values, such as wait objects, delay nothing.
        /// </summary>
        public static void HandleDirect(this IEnumerator enumerator)
        {
            while (enumerator.MoveNext())
            {
                if (enumerator.Current is IEnumerator child)
                {
                    child.HandleDirect();
                }
            }
        }

        public static Transform GetLastChild(this Transform trsf)
        {
            // A transform with no children gives index -1, which GetChild rejects.
            int childIndex = trsf.childCount - 1;
            return trsf.GetChild(childIndex);
        }

        public static void SetParentEx(this Transform trsf, Transform parent)
        {
            // SetParent keeps the world position by default. The local values are therefore reset
            // afterwards, placing the child at the parent's origin with unit scale and no
            // rotation.
            trsf.SetParent(parent);

            trsf.localPosition = Vector3.zero;
            trsf.localScale = Vector3.one;
            trsf.localEulerAngles = Vector3.zero;
        }
    }
}
