/*
 * Base for dialogs: Show and Close only toggle the GameObject, and a background click closes the
 * current dialog unless a go-back button was registered.
 */
using System.Runtime.CompilerServices;
using Mahjong.MonoBases;
using UnityEngine;
using UnityEngine.UI;
using Extension = Mahjong.MonoBases.MonoExtension;

namespace Mahjong.UI.DialogBase
{
  public class BaseDialog : MonoBehaviourBase
  {
    public bool IsInAnim { get; protected set; }

    private bool _clickBgToClose = true;

    /// <summary>
    /// Registering a go-back button turns off closing on background click, even when the button
    /// passed is null.
    /// </summary>
    protected void SetGoBackBtn(Button btn)
    {
      _clickBgToClose = false;
      btn?.onClick.AddListener(OnGoBackBtnClicked);
    }

    protected virtual void OnBgClicked()
    {
    }

    protected virtual void OnGoBackBtnClicked()
    {
      Dialog.Instance.CloseCur();
    }

    public virtual void Show(bool noAnim, bool isBack)
    {
      gameObject.SetActive(true);
    }

    public virtual void Close(bool noAnim, bool isExistInStack)
    {
      gameObject.SetActive(false);
    }

    /// <summary>
    /// OnBgClicked runs on every background click, before any close.
    /// </summary>
    public void OnContainerBgClicked()
    {
      OnBgClicked();
      if (_clickBgToClose)
      {
        OnGoBackBtnClicked();
      }
    }
  }
}
