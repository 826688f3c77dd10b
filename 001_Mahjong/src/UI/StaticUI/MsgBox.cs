/*
 * A shared message box that shows a title, text and a set of result buttons, and returns a BoxAsyn
 * that is completed when one button is clicked. Init loads and instantiates the prefab, and Start
 * reports to the controller and hides the box. HandleShow fills either the warning header or the
 * normal header, picks the button group by result count, binds each button and brings the box to
 * the front. The four public overloads differ only in the header and the default title.
 */
using System;
using Mahjong.MonoBases;
using Mahjong.StaticHelpers;
using Proto.ProtoTransfers;
using UnityEngine;
using UnityEngine.UI;

namespace Mahjong.UI.StaticUI
{
    /// <summary>
    /// 通用提示框
    /// </summary>
    public class MsgBox : MonoBehaviourBase, IStaticUI
    {
        /// <summary>
        /// Set once the prefab has been instantiated; until then HandleShow returns null.
        /// </summary>
        static bool _init;
        Action<IStaticUI> _loaded;
        Text _content, _warnTitle, _normalTitle;
        Transform _warn, _normal, _btnsRoot;
        public static MsgBox Instance { get; private set; }

        public static void Init(Action<IStaticUI> loadDel)
        {
            ResourceHelper.LoadRes<Transform>(GameController.Instance,
                typeof(MsgBox).GetPrefabPath(),
                trsf =>
                {
                    var obj = Instantiate(trsf).gameObject;
                    var g = obj.AddComponentEx<MsgBox>();
                    g._loaded = loadDel;
                    obj.SetActive(true);
                    _init = true;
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
            var bg = transform.Find("Bg");
            _content = bg.Find("Content").GetComponent<Text>();
            _warn = bg.Find("Warn");
            _normal = bg.Find("Normal");
            _btnsRoot = bg.Find("Btns");

            _warnTitle = _warn.Find("Title").GetComponent<Text>();
            _normalTitle = _normal.Find("Title").GetComponent<Text>();
        }

        private BoxAsyn HandleShow(string title, string content, bool showIcon, MsgBoxStyle msgBoxStyle)
        {
            // Callers get null instead of a BoxAsyn before loading completes or while a scene
            // switch runs, so they must check for it.
            if (!_init || GameController.Instance.IsSwitchingScene)
            {
                return null;
            }

            _warn.gameObject.SetActive(false);
            _normal.gameObject.SetActive(false);

            // Only one of the two headers is visible at a time; showIcon picks the warning one.
            Text tit;
            if (showIcon)
            {
                _warn.gameObject.SetActive(true);
                tit = _warnTitle;
            }
            else
            {
                _normal.gameObject.SetActive(true);
                tit = _normalTitle;
            }

            tit.text = title;
            _content.text = content;

            var asyn = new BoxAsyn();

            MsgBoxResult[] res;
            // Each style maps to its results in order. For example, YesNoCancel gives Yes, No,
            // Cancel, and that count of 3 selects the group named "3".
            switch (msgBoxStyle)
            {
                case MsgBoxStyle.Ok:
                    res = new[] { MsgBoxResult.Ok };
                    break;
                case MsgBoxStyle.OkCancel:
                    res = new[] { MsgBoxResult.Ok, MsgBoxResult.Cancel };
                    break;
                case MsgBoxStyle.YesNo:
                    res = new[] { MsgBoxResult.Yes, MsgBoxResult.No };
                    break;
                case MsgBoxStyle.YesNoCancel:
                    res = new[] { MsgBoxResult.Yes, MsgBoxResult.No, MsgBoxResult.Cancel };
                    break;
                default:
                    throw new ArgumentOutOfRangeException("msgBoxStyle", msgBoxStyle, null);
            }

            // Child 0 under Btns is left as it is; every later child is hidden before the needed
            // group is shown.
            for (int i = 1; i < _btnsRoot.childCount; i++)
            {
                _btnsRoot.GetChild(i).gameObject.SetActive(false);
            }
            var root = _btnsRoot.Find(res.Length.ToString());
            // Texts and buttons pair up by hierarchy order, so the group needs at least as many of
            // each as there are results. The box and the group are still hidden here, so inactive
            // ones are included.
            var texts = root.GetComponentsInChildren<Text>(true);
            var buttons = root.GetComponentsInChildren<Button>(true);
            root.gameObject.SetActive(true);

            for (int i = 0; i < res.Length; i++)
            {
                // Copies are taken inside the loop so each listener keeps its own result and
                // button rather than the loop index's final value.
                MsgBoxResult tmpResult = res[i];
                texts[i].text = res[i].GetNameStr();
                Button tmpBtn = buttons[i];

                // Listeners from earlier showings are removed first, so a click finishes only the
                // current BoxAsyn.
                tmpBtn.onClick.RemoveAllListeners();
                // A click completes the pending BoxAsyn with that button's result, unbinds the
                // button and hides the box.
                tmpBtn.onClick.AddListener(() =>
                {
                    asyn.Finish(tmpResult);
                    tmpBtn.onClick.RemoveAllListeners();
                    this.gameObject.SetActive(false);
                });
            }

            gameObject.SetActive(true);
            transform.SetAsLastSibling(); //放置在最前端
            return asyn;
        }

        public BoxAsyn ShowWarn(string msg, MsgBoxStyle style = MsgBoxStyle.Ok)
        {
            // Uses the default warning title together with the warning header.
            return ShowWarn("警告", msg, style);
        }

        public BoxAsyn ShowWarn(string title, string content, MsgBoxStyle style = MsgBoxStyle.Ok)
        {
            return HandleShow(title, content, true, style);
        }

        public BoxAsyn Show(string msg, MsgBoxStyle style = MsgBoxStyle.Ok)
        {
            return Show("提示", msg, style);
        }

        public BoxAsyn Show(string title, string content, MsgBoxStyle style = MsgBoxStyle.Ok)
        {
            return HandleShow(title, content, false, style);
        }
    }
}
