/*
 * Builds a voice-phrase menu. Awake turns the first child of the Bg node into a toggle for the
 * talk button, then clones that same node once for each AudioTipsGenderEnum value. Each clone asks
 * the server to play its phrase and closes the dialog. Show refreshes the toggle's label from the
 * current talk-button state.
 */
using Mahjong.CS_Share;
using Mahjong;
using Mahjong.Managers.TcpManagers;
using Mahjong.StaticHelpers;
using Mahjong.UI.DialogBase;
using Proto.ProtoTransfers;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Mahjong.UI.DialogImple.SwitchLayers.Layers
{
    /// <summary>
    /// 语音菜单
    /// </summary>
    public class AudioTipsLayer : BaseLayerSwitch
    {
        Text _speak;  //提示语

        protected override void Awake()
        {
            base.Awake();

            Transform showLayer = BottomTrsf.Find("Bg");
            Transform cloneRoot = showLayer.GetChild(0);  //复制的根节点
            _speak = cloneRoot.GetComponentInChildren<Text>();
            Button btn = cloneRoot.GetComponentInChildren<Button>();
            btn.onClick.AddListener(() => {
                if (PhoneHelper.Instance)//控制高级模式 有没有说话电话按钮
                {
                    PhoneHelper.Instance.Show = !PhoneHelper.Instance.Show;
                    // Saves the new state as 1 or 0 under PhoneItemOn.
                    PlayerPrefs.SetInt("PhoneItemOn", PhoneHelper.Instance.Show ? 1 : 0);
                }
                Dialog.Instance.CloseCur(true);
            });

            foreach (AudioTipsGenderEnum tips in Enum.GetValues(typeof(AudioTipsGenderEnum)))  //添加所有的语音
            {
                // Each clone is parented under Bg beside the template.
                Transform trans = UnityEngine.Object.Instantiate(cloneRoot, showLayer);
                Text txt = trans.GetComponentInChildren<Text>();
                txt.text = tips.GetNameStr();
                Button btn1 = trans.GetComponentInChildren<Button>();
                btn1.onClick.AddListener(() => {
                    // The foreach variable is fresh in each iteration, so each button sends its
                    // own enum value as an int.
                    Tcps.Instance.SendMsg(InterfaceGene.GenePlayAudioReq((int)tips));
                    Dialog.Instance.CloseCur(true);
                });
            }
        }


        protected override void OnGoBackBtnClicked()
        {
            Dialog.Instance.CloseCur(true);
        }

        public override void Show(bool noAnim, bool isBack)
        {
            // With no PhoneHelper, both the label refresh and base.Show are skipped.
            if (!PhoneHelper.Instance) return;
            // The label names the action a click will perform, which is the opposite of the
            // current state.
            _speak.text = PhoneHelper.Instance.Show ? "隐藏说话按钮" : "打开说话按钮";
            base.Show(noAnim, isBack);
        }
    }


}
