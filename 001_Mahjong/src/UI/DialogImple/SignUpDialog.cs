/*
 * Registration form: a click checks the name and password lengths and sends a register request.
 * Success arrives through HttpActions.RegistSucceed, which stores the credentials and closes the
 * dialog. The handler is added in Awake and removed in OnDestroy.
 */
using System.Collections;
using System.Linq;
using Mahjong.CS_Share;
using Mahjong.Managers.HttpManagers;
using Mahjong.StaticHelpers;
using Mahjong.UI.DialogBase;
using Mahjong.UI.StaticUI;
using Proto.ProtoInterface;
using UnityEngine;
using UnityEngine.UI;

namespace Mahjong.UI.DialogImple
{
    public class SignUpDialog : BaseDialog
    {
        private Button _signUpSignUpBtn;

        private InputField _signUpUserName;

        private InputField _signUpPassword;

        private ToggleGroup _gender;

        protected override void Awake()
        {
            base.Awake();

            // Removed again in OnDestroy; otherwise the event would keep calling this dialog after
            // it is destroyed.
            HttpActions.Instance.RegistSucceed += OnRegistSucceed;

            var bg = transform.Find("BG");
            _signUpSignUpBtn = bg.Find("SignUpBtn").GetComponent<Button>();
            _signUpUserName = bg.Find("UserName").GetComponent<InputField>();
            _signUpPassword = bg.Find("Password").GetComponent<InputField>();
            _gender = bg.Find("Gender").GetComponent<ToggleGroup>();

            _signUpSignUpBtn.onClick.AddListener(() => { StartCoroutine(OnSignUpBtnClicked()); });
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            HttpActions.Instance.RegistSucceed -= OnRegistSucceed;
        }

        private void OnRegistSucceed()
        {
            // Reads the fields when success arrives, so whatever they hold then is what gets
            // stored; the password goes through SecretPrefs, not PlayerPrefs.
            PlayerPrefs.SetString("UserName", _signUpUserName.text);
            SecretPrefs.SetString("Password", _signUpPassword.text);
            AlertText.Instance.Show("注册成功!");
            Dialog.Instance.CloseCur(false);
        }

        private IEnumerator OnSignUpBtnClicked()
        {
            // This one fixed password sends no request: it flips TestModel between 0 and 1 ((n +
            // 1) % 2) and closes the dialog.
            if (_signUpPassword.text == "whosyourdaddy")
            {
                PlayerPrefs.SetInt("TestModel", (PlayerPrefs.GetInt("TestModel", 0) + 1) % 2);
                yield return MsgBox.Instance.Show("测试状态改变成功!", MsgBoxStyle.Ok);
                Dialog.Instance.CloseCur(false);
                yield break;
            }

            // Lengths are counted in characters: names may be 1 to 30 and passwords 3 to 30, and
            // an empty name reports a current length of 0.
            if (_signUpUserName.text.Length < 1 ||
                _signUpUserName.text.Length > 30)
            {
                MsgBox.Instance.Show("用户名不合法",
                    string.Format("用户名长度在1-30之间\n当前：{0}", _signUpUserName.text.Length), MsgBoxStyle.Ok);
                yield break;
            }

            if (_signUpPassword.text.Length < 3 ||
                _signUpPassword.text.Length > 30)
            {
                MsgBox.Instance.Show("密码长度不正确",
                    string.Format("密码长度在3-30之间\n当前：{0}",
                        _signUpPassword.text.Length), MsgBoxStyle.Ok);
                yield break;
            }

            // The gender comes from the name of the active toggle. First throws if no toggle is
            // on, and a failed parse leaves the enum's default value.
            System.Enum.TryParse(_gender.ActiveToggles().First().transform.name, out Proto_Gender gender);
            // Nothing here waits for the reply; success is handled in OnRegistSucceed.
            Https.Instance.SendMsg(InterfaceGene.GeneRegistReq(_signUpUserName.text, _signUpPassword.text, gender));
        }
    }
}
