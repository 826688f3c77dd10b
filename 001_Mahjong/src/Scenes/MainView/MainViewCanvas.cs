/*
 * Sets up the main view when its canvas wakes: after base setup it writes the contents read from
 * the "version" file into the version label, publishes itself as Instance, opens the auto-match
 * layer, masks the screen and starts the phone TCP connection.
 */
using Mahjong.Managers.PhoneManagers;
using Mahjong.UI.DialogBase;
using Mahjong.UI.DialogImple;
using Mahjong.UI.DialogImple.SwitchLayers.Layers;
using Mahjong.UI.StaticUI;
using UnityEngine;
using UnityEngine.UI;

namespace Mahjong.Scenes.MainView
{
    public class MainViewCanvas : BaseCanvas
    {
        public static MainViewCanvas Instance { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            transform.Find("Bg/Version/Text").GetComponent<Text>().text = Proto.ProtoTransfers.Interfaces.FileReader.Instance.ReadFromFile("version");
            Instance = this;
            Dialog.Instance.Show<AutoMatchLayer>(false, false, true);
            GlobalMask.Instance.Show("身份验证中……");
            PhoneTcps.Instance.TryInit();
        }
    }
}
