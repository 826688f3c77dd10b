/*
 * A full-screen mask overlay with an optional message, loaded from its prefab at startup. It
 * reports to the controller's callback from Start and then stays hidden until Show is called.
 */
using System;
using Mahjong.MonoBases;
using Mahjong.StaticHelpers;
using UnityEngine;
using UnityEngine.UI;

namespace Mahjong.UI.StaticUI
{
    public class GlobalMask : MonoBehaviourBase, IStaticUI
    {
        Text _msgText;
        Action<IStaticUI> _loaded;
        public static GlobalMask Instance { get; private set; }

        public static void Init(Action<IStaticUI> loadDel)
        {
            ResourceHelper.LoadRes<Transform>(GameController.Instance,
                typeof(GlobalMask).GetPrefabPath(),
                trsf =>
                {
                    var go = UnityEngine.Object.Instantiate(trsf).gameObject;
                    var g = go.AddComponentEx<GlobalMask>();
                    g._loaded = loadDel;
                    go.SetActive(true);
                });
        }

        public bool ShowOnLoading => false;

        public void SetParent(Transform canvas)
        {
            transform.SetParentExUI(canvas.transform);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The callback runs in Start, after Awake has found the text, and the mask is hidden
        /// straight after so it starts invisible.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            _loaded?.Invoke(this);
            Hide();
        }

        /// <summary>
        /// Moving it to the last sibling draws it above the other UI under the same parent; a null
        /// text clears the message.
        /// </summary>
        public void Show(string showText = null)
        {
            gameObject.SetActive(true);
            gameObject.transform.SetAsLastSibling();
            _msgText.text = showText;
        }

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
            _msgText = transform.Find("Text").GetComponent<Text>();
        }
    }
}
