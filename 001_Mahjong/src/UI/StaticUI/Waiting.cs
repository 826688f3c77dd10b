/*
 * A wait indicator created once by Init from its prefab. Show moves it to the top of its parent
 * and activates it, and Hide deactivates it. The static _init flag is set only after the prefab is
 * instantiated, so both calls do nothing before loading finishes. ShowOnLoading returns true,
 * unlike AlertText.
 */
using System;
using Mahjong.MonoBases;
using Mahjong.StaticHelpers;
using UnityEngine;

namespace Mahjong.UI.StaticUI
{
    public class Waiting : MonoBehaviourBase,IStaticUI     
    {
        private static bool _init;
        private Action<IStaticUI> _loaded;

        public static Waiting Instance { get; private set; }

        public static void Init(Action<IStaticUI> loadDel)
        {
            ResourceHelper.LoadRes<Transform>(GameController.Instance, typeof(Waiting).GetPrefabPath(), 
                trsf =>
                {
                    var go = Instantiate(trsf).gameObject;
                    go.AddComponentEx<Waiting>()._loaded = loadDel;
                    go.SetActive(true);
                    // This is set inside the callback, before Start runs, so the Hide call in
                    // Start really deactivates the new object.
                    _init = true;
                });
        }
        

        public bool ShowOnLoading => true;

        public void SetParent(Transform canvas)
        {
            transform.SetParentExUI(canvas.transform);
        }
        
        public void Hide()
        {
            if(!_init) return;
            gameObject.SetActive(false);
        }

        protected override void Start()
        {
            base.Start();
            _loaded?.Invoke(this);
            Hide();
        }
        
        protected override void Awake()
        {
            base.Awake();
            Instance = this;
        }


        public void Show()
        {
            if(!_init) return;
            transform.SetAsLastSibling();
            gameObject.SetActive(true);
        }
    }
}
