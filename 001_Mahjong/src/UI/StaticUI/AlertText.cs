/*
 * A queued toast-style alert plus a small wait helper. Show enqueues text and activates the
 * object. Update then takes one message at a time, sizes the background to fit it, and runs a
 * coroutine that fades in, holds for two seconds and fades out. The _showing flag stops Update
 * from starting the next message until that coroutine ends, and Update deactivates the object once
 * the queue is empty. BoxAsyn is an enumerator a coroutine can yield on to wait while the MsgBox
 * object is active, and it holds the result passed to Finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mahjong.MonoBases;
using Mahjong.StaticHelpers;
using UnityEngine;
using UnityEngine.UI;

namespace Mahjong.UI.StaticUI
{
    public class AlertText : MonoBehaviourBase,IStaticUI
    {
        private Action<IStaticUI> _loaded;
        private readonly Queue<string> _showText=new Queue<string>();
        private Transform _item;
        private RectTransform _bgRect;
        private CanvasGroup _canvasGroup;
        private Text _text;
        private bool _showing;
        public static AlertText Instance { get; private set; }

        /// <summary>
        /// Loads the prefab from its type-derived path and adds this component. The callback is
        /// stored so Start can hand the loaded instance back.
        /// </summary>
        public static void Init(Action<IStaticUI> loadDel)
        {
            ResourceHelper.LoadRes<Transform>(GameController.Instance, typeof(AlertText).GetPrefabPath(), 
                trsf =>
                {
                    var go = Instantiate(trsf).gameObject;
                    go.AddComponentEx<AlertText>()._loaded = loadDel;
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
            _showText.Clear();
            StopAllCoroutines();
            _showing = false;
        }
        
        protected override void Start()
        {
            base.Start();
            // Report the load first, then hide, so the alert starts inactive with an empty queue
            // and no running fades.
            _loaded?.Invoke(this);
            Hide();
        }

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
            _item = transform.Find("Item");
            _canvasGroup = _item.GetComponent<CanvasGroup>();
            _bgRect = _item.GetChild(0).GetComponent<RectTransform>();
            _text = _item.GetComponentInChildren<Text>();
        }

        public void Show(string str)
        {
            _showText.Enqueue(str);
            gameObject.SetActive(true);
        }

        protected override void Update()
        {
            base.Update();
            if(_showing) return;
            if (_showText.Count == 0)
            {
                gameObject.SetActive(false);
                return;
            }
            _showing = true;
            _text.text = _showText.Dequeue();
            // The background width is the text's preferred width plus 50 units of padding.
            _bgRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _text.preferredWidth + 50f);
            transform.SetAsLastSibling();
            gameObject.SetActive(true);
            StartCoroutine(ShowText());
        }


        private IEnumerator ShowText()
        {
            _canvasGroup.alpha = 0f;
            yield return MoveObj.Instance.ChangeAlphaTo(_canvasGroup,1f,0.4f);
            yield return new WaitForSeconds(2f);
            yield return MoveObj.Instance.ChangeAlphaTo(_canvasGroup, 0f, 0.3f);
            _showing = false;
        }
    }

    public class BoxAsyn:IEnumerator
    {
        public MsgBoxResult Result { get; private set; }

        public void Finish(MsgBoxResult result)
        {
            Result = result;
        }


        public bool MoveNext()
        {
            // The wait continues as long as the message box object is active. Because Current is
            // null, each step lasts one frame when yielded from a Unity coroutine.
            return MsgBox.Instance.gameObject.activeSelf;
        }

        public void Reset()
        {
            throw new NotSupportedException();
        }

        public object Current => null;
    }
}
