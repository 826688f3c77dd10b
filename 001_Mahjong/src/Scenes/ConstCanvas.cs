/*
 * Builds a persistent canvas that holds shared UI across scene loads. Init loads the prefab
 * through ResourceHelper, instantiates it, attaches ConstCanvas, activates it and keeps it alive
 * on scene changes. On Awake the component becomes the static Instance and moves under its own
 * transform each static UI whose ShowOnLoading is set. It also wires the child named after
 * ConstUI.SetUp to open the SetUpLayer dialog. GameController.Instance must exist first, since the
 * load and Awake both read it.
 */
using System.Collections.Generic;
using Mahjong.MonoBases;
using Mahjong.StaticHelpers;
using Mahjong.UI;
using Mahjong.UI.DialogBase;
using Mahjong.UI.DialogImple.SwitchLayers.Layers;
using Mahjong.UI.StaticUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Mahjong.Scenes
{
    public class ConstCanvas : MonoBehaviourBase
    {
        public static void Init()
        {
            ResourceHelper.LoadRes<Transform>(GameController.Instance,
                typeof(ConstCanvas).GetPrefabPath(), prefab =>
                {
                    GameObject go = Instantiate(prefab).gameObject;
                    // Awake, and so Instance, has run by the time the SetActive call below
                    // returns.
                    go.AddComponentEx<ConstCanvas>();
                    go.SetActive(true);
                    DontDestroyOnLoad(go);
                });
        }

        #region Instance

        public static ConstCanvas Instance { get; private set; }

        #endregion

        #region override

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
            HandleStaticUI();
            HandleSetBtn();
        }

        #endregion

        #region HandleStaticUI

        private void HandleStaticUI()
        {
            IEnumerable<IStaticUI> staticUis = GameController.Instance.StaticUIs;
            foreach (IStaticUI staticUI in staticUis)
                if (staticUI.ShowOnLoading)
                    staticUI.SetParent(transform);
        }

        #endregion

        #region HandleSetBtn

        private void HandleSetBtn()
        {
            Button setButton = transform.Find(nameof(ConstUI.SetUp)).GetComponent<Button>();
            setButton.onClick.AddListener(() =>
            {
                // Without this check a second click would show SetUpLayer again while it is
                // already the current dialog.
                if (Dialog.Instance.IsCurDialog<SetUpLayer>()) return;
                Dialog.Instance.Show<SetUpLayer>();
            });
        }

        #endregion
    }
}
