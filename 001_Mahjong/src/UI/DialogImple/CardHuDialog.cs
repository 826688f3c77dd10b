/*
 * A dialog that, each time it is shown, fills its title with the current room's round progress and
 * dealer, and uses its confirm button as the back button.
 */
using Mahjong.CS_Share.Statics;
using Mahjong.StaticData;
using Mahjong.UI.DialogBase;
using UnityEngine;
using UnityEngine.UI;

namespace Mahjong.UI.DialogImple
{
    public class CardHuDialog: BaseDialog
    {
        private Text _roomTimeText;
        protected override void Awake()
        {
            base.Awake();
            var bg=transform.Find("BG");
            _roomTimeText = bg.Find("Title").GetComponentInChildren<Text>();
            var btn = bg.Find("ConfirmBtn").GetComponent<Button>();
            SetGoBackBtn(btn);
        }

        public override void Show(bool noAnim, bool isBack)
        {
            var self = CurRoom.Instance.SelfRoomData;
            var roomData = self.RoomData;
            // Both counters are zero-based, hence the +1: with CurPlayTimes 0 and PlayTimes 4 the
            // title begins "1/4". The dealer part sits inside a rich-text color tag.
            _roomTimeText.text =
                $"{roomData.CurPlayTimes + 1}/"+$"{roomData.RoomConfig.PlayTimes}圈" +
                "<color=#FCF25EFF> " + MjConst.HuFang[roomData.CurDealer] + $"({roomData.CurHuTimes + 1}庄)</color>";
            base.Show(noAnim, isBack);
        }
    }
}
