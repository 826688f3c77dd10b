/*
 * Boots the game before the first scene loads and stays alive across scenes as the singleton host
 * for shared services and overlay UI. Awake starts the managers, adds the networking and item
 * components to its own object, and asks each static UI type, by reflection, to load itself. Each
 * UI reports back through StaticUIInit, which counts the reports down and parents each UI.
 * SwitchScene runs a coroutine that hides the overlays and moves them under this persistent
 * object, passes through the Loading scene, then loads the target.
 */
using Mahjong.MonoBases;
using Mahjong.Scenes;
using System;
using System.Collections;
using System.Collections.Generic;
using Mahjong.Implements;
using Proto.ProtoTransfers;
using Proto.ProtoTransfers.Interfaces;
using System.Reflection;
using Mahjong.Managers.HttpManagers;
using Mahjong.Managers.PhoneManagers;
using Mahjong.Managers.TcpManagers;
using Mahjong.StaticHelpers;
using Mahjong.UI.DialogBase;
using Mahjong.UI.StaticUI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Mahjong
{
    public class GameController : MonoBehaviourBase
    {
        /// <summary>
        /// 当前场景名
        /// </summary>
        SceneNames _curScene;

        /// <summary>
        /// Number of static UI types still waiting to report back. Awake sets it to the type count
        /// and StaticUIInit decrements it.
        /// </summary>
        int _onInitStaticUI;
        /// <summary>
        /// Runs once at startup, before the first scene loads, so the controller exists before any
        /// scene object's Awake.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void Init()
        {
            new GameObject("GameController").AddComponent<GameController>();
        }

        public List<IStaticUI> StaticUIs { get; } = new List<IStaticUI>();

        /// <summary>
        /// 单例
        /// </summary>
        public static GameController Instance { get; private set; }

        public bool IsGameOver { get; private set; }

        /// <summary>
        /// 游戏结束\退出回调
        /// </summary>
        public event Action GameOver;

        public event Action PreSceneSwitch;

        /// <summary>
        /// 是否正在切换场景
        /// </summary>
        public bool IsSwitchingScene { get; private set; }

        /// <summary>
        /// 切换游戏暂停
        /// </summary>
        public bool IsPaused { get; set; }

        public Transform Canvas { get; set; }

        /// <summary>
        /// A request made while a switch is running, or for the scene that is already current, is
        /// dropped, not queued.
        /// </summary>
        public void SwitchScene(SceneNames sceneName)
        {
            if (IsSwitchingScene)
                return;
            if (_curScene == sceneName) return;
            StartCoroutine(LoadScene(sceneName));
        }

        IEnumerator LoadScene(SceneNames sceneName)
        {
            IsSwitchingScene = true;

            PreSceneSwitch?.Invoke();

            Canvas = null;
            AllMjItems.Instance.DespawnAllGameItem();
            // Overlays that do not stay on the loading screen are hidden and moved under this
            // object, which survives scene loads, so unloading the old scene does not destroy
            // them.
            foreach (var b in StaticUIs)
            {
                if (!b.ShowOnLoading)
                {
                    b.Hide();
                    b.SetParent(this.transform);
                }
            }

            ScrollHelper.StopAllCoroutines();

            // Every switch passes through the Loading scene; when EnterGame is the target, the
            // switch ends on the Loading scene.
            yield return SceneManager.LoadSceneAsync(SceneNames.Loading.ToString());
            if (sceneName != SceneNames.EnterGame)
            {
                // The Loading scene's canvas took the overlays again; move them off before it goes too.
                foreach (var b in StaticUIs)
                    if (!b.ShowOnLoading) b.SetParent(this.transform);
                yield return SceneManager.LoadSceneAsync(sceneName.ToString());
            }

            IsSwitchingScene = false;
            // The current scene is recorded only once loading completes, so SwitchScene still
            // compares against the old scene during a switch.
            _curScene = sceneName;
        }
        public bool StaticUIInitFinished { get; private set; }
        public MonoBehaviourBase ScrollHelper { get; private set; }
        /// <summary>
        /// Called by each static UI once it has loaded. Overlays shown during loading go under
        /// ConstCanvas and the rest under the current Canvas. StaticUIInitFinished turns true when
        /// the last of the listed types reports in.
        /// </summary>
        void StaticUIInit(IStaticUI staticUI)
        {
            StaticUIs.Add(staticUI);
            staticUI.SetParent(staticUI.ShowOnLoading
                ? ConstCanvas.Instance?.transform
                : Canvas?.transform);

            _onInitStaticUI--;
            if (_onInitStaticUI == 0)
            {
                StaticUIInitFinished = true;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // Set before the UI Init calls below, because each of those passes
            // GameController.Instance to ResourceHelper.LoadRes.
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Application.runInBackground = true;

            FileReaderImple.Init();
            LogImple.Init();

            var uiTypes = new HashSet<Type>()
            {
                typeof(Waiting),
                typeof(MsgBox),
                typeof(AlertText),
                typeof(GlobalMask),
                typeof(Dialog)
            };

            Action<IStaticUI> loadDel = StaticUIInit;
            // The counter expects each listed type to have a public static Init that later calls
            // loadDel once. A type without one is skipped by the null-conditional call but is
            // still counted.
            _onInitStaticUI = uiTypes.Count;
            foreach (var uiType in uiTypes)
            {
                uiType.GetMethod("Init", BindingFlags.Static | BindingFlags.Public)
                    ?.Invoke(null, new object[] { loadDel });
            }
            AudioHelper.Init();
            ConstCanvas.Init();

            Mahjong.CS_Share.Statics.InitDes.Instance.InitFromJson();
            MsgIdHelper.Instance.InitFromJson();
           
            HttpActions.Instance.Init();
            TcpActions.Instance.Init();

            HuPaiProxy.Instance.Init();
            this.gameObject.AddComponent<Https>();
            this.gameObject.AddComponent<Tcps>();
            this.gameObject.AddComponent<PhoneTcps>();
            this.gameObject.AddComponent<AllMjItems>();
            this.gameObject.AddComponent<MoveObj>();

            // A separate coroutine host, so LoadScene can stop everything running on it without
            // stopping coroutines on the controller itself, LoadScene included.
            var sch = new GameObject("ScrollHelper");
            ScrollHelper = sch.AddComponent<MonoBehaviourBase>();
            sch.transform.SetParent(this.transform);

            LogEx.Instance.LogWarn("Game Start ~~~~~~~~~~~~~~~~");

            // A saved value replaces the current SceneConst value only if that key was stored
            // earlier.
            SceneConst.Speed = PlayerPrefs.GetFloat("PlaySpeed", SceneConst.Speed);
            SceneConst.PhoneVolume = PlayerPrefs.GetFloat("PhoneVolume", SceneConst.PhoneVolume);
            _curScene = SceneNames.EnterGame;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // IsGameOver is set before GameOver fires, so handlers that read it already see true.
            IsGameOver = true;
            Mahjong.CS_Share.Entities.ThreadPoolEx.DisposeLogger();
            GameOver?.Invoke();
            LogEx.Instance.LogWarn("Game Over ~~~~~~~~~~~~~~~~");
        }

        protected override void Update()
        {
            base.Update();

            if (Instance == null)
            {
                Instance = this;
            }
        }
    }
}
