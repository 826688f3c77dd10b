/*
 * Runs the login screen. Awake shows the version text read from file, wires up the login, sign-up,
 * auto-login and test controls, and fills the fields from saved prefs. Start waits for the static
 * UI, resolves the server IP if none is known, and then sends a version check. When that check
 * succeeds and auto-login is on, a login is sent automatically, at most once per process. A
 * successful login saves the user name and password. The two HttpActions handlers are added in
 * Awake and removed in OnDestroy.
 */
namespace Mahjong.Scenes.EnterGame {
    using System;
    using System.Collections;
    using Managers.HttpManagers;
    using CS_Share;
    using Managers.TcpManagers;
    using Proto;
    using Proto.ProtoTransfers.Interfaces;
    using StaticData;
    using StaticHelpers;
    using UI.DialogBase;
    using UI.DialogImple;
    using UI.StaticUI;
    using UnityEngine;
    using UnityEngine.UI;

    public class EnterGameCanvas : BaseCanvas {
        /// <summary>
        /// Static, so it outlives this canvas when the scene is reloaded. Once any login attempt
        /// has run, manual or automatic, later version checks in the same process no longer
        /// auto-login.
        /// </summary>
        private static bool _loginOnce;

        private Transform _loginRoot;
        private Button _loginBtn;
        private Button _signUpBtn;
        private InputField _userName;
        private InputField _password;
        private Toggle _autoLogin;

        private Button _testBtn;
        private Transform _testRoot;

        protected override void Awake() {
            base.Awake();

            transform
                .Find("Bg/Version/Text")
                .GetComponent<Text>().text = FileReader.Instance.ReadFromFile("version");

            // Both handlers are removed again in OnDestroy, so a destroyed canvas is not called
            // back.
            HttpActions.Instance.CheckVersionSucceed += OnCheckVersionSucceed;
            HttpActions.Instance.LoginSucceed += OnLoginSucceed;

            #region 初始化选项

            {
                _testRoot = transform.Find("TestRoot");

                _loginRoot = transform.Find("LoginPanel");
                _loginBtn = _loginRoot.Find("LoginBtn").GetComponent<Button>();
                _signUpBtn = _loginRoot.Find("SignUpBtn").GetComponent<Button>();
                _userName = _loginRoot.Find("UserName").GetComponent<InputField>();
                _password = _loginRoot.Find("Password").GetComponent<InputField>();
                _autoLogin = _loginRoot.Find("AutoLogin").GetComponent<Toggle>();
                _autoLogin.onValueChanged.AddListener((isOn) => {
                    // The choice is written to prefs at once, so it holds even if the login later
                    // fails.
                    PlayerPrefs.SetInt("AutoLogin", isOn ? 1 : 0);
                });
                _loginBtn.onClick.AddListener(() => StartCoroutine(OnLoginBtnClicked()));
                _signUpBtn.onClick.AddListener(() => StartCoroutine(OnSignUpBtnClicked()));

                _testBtn = _testRoot.Find("TestBtn").GetComponent<Button>();
                _testBtn.onClick.AddListener(SwitchToTest);

                // Must run after the lookups above, because it writes into those fields and the
                // test root.
                InitDefaultInfo();
            }

            #endregion
        }

        protected override void Start() {
            base.Start();
            StartCoroutine(InitGameAsync());
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            HttpActions.Instance.CheckVersionSucceed -= OnCheckVersionSucceed;
            HttpActions.Instance.LoginSucceed -= OnLoginSucceed;
        }

        private void SwitchToTest() {
            GameController.Instance.SwitchScene(SceneNames.Test);
        }

        private void InitDefaultInfo() {
            // A missing key reads as 0, so auto-login starts off on a fresh install.
            _autoLogin.isOn = PlayerPrefs.GetInt("AutoLogin") == 1;
            _userName.text = PlayerPrefs.GetString("UserName");
            _password.text = SecretPrefs.GetString("Password");

            // The test panel only shows when the TestModel pref is exactly 1.
            var isTestModel = PlayerPrefs.GetInt("TestModel", 0) == 1;
            _testRoot.gameObject.SetActive(isTestModel);
        }

        private void OnCheckVersionSucceed() {
            // Fires on every successful version check, but _loginOnce limits auto-login to the
            // first chance.
            if (_autoLogin.isOn && !_loginOnce) {
                StartCoroutine(OnLoginBtnClicked());
            }
        }

        private void OnLoginSucceed() {
            // Saves the field values as they are at the moment the success arrives.
            PlayerPrefs.SetString("UserName", _userName.text);
            SecretPrefs.SetString("Password", _password.text);
        }

        private IEnumerator InitGameAsync() {
            // Polls once per frame until GameController reports the static UI is ready, so the
            // dialogs and message boxes used later exist.
            while (!GameController.Instance.StaticUIInitFinished) {
                yield return null;
            }

            if (string.IsNullOrEmpty(Address.ServerIP)) {
                // Only asked for when no server IP is known yet, and awaited before the first
                // request goes out.
                yield return Address.TryUpdateServerIp();
            }
            
            Https.Instance.SendMsg(InterfaceGene.GeneCheckVersionReq());
        }

        private IEnumerator OnSignUpBtnClicked() {
            yield return Dialog.Instance.Show<SignUpDialog>();
            // Reloads the fields after the dialog closes, so they show whatever the prefs now
            // hold.
            InitDefaultInfo();
        }

        private IEnumerator OnLoginBtnClicked() {
            // Set before validation, so even a rejected attempt stops later auto-login.
            _loginOnce = true;

            // Valid user name lengths are 1 to 30, and passwords 3 to 30. A failing check shows a
            // message box and returns without sending anything.
            if (_userName.text.Length < 1 || _userName.text.Length > 30) {
                MsgBox.Instance.Show("用户名不合法", $"用户名长度在1-30之间\n当前：{_userName.text.Length}",
                    MsgBoxStyle.Ok);
                yield break;
            }

            if (_password.text.Length < 3 || _password.text.Length > 30) {
                MsgBox.Instance.Show("密码长度不正确", $"密码长度在3-30之间\n当前：{_password.text.Length}",
                    MsgBoxStyle.Ok);
                yield break;
            }

            Https.Instance.SendMsg(InterfaceGene.GeneLoginReq(_userName.text, _password.text));
        }
    }
}
