/*
 * Keeps the 3D mahjong table in step with the room state held by CurRoom, and plays the tile
 * animations that server messages call for. Awake caches the table's child roots, subscribes
 * handlers to TcpActions, SelfUsing and MjHelper events (OnDestroy removes each one) and calls
 * UpdateItems. UpdateItems despawns every game tile and rebuilds the wall, discards, hands, meld
 * area, rascal tile and sign-up row from the room data. Between rebuilds, the coroutines for play,
 * deal, fa, pen and gang move single tiles between the hand, the discard piles and the meld area,
 * and end by re-laying the hand at a fixed 7.41 spacing. The sign-up members send sign-up and
 * un-sign-up requests through Tcps and redraw the sign-up row from SelfRoomData.SelfSignUp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mahjong.CS_Share.Enums;
using Mahjong.CS_Share.Statics;
using Mahjong.CS_Share;
using Mahjong.Entities;
using Mahjong.Managers.TcpManagers;
using Mahjong.MonoBases;
using Mahjong.StaticData;
using Mahjong.StaticHelpers;
using Mahjong.UI.DialogBase;
using Mahjong.UI.DialogImple;
using Proto.ProtoInterface;
using Proto.ProtoTransfers;
using Proto.ProtoTransfers.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;
using Toggle = UnityEngine.UI.Toggle;

namespace Mahjong.Scenes.Game
{
    public class MjRoot:MonoBehaviourBase
    {
        /// <summary>
        /// Play component on the same GameObject. Its ItemTouchEnabled flag is switched off while
        /// the table is not in play, and on again after a full rebuild or after the first sort.
        /// </summary>
        private Play _play;
        /// <summary>
        /// Animator on this GameObject; SortSelfUsing fires its "SelfSort" trigger.
        /// </summary>
        private Animator _admin;
        /// <summary>
        /// Most of these roots hold one child per seat, indexed by user show index, where 0 is the
        /// local seat. _signUpRoot's children are display slots instead, and _rascalRootTrsf holds
        /// the single rascal tile.
        /// </summary>
        private Transform _nUsingTrsf, _signUpRoot,_unNUsingTrsf, _unUsedTrsf, _usedTrsf,_usedMovePosTrsf, _rascalRootTrsf;
        /// <summary>
        /// Auto sign-up toggle found on the game canvas. Its state is saved in PlayerPrefs under
        /// "AutoSignUp", as 0 for on and 1 for off.
        /// </summary>
        private Toggle _autoSignUp;
        /// <summary>
        /// Two sets of four seat markers in the table center. CurPlayerChanged shows the
        /// highlighted marker for each current player and the normal marker for every other seat.
        /// </summary>
        private Transform _normalCenter,_highLightCenter;

        /// <summary>
        /// Newest tile in the discard pile of the seat that played last, as given by
        /// MjHelper.LastPlayedUserShowIndex.
        /// </summary>
        public Transform LastPlayedItem
        {
            get { return _usedTrsf.GetChild(MjHelper.LastPlayedUserShowIndex).GetLastChild(); }
        }

        /// <summary>
        /// Public entry that refreshes the center markers; UpdateItems also calls it during each
        /// rebuild.
        /// </summary>
        public void UpdateCurPlayer()
        {
            CurPlayerChanged();
        }

        /// <summary>
        /// Animates one played tile from a hand to that seat's discard pile, then reinserts the
        /// drawn tile. itemIndex is the tile's child index in the hand, itemShowNum is the tile
        /// shown in the pile, and insertIndex is passed on to InsertItem.
        /// </summary>
        public IEnumerator PlayItem(int userShowIndex, int itemIndex, int insertIndex, int itemShowNum)
        {
            LogEx.Instance.LogInfo("PlayItem Start");
            //语音
            if (itemShowNum.IsFaOrRascal())
                AudioHelper.Instance.PlayAudio(AudioMjExGenderEnum.AiYa, MjHelper.GetGender(userShowIndex));
            else
            {
                AudioHelper.Instance.PlayAudio(itemShowNum.ToRealNum(), MjHelper.GetGender(userShowIndex));
            }
            var tempUsing = _nUsingTrsf.GetChild(userShowIndex);
            var currentItem = tempUsing.GetChild(itemIndex);
            // For the local hand, the child at itemIndex is used only if it shows
            // MjHelper.LastPlayedItemShowNum; otherwise the tile is looked up by real number
            // through GetLastItemInSelfUsing. For other seats, the hand tile is despawned and
            // replaced by a fresh tile spawned for itemShowNum.
            if (userShowIndex == 0)
            {
                if (MjHelper.GetItemShowNum(currentItem) != MjHelper.LastPlayedItemShowNum)
                    currentItem = MjHelper.GetLastItemInSelfUsing(itemShowNum.ToRealNum());
            }
            else
            {
                AllMjItems.Instance.DespawnItem(currentItem);
                currentItem = AllMjItems.Instance.GetItemByInt(itemShowNum);
            }
            var tempUsed = _usedTrsf.GetChild(userShowIndex);
            // The child count is read before the tile joins the pile, so it is the slot index the
            // new tile takes in MjHelper.GetUsedPos.
            var tempIndex = tempUsed.childCount;
            currentItem.SetParentEx(tempUsed);
            var tempPos = MjHelper.GetUsedPos(tempIndex);
            // Only the first fourteen slots animate. Integer division by 7 gives 0 or 1 for slots
            // 0 to 13 (13 / 7 = 1), and such a tile starts at GetUsedPos(index, true) before
            // moving to its slot. From slot 14 on (14 / 7 = 2), the tile is placed directly.
            if (tempIndex / 7 < 2)
            {
                currentItem.localPosition = MjHelper.GetUsedPos(tempIndex, true);
                yield return MoveObj.Instance.MoveTo(currentItem, tempPos, SceneConst.Speed);
            }
            else
            {
                currentItem.localPosition = tempPos;
            }
            //当插入位置在摸牌位置时，插入位置由自己的插入位置获取
            yield return InsertItem(insertIndex, tempUsing);
        }


        /// <summary>
        /// Moves one hand tile to the front of that seat's meld area (the UnNUsing child), then
        /// reinserts the drawn tile. A blank tile is swapped for a freshly spawned tile 99 before
        /// it moves.
        /// </summary>
        public IEnumerator FaItem(int userShowIndex, int faIndex, int insertIndex)
        {
            LogEx.Instance.LogInfo("FaItem Start");
            AudioHelper.Instance.PlayAudio(AudioMjExGenderEnum.Fa, MjHelper.GetGender(userShowIndex));
            var tempUsing = _nUsingTrsf.GetChild(userShowIndex);
            var faItem = tempUsing.GetChild(faIndex);
            var tempUnNormal = _unNUsingTrsf.GetChild(userShowIndex);

            if (MjHelper.IsBlank(faItem))
            {
                AllMjItems.Instance.DespawnItem(faItem);
                faItem = AllMjItems.Instance.GetItemByInt(99);
            }
            // The tile stays hidden while the meld area shifts, and is shown again once it has its
            // new parent.
            faItem.gameObject.SetActive(false);

            //已经有发/手杀，
            if (tempUnNormal.childCount > 0)
            {
                // Before the tile is added, everything already in the meld area slides along x.
                // The shift is -7.41 (one tile step) when a fa tile is already there, or -9.8 when
                // the area holds only melds. The -9.8 matches the gap UpdateUnNormalUsing leaves
                // between the fa tiles and the first meld.
                bool existFaItem = false;
                for (int i = 0; i < tempUnNormal.childCount; i++)
                {
                    if (tempUnNormal.GetChild(i).IsFaTrsf())
                    {
                        existFaItem = true;
                        break;
                    }
                }
                float moveDistance = existFaItem ? -7.41f : -9.8f;
                for (int i = 0; i < tempUnNormal.childCount; i++)
                {
                    // These moves run side by side and are not awaited one by one; the single wait
                    // of SceneConst.Speed below covers all of them.
                    MoveObj.Instance.MoveTo(tempUnNormal.GetChild(i),
                        tempUnNormal.GetChild(i).localPosition+new Vector3(moveDistance, 0), SceneConst.Speed);
                }
                yield return new WaitForSeconds(SceneConst.Speed);
            }

            faItem.SetParentEx(tempUnNormal);
            faItem.gameObject.SetActive(true);
            // The new fa tile becomes the first child, which keeps fa tiles ahead of meld holders
            // in child order. GangItem relies on this when it offsets existPenIndex by the fa
            // count.
            faItem.SetAsFirstSibling();
            yield return InsertItem(insertIndex, tempUsing);
        }

        /// <summary>
        /// Builds a gang meld for a seat and places it in the meld area. gangIndex is the first
        /// hand tile used, and existPenIndex locates the pen being upgraded for GangSelf.
        /// gangShowNum is the face shown for other seats; for GangOther it is taken from the last
        /// discard.
        /// </summary>
        public IEnumerator GangItem(int userShowIndex, int gangIndex, int insertIndex, Proto_GangType gangType, int existPenIndex,int gangShowNum=0)
        {
            LogEx.Instance.LogInfo("GangItem Start");
            AudioHelper.Instance.PlayAudio(AudioMjExGenderEnum.Gang, MjHelper.GetGender(userShowIndex));
            var tempUsing = _nUsingTrsf.GetChild(userShowIndex);
            //添加所有的杠牌
            List<Transform> gangItems = new List<Transform>();
            switch (gangType)
            {
                case Proto_GangType.AnGang:
                    // An insertIndex of -2 means the fourth tile is the hand's last child, rather
                    // than the tile after the three consecutive ones starting at gangIndex.
                    if (insertIndex == -2)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            gangItems.Add(tempUsing.GetChild(gangIndex + i));
                        }
                        gangItems.Add(tempUsing.GetLastChild());
                    }
                    else
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            gangItems.Add(tempUsing.GetChild(gangIndex + i));
                        }
                    }
                    break;
                // GangSelf takes one hand tile; the other three come from the existing pen holder
                // below, giving four in all.
                case Proto_GangType.GangSelf:
                    gangItems.Add(tempUsing.GetChild(gangIndex));
                    break;
                // GangOther takes three hand tiles; the fourth is the last discard, added after
                // the face swap.
                case Proto_GangType.GangOther:
                    for (int i = 0; i < 3; i++)
                    {
                        gangItems.Add(tempUsing.GetChild(gangIndex + i));
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException("gangType", gangType, null);
            }
            // For other seats, the gathered hand tiles are replaced with spawned tiles of
            // gangShowNum. When gangShowNum stays 0, the hand tiles are kept as they are.
            if (userShowIndex != 0)
            {
                if (gangType == Proto_GangType.GangOther)
                {
                    gangShowNum = MjHelper.LastPlayedItemShowNum;
                }
                if (gangShowNum > 0)
                {
                    for (int i = 0; i < gangItems.Count; i++)
                    {
                        AllMjItems.Instance.DespawnItem(gangItems[i]);
                        gangItems[i] = AllMjItems.Instance.GetItemByInt(gangShowNum);
                    }
                }
            }
            // The discard is added only after the swap, so the played tile itself moves into the
            // meld instead of being replaced.
            if (gangType == Proto_GangType.GangOther)
            {
                //抓到的点杠牌在已出牌中
                var tempUsed = _usedTrsf.GetChild(MjHelper.LastPlayedUserShowIndex);
                gangItems.Add(tempUsed.GetLastChild());
            }
            var penGangType = gangType == Proto_GangType.AnGang ? PenGangType.AnGang : PenGangType.MingGang;
            var tempUnNormal = _unNUsingTrsf.GetChild(userShowIndex);
            var tempStartX = 0f;
            // Upgrading a pen: existPenIndex is raised by the number of fa tiles, because those
            // are the first children. For example, existPenIndex 1 with two fa tiles gives child
            // 3. Every child from there on slides by the MingGang length minus the Pen length so
            // the wider gang fits. The pen's tiles are then detached into gangItems, the pen
            // holder is despawned, and the gang takes the pen's old x.
            if (gangType == Proto_GangType.GangSelf)
            {
                //添加原碰位置到tempStartX
                var tempDistance = MjHelper.PenGanLength[PenGangType.MingGang] - MjHelper.PenGanLength[PenGangType.Pen];
                int existFaItemNum = 0;
                for (int i = 0; i < tempUnNormal.childCount; i++)
                {
                    if (tempUnNormal.GetChild(i).IsFaTrsf())
                    {
                        existFaItemNum++;
                    }
                }
                existPenIndex += existFaItemNum;
                //原碰位置右移
                for (int i = existPenIndex; i < tempUnNormal.childCount; i++)
                {
                    var temp = tempUnNormal.GetChild(i);
                    MoveObj.Instance.MoveTo(temp, temp.localPosition + new Vector3(tempDistance, 0f), SceneConst.Speed);
                }
                //删除原碰贴图
                var tempPen = tempUnNormal.GetChild(existPenIndex);
                tempStartX = tempPen.localPosition.x;
                for (int i = 0; i < tempPen.childCount; i++)
                {
                    // Each slot of a meld holder carries its tile as child 0.
                    var temItem = tempPen.GetChild(i).GetChild(0);
                    temItem.SetParent(null);
                    gangItems.Add(temItem);
                }
                AllMjItems.Instance.DespawnItem(tempPen);
            }

            //得到笼罩
            var tempUnNormalGang = AllMjItems.Instance.GetUnNormalByType(penGangType);
            //填充3d牌
            for (int i = 0; i < gangItems.Count; i++)
            {
                // Holder slots are filled in list order, so gangItems must not outnumber the
                // holder's children.
                gangItems[i].SetParentEx(tempUnNormalGang.GetChild(i));
            }
            var tempPos = 0f;
            // A non-negative existPenIndex uses the recorded start x (0 unless GangSelf recorded
            // one). Otherwise the meld goes after the last child: its x plus -9.8 after a fa tile,
            // or plus that meld type's PenGanLength, and 0 in an empty area. This is worked out
            // before the new holder is parented, so GetLastChild does not return the holder
            // itself.
            if (existPenIndex>=0)
            {
                tempPos = tempStartX;
            }
            else if (tempUnNormal.childCount > 0)
            {
                var tempLastChild = tempUnNormal.GetLastChild();
                tempPos += tempLastChild.localPosition.x;
                if (tempLastChild.IsFaTrsf())
                {
                    tempPos += -9.8f;
                }
                else
                {
                    tempPos += MjHelper.PenGanLength[tempLastChild.GetPenGangType()];
                }
            }

            tempUnNormalGang.SetParentEx(tempUnNormal);
            tempUnNormalGang.localPosition=new Vector3(tempPos, 0f);
            //当插入在摸牌位置时，插入位置为手杠牌位置
            yield return ResetUsingPos(tempUsing);
            yield return InsertItem(insertIndex, tempUsing);
            // Sign-ups are checked with the real number of the first gathered tile, after the hand
            // has been closed up and the drawn tile reinserted.
            CheckSignUpAfterPenGang(gangItems[0].GetItemRealNum());
        }

        /// <summary>
        /// Builds a pen meld from the two hand tiles at penIndex and penIndex + 1, plus the last
        /// discard of the seat that played last. For other seats, the two hand tiles are swapped
        /// for spawned copies of the last played tile. This handler is subscribed to
        /// TcpActions.Pen.
        /// </summary>
        private IEnumerator PenItem(int userShowIndex, int penIndex)
        {
            LogEx.Instance.LogInfo("PenItem Start");
            AudioHelper.Instance.PlayAudio(AudioMjExGenderEnum.Peng, MjHelper.GetGender(userShowIndex));
            var tempUsing = _nUsingTrsf.GetChild(userShowIndex);
            List<Transform> penItems = new List<Transform>();
            for (int i = 0; i < 2; i++)
            {
                penItems.Add(tempUsing.GetChild(penIndex + i));
            }

            if (userShowIndex != 0)
            {
                for (int i = 0; i < penItems.Count; i++)
                {
                    AllMjItems.Instance.DespawnItem(penItems[i]);
                    penItems[i] = AllMjItems.Instance.GetItemByInt(MjHelper.LastPlayedItemShowNum);
                }
            }
            var tempUsed = _usedTrsf.GetChild(MjHelper.LastPlayedUserShowIndex);
            penItems.Add(tempUsed.GetLastChild());
            var penRoot = AllMjItems.Instance.GetUnNormalByType(PenGangType.Pen);
            for (int i = 0; i < penItems.Count; i++)
            {
                penItems[i].SetParentEx(penRoot.GetChild(i));
            }
            var tempUnNormal = _unNUsingTrsf.GetChild(userShowIndex);
            // The hand is re-laid before the meld's x is taken. The x rule matches GangItem's: the
            // last child's x plus -9.8 after a fa tile, or plus that child's meld length.
            yield return ResetUsingPos(tempUsing);
            var tempPos = 0f;
            if (tempUnNormal.childCount > 0)
            {
                var tempLastChild = tempUnNormal.GetLastChild();
                tempPos += tempLastChild.localPosition.x;
                if (tempLastChild.IsFaTrsf())
                {
                    tempPos += -9.8f;
                }
                else
                {
                    tempPos += MjHelper.PenGanLength[tempLastChild.GetPenGangType()];
                }
            }
            // The holder is parented only after tempPos is worked out, so GetLastChild above did
            // not return the new holder.
            penRoot.SetParentEx(tempUnNormal);
            penRoot.localPosition = new Vector3(tempPos, 0f);
            // Unlike GangItem, there is no InsertItem step here.
            CheckSignUpAfterPenGang(penItems[0].GetItemRealNum());
        }

        /// <summary>
        /// Moves the hand's last child to insertIndex, then re-lays the whole hand. For the local
        /// hand, the given index is ignored and MjHelper.GetInsertIndex(99) is used instead.
        /// </summary>
        private IEnumerator InsertItem(int insertIndex, Transform tempUsing)
        {
            LogEx.Instance.LogInfo("InsertItem Start");
            if (tempUsing == MjHelper.CurSelfUsing)
            {
                insertIndex=MjHelper.GetInsertIndex(99);
            }
            // Nothing moves when insertIndex is negative or already equals the last index; only
            // ResetUsingPos runs.
            if (insertIndex > -1 && insertIndex != tempUsing.childCount - 1)
            {
                var lastGet = tempUsing.GetLastChild();
                // The tile is raised to z 11.22, then slid to x = insertIndex * 7.41 - 3.13 -
                // 1.41; for example, index 2 gives 14.82 - 4.54 = 10.28. Setting the sibling index
                // afterwards lets ResetUsingPos place it at 7.41 * insertIndex.
                yield return MoveObj.Instance.MoveTo(lastGet, new Vector3(lastGet.localPosition.x, 0, 11.22f),
                    SceneConst.Speed, new Vector3(0, 25));
                var tempPosX = insertIndex * 7.41f;
                yield return
                    MoveObj.Instance.MoveTo(lastGet, new Vector3(tempPosX - 3.13f - 1.41f, 0, 11.22f),
                        SceneConst.Speed);
                lastGet.SetSiblingIndex(insertIndex);
            }
            yield return ResetUsingPos(tempUsing);
        }

        /// <summary>
        /// Draws one tile from the wall to a seat's hand. The wall row is
        /// RoomData.LastPopRealUserIndex converted to a show index, not userShowIndex, which is the
        /// receiving seat. DealType.Next takes the row's first child, and DealType.Last takes
        /// GetLastChildTop.
        /// </summary>
        private IEnumerator DealItem(int userShowIndex, int itemShowNum, DealType dealType)
        {
            LogEx.Instance.LogInfo("DealItem Start");
            AudioHelper.Instance.PlayAudio(AudioEffectEnum.Deal);
            var tempUserShowIndex = MjHelper.ConvertUserToShow(CurRoom.Instance.SelfRoomData.RoomData.LastPopRealUserIndex);


            var tempNotUsed = _unUsedTrsf.GetChild(tempUserShowIndex);

            Transform tempUnUsedItem;
            switch (dealType)
            {
                case DealType.Next:
                    tempUnUsedItem = tempNotUsed.GetChild(0);
                    // A tile that is not blank is despawned and the tile at the same position is
                    // read again. This happens once only.
                    if (!MjHelper.IsBlank(tempUnUsedItem))
                    {
                        AllMjItems.Instance.DespawnItem(tempUnUsedItem);
                        tempUnUsedItem = tempNotUsed.GetChild(0);
                    }
                    break;
                case DealType.Last:
                    tempUnUsedItem = tempNotUsed.GetLastChildTop();
                    if (!MjHelper.IsBlank(tempUnUsedItem))
                    {
                        AllMjItems.Instance.DespawnItem(tempUnUsedItem);
                        tempUnUsedItem = tempNotUsed.GetLastChildTop();
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException("dealType", dealType, null);
            }
            // With a positive itemShowNum, the wall tile is swapped for that face at the same
            // parent and local position. Otherwise the wall tile is kept as it is.
            if (itemShowNum>0)
            {
                var tempCaller = tempUnUsedItem.parent;
                var tempEulerAngle = tempUnUsedItem.localPosition;
                AllMjItems.Instance.DespawnItem(tempUnUsedItem);
                tempUnUsedItem = AllMjItems.Instance.GetItemByInt(itemShowNum);
                tempUnUsedItem.SetParentEx(tempCaller);
                tempUnUsedItem.localPosition = tempEulerAngle;
            }
            // The tile drops to y -10 and is reparented to the seat's UsedMovePos point;
            // Transform.SetParent keeps its world position. It then has its angles fixed and
            // animates to local zero, with x angle 157 for the local seat and 90 otherwise.
            yield return MoveObj.Instance.MoveTo(tempUnUsedItem, new Vector3(tempUnUsedItem.localPosition.x, -10),
                SceneConst.Speed);

            tempUnUsedItem.SetParent(_usedMovePosTrsf.GetChild(userShowIndex));//更改父节点
            MjHelper.FixLocalEulerAngles(tempUnUsedItem);

            yield return MoveObj.Instance.MoveTo(tempUnUsedItem, tempUnUsedItem.localPosition, SceneConst.Speed, Vector3.zero);
            var tempZAngle = userShowIndex==0?157:90;
            yield return MoveObj.Instance.MoveTo(tempUnUsedItem, Vector3.zero, SceneConst.Speed, new Vector3(tempZAngle,0,0));
            yield return new WaitForSeconds(SceneConst.Speed);

            var tempNUsing = _nUsingTrsf.GetChild(userShowIndex);
            var playWaitting = CurRoom.Instance.AllUsings.MjGetShow<UsingItem>(userShowIndex).PlayWaitting;
            var tempPlayWaittingOffset = playWaitting ? 4 : 0;
            // The tile goes one step (7.41) past the hand's last child, plus 4 more when the
            // seat's PlayWaitting is set, the same gap a rebuild gives the last tile. For example,
            // a last child at 44.46 with waiting on gives 55.87.
            var tempLastPosX = tempNUsing.GetLastChild().localPosition.x + 7.41f + tempPlayWaittingOffset;//因为0位置有摸牌占位
            tempUnUsedItem.SetParentEx(tempNUsing);
            tempUnUsedItem.localPosition = new Vector3(tempLastPosX, 0f);
            LogEx.Instance.LogInfo("dealItem Index:", tempUnUsedItem.GetSiblingIndex());
            // Only the local hand sorts the new tile in here, and only while PlayWaitting is not
            // set.
            if (userShowIndex == 0 && !CurRoom.Instance.SelfUsing.PlayWaitting)
            {
                var tempInsertIndex = MjHelper.GetInsertIndex(99);
                yield return InsertItem(tempInsertIndex, tempNUsing);
            }

        }

        /// <summary>
        /// Sends every hand tile to x = 7.41 * child index with zero angles, all at once, then
        /// waits SceneConst.Speed once. Child order therefore decides the final layout.
        /// </summary>
        private IEnumerator ResetUsingPos(Transform tempUsing)
        {
            for (int i = 0; i < tempUsing.childCount; i++)
            {
                MoveObj.Instance.MoveTo(tempUsing.GetChild(i),
                    new Vector3((7.41f) * i, 0), SceneConst.Speed, Vector3.zero);
            }
            yield return new WaitForSeconds(SceneConst.Speed);
        }

        /// <summary>
        /// Caches the scene roots, turns the center toward the local seat, restores the auto
        /// sign-up toggle, subscribes the handlers and builds the table from the room state.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            _play = gameObject.GetComponent<Play>();
            _admin = GetComponent<Animator>();
            // The local hand is the child named "1" under NUsing; InsertItem compares against this
            // transform.
            MjHelper.CurSelfUsing = transform.Find("NUsing/1");
            _signUpRoot = transform.Find("SignUp/Root");
            _nUsingTrsf = transform.Find("NUsing");//存放摸牌区物体
            _unNUsingTrsf = transform.Find("UnNUsing");//手牌区的手杠和发
            _unUsedTrsf = transform.Find("NotUsed");
            _usedTrsf = transform.Find("Used");
            _usedMovePosTrsf = transform.Find("UsedMovePos");
            _rascalRootTrsf = transform.Find("Rascal/Root");
            var tempCenter = transform.Find("Center");
            // For example, SelfIndex 1 gives (2 + 1) * 90 = 270 degrees around y.
            var tempAngle = (2+CurRoom.Instance.SelfRoomData.SelfIndex) * 90;//0是自己的座位indx,1,上座位，2对面，3下座位
            tempCenter.localEulerAngles = new Vector3(0, tempAngle, 0);
            _normalCenter = tempCenter.Find("Normal");
            _highLightCenter = tempCenter.Find("HighLight");

            _autoSignUp = GameController.Instance.Canvas.Find("AutoSignUp").GetComponent<Toggle>();
            // A missing key reads as 0, so auto sign-up starts switched on until the player turns
            // it off.
            _autoSignUp.isOn = PlayerPrefs.GetInt("AutoSignUp")!=1;
            _autoSignUp.onValueChanged.AddListener(OnAutoSignChanged);
            #region EventListen
            TcpActions.Instance.StartGame += OnStartGame;
            TcpActions.Instance.PlayOne += PlayItem;
            TcpActions.Instance.CurPlayerChanged += CurPlayerChanged;
            TcpActions.Instance.DealOne += DealItem;
            TcpActions.Instance.Fa += FaItem;
            TcpActions.Instance.Pen += PenItem;
            TcpActions.Instance.Gang += GangItem;
            TcpActions.Instance.Hu += ShowHuDialog;
            TcpActions.Instance.CardHu += ShowCardHuDialog;
            //自动过注消息监听，所见
            TcpActions.Instance.SignUpChanged += UpdateSignUpItemsShow;
            //过注物体新增监听事件 spawn
            SelfUsing.GetOneRealNum += AddSignUp;
            SelfUsing.RemoveOneRealNum += RemoveSignUp;
            //其他玩家的出牌或杠牌时码桌或者杠牌动画播放完之后，会导致自己的所见牌变化，此时更新所见
            MjHelper.AllKnowItemChanged+=UpdateSignUpItemsShow;
            #endregion
            // UpdateItems needs the fields and the toggle set up above, so it runs last.
            UpdateItems();
        }

        /// <summary>
        /// Removes every handler added in Awake, so TcpActions, SelfUsing and MjHelper keep no
        /// handler pointing into a destroyed MjRoot.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            TcpActions.Instance.StartGame -= OnStartGame;
            TcpActions.Instance.PlayOne -= PlayItem;
            TcpActions.Instance.CurPlayerChanged -= CurPlayerChanged;
            TcpActions.Instance.DealOne -= DealItem;
            TcpActions.Instance.Fa -= FaItem;
            TcpActions.Instance.Pen -= PenItem;
            TcpActions.Instance.Gang -= GangItem;
            TcpActions.Instance.Hu -= ShowHuDialog;
            TcpActions.Instance.CardHu -= ShowCardHuDialog;
            TcpActions.Instance.SignUpChanged -= UpdateSignUpItemsShow;
            SelfUsing.GetOneRealNum -= AddSignUp;
            SelfUsing.RemoveOneRealNum -= RemoveSignUp;
            MjHelper.AllKnowItemChanged -= UpdateSignUpItemsShow;
        }

        /// <summary>
        /// Plays one of three win voices in the winner's gender: soundIndex 0 to 2 maps to enum
        /// values 4 to 6. It then waits for HuDialog to finish and asks the server to start the
        /// next game. Random is seeded from the current millisecond, so two calls within the same
        /// millisecond pick the same voice.
        /// </summary>
        private IEnumerator ShowHuDialog(Proto_HuRes bHuRes)
        {
            var soundIndex = new Random(DateTime.Now.Millisecond).Next(0, 3);
            AudioHelper.Instance.PlayAudio((AudioMjExGenderEnum) (soundIndex + 4),
                MjHelper.GetGender(MjHelper.ConvertUserToShow(bHuRes.HuUserIndex)));
            yield return Dialog.Instance.Show<HuDialog>();
            //点击自动开始游戏协议
            Tcps.Instance.SendMsg(InterfaceGene.GeneReadyToStartReq());
        }

        /// <summary>
        /// Same flow as ShowHuDialog, without the voice.
        /// </summary>
        private IEnumerator ShowCardHuDialog()
        {
            var tempResult=Dialog.Instance.Show<CardHuDialog>();
            yield return tempResult;
            //点击开始游戏
            Tcps.Instance.SendMsg(InterfaceGene.GeneReadyToStartReq());
        }


        /// <summary>
        /// A new game rebuilds the whole table first, then runs the first sort.
        /// </summary>
        private IEnumerator OnStartGame()
        {
            UpdateItems();
            yield return SortSelfUsing();
        }
        /// <summary>
        /// 第一轮理牌
        /// </summary>
        /// <returns></returns>
        private IEnumerator SortSelfUsing()
        {
            // Touch is enabled only after the half-second wait and the trigger, so tiles cannot be
            // moved before the sort starts.
            yield return new WaitForSeconds(0.5f);
            _admin.SetTrigger("SelfSort");
            _play.ItemTouchEnabled = true;
        }

        /// <summary>
        /// Resets all four seats to the normal marker, then highlights every index in
        /// RoomData.CurPlayer, so more than one seat can be highlighted at once.
        /// </summary>
        private void CurPlayerChanged()
        {
            LogEx.Instance.LogInfo("CurPlayerChanged Start");
            var tempCurPlayer = CurRoom.Instance.SelfRoomData.RoomData.CurPlayer;
            for (int i = 0; i < 4; i++)
            {
                _normalCenter.GetChild(i).gameObject.SetActive(true);
                _highLightCenter.GetChild(i).gameObject.SetActive(false);
            }
            foreach (var t in tempCurPlayer)
            {
                _normalCenter.GetChild(t).gameObject.SetActive(false);
                _highLightCenter.GetChild(t).gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Switching on signs up every valid tile not yet signed up; switching off withdraws them
        /// all. When a request was sent, the toggle is disabled for one second. Outside a started
        /// game the method returns at once, so the choice is neither sent nor saved.
        /// </summary>
        private void OnAutoSignChanged(bool check)
        {
            if (!CurRoom.Instance.SelfRoomData.RoomData.IsStart)
                return;
            if (!check?UnSignUpAll() : SignUpAll())
            {
                //防止重复点击
                _autoSignUp.enabled = false;
                StartCoroutine(EnableAutoSignUp());
            }
            // Saved as 0 for on and 1 for off, matching the read in Awake.
            PlayerPrefs.SetInt("AutoSignUp",check?0:1);
        }

        private IEnumerator EnableAutoSignUp()
        {
            yield return new WaitForSeconds(1);
            _autoSignUp.enabled = true;
        }



        /// <summary>
        /// 自动理牌
        /// </summary>
        private void EventSelfSort()
        {
            // Sorting changes only the hand data, so the local hand's tiles are rebuilt from it
            // afterwards.
            CurRoom.Instance.SelfUsing.Sort();
            UpdateSelfNUsing();
        }

        /// <summary>
        /// Despawns every tile in the local hand and respawns them from the data for show index 0.
        /// The while loop reads child 0 each time, so it ends only once DespawnItem takes the tile
        /// out of the hand.
        /// </summary>
        private void UpdateSelfNUsing()
        {
            while (MjHelper.CurSelfUsing.childCount>0)
            {
                AllMjItems.Instance.DespawnItem(MjHelper.CurSelfUsing.GetChild(0));
            }

            var tempList = CurRoom.Instance.AllUsings.MjGetShow<UsingItem>(0);
            var tempPlayWaitting=tempList.PlayWaitting;
            var tempUsing = tempList.NormalItems;
            for (int i = 0; i < tempUsing.Count; i++)
            {
                var tempItem = AllMjItems.Instance.GetItemByInt(tempUsing[i]);
                tempItem.SetParentEx(MjHelper.CurSelfUsing);
                var localPosX = 7.41f * i;
                //判断是否播放等待动画，是最后一张牌，则+offset
                if (i == tempUsing.Count - 1 & tempPlayWaitting)
                {
                    // The last tile sits 4 further right while PlayWaitting is set. For example,
                    // the fourteenth tile (i = 13) goes to 96.33 + 4 = 100.33.
                    localPosX += 4f;
                }
                tempItem.localPosition = new Vector3(localPosX, 0);
            }
        }

        /// <summary>
        /// Full rebuild: despawns all game tiles, then redraws the wall and the center markers.
        /// Before a game starts, or during HuPause, it stops there with touch disabled. Otherwise
        /// it replaces the rascal tile, redraws discards, hands, melds and sign-ups, and enables
        /// touch.
        /// </summary>
        private void UpdateItems()
        {
            AllMjItems.Instance.DespawnAllGameItem();
            UpdateUnUsedItems();
            UpdateCurPlayer();
            if (!CurRoom.Instance.SelfRoomData.RoomData.IsStart || CurRoom.Instance.SelfRoomData.RoomData.HuPause)
            {
                _play.ItemTouchEnabled = false;
                return;
            }
            //一杯茶或者一局结束时，赖子会被清除
            while (_rascalRootTrsf.childCount > 0)
            {
                AllMjItems.Instance.DespawnItem(_rascalRootTrsf.GetChild(0));
            }
            AllMjItems.Instance.GetItemByInt(CurRoom.Instance.SelfRoomData.RoomData.Rascal.ToShowNum(), false)
                .SetParentEx(_rascalRootTrsf);
            UpdateUsedItems();
            UpdateNormalUsing();
            UpdateUnNormalUsing();
            UpdateSignUpItems();
            UpdateSignUpItemsShow();

            _play.ItemTouchEnabled = true;
        }

        /// <summary>
        /// Lays out each seat's meld area: fa tiles run from x 0 leftward in steps of -7.41, then
        /// the melds follow. After the fa tiles the start moves back one step and then on by -9.8,
        /// so the first meld sits 9.8 past the last fa tile. For example, two fa tiles at 0 and
        /// -7.41 give -14.82 + 7.41 - 9.8 = -17.21. Each meld then advances x by its PenGanLength.
        /// </summary>
        private void UpdateUnNormalUsing()
        {
            var allUsing = CurRoom.Instance.AllUsings;
            for (int userShowIndex = 0; userShowIndex < 4; userShowIndex++)
            {
                var usedUnNormal = _unNUsingTrsf.GetChild(userShowIndex);

                var nextPosX =0f;//首个元素和最后元素正是笼罩边缘，方便计算
                //摆发牌
                var faItems = allUsing.MjGetShow<UsingItem>(userShowIndex).FaItems;
                foreach (var faItem in faItems)
                {
                    var item = AllMjItems.Instance.GetItemByInt(faItem);
                    item.SetParentEx(usedUnNormal);
                    item.localPosition = new Vector3(nextPosX, 0);
                    nextPosX += -7.41f;
                }
                if (faItems.Count > 0)
                {
                    nextPosX += 7.41f;
                    nextPosX += -9.8f;
                }
                //摆手杠，碰牌 只有一次
                foreach (var notNormalItem in allUsing.MjGetShow<UsingItem>(userShowIndex).UnNormalItems)
                {
                    //得到笼罩
                    var tempUnNormalList =
                        AllMjItems.Instance.GetUnNormalByType(notNormalItem.GetPenGangType());
                    tempUnNormalList.SetParentEx(usedUnNormal);
                    //添加大小位置
                    tempUnNormalList.localPosition=new Vector3(nextPosX, 0);
                    //填充3d牌
                    for (int i = 0; i < tempUnNormalList.childCount; i++)
                    {
                        // Every slot of the holder gets the same tile, taken from GetPenGangNum.
                        AllMjItems.Instance.GetItemByInt(notNormalItem.GetPenGangNum())
                            .SetParentEx(tempUnNormalList.GetChild(i));
                    }
                    nextPosX+=MjHelper.PenGanLength[notNormalItem.GetPenGangType()];
                }
            }
        }

        /// <summary>
        /// Lays out all four hands at 7.41 per tile, with the last tile 4 further right when that
        /// seat's PlayWaitting is set. Unlike UpdateSelfNUsing it does not despawn first, because
        /// UpdateItems has already cleared the table.
        /// </summary>
        private void UpdateNormalUsing()
        {
            var allUsing = CurRoom.Instance.AllUsings;
            for (var i = 0; i < 4; i++)
            {
                var playWaitting = allUsing.MjGetShow<UsingItem>(i).PlayWaitting;
                var normalItems = allUsing.MjGetShow<UsingItem>(i).NormalItems;
                var usedNormal = _nUsingTrsf.GetChild(i);
                for (int j = 0; j < normalItems.Count; j++)
                {
                    var item = AllMjItems.Instance.GetItemByInt(normalItems[j]);
                    item.SetParentEx(usedNormal);
                    var tempPosX = j == normalItems.Count - 1 & playWaitting
                        ? 7.41f * j + 4f
                        : 7.41f * j;
                    item.localPosition = new Vector3(tempPosX, 0);
                }
            }
        }

        /// <summary>
        /// Builds the four wall rows. Each entry packs a tile and a flag: itemNum / 10 goes to
        /// GetItemByInt and itemNum % 10 is the flag, so 35 gives 3 and 5. Tiles stand in pairs:
        /// entry j goes to column j / 2 at 7.41 per column, and to layer j % 2 at height 5.25.
        /// </summary>
        private void UpdateUnUsedItems()
        {
            var tempAllUnUsed = CurRoom.Instance.SelfRoomData.RoomData.UnUsed;
            for (int i = 0; i < 4; i++)
            {
                var tempList = tempAllUnUsed.MjGetShow<_Arr_sint32>(i);
                var tempParent = _unUsedTrsf.GetChild(i);
                for (int j = 0; j < tempList.Sint32.Count; j++)
                {
                    // Zero entries are skipped but keep their slot, because each position comes
                    // from j, not from the child count.
                    var itemNum = tempList.Sint32[j];
                    //排除赖子被替换
                    if (itemNum != 0)
                    {
                        var realNum = itemNum / 10;
                        var isFlag = itemNum % 10;
                        var tempItem = AllMjItems.Instance.GetItemByInt(realNum);
                        tempItem.SetParentEx(tempParent);
                        //0，1|0，2|1，1|1，2
                        tempItem.localPosition =
                            new Vector3(7.41f * (j / 2), 5.25f * (j % 2));
                        // Any flag other than 1 turns the tile by the quaternion (0, 0, 1, 0),
                        // half a turn about z.
                        if (isFlag != 1)
                        {
                            tempItem.transform.localRotation = new Quaternion(0, 0, 1, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds each seat's discard pile from RoomData.Used, converting the stored numbers with
        /// ToShowNum.
        /// </summary>
        private void UpdateUsedItems()
        {
            var tempUsed = CurRoom.Instance.SelfRoomData.RoomData.Used;
            for (int i = 0; i < 4; i++)
            {
                var tempList = tempUsed.MjGetShow<_Arr_sint32>(i);
                var tempParent = _usedTrsf.GetChild(i);
                //已出牌中除去不用的排列，从index0到childCount-1为排列顺序
                for (var j = 0; j < tempList.Sint32.Count; j++)
                {
                    var itemNum = tempList.Sint32[j];
                    // Zero entries are skipped: each tile takes the slot of its child index, as a
                    // tile played later takes the slot of the pile's child count.
                    if (itemNum != 0)
                    {
                        var itemShowNum = itemNum.ToShowNum();
                        var tempItem = AllMjItems.Instance.GetItemByInt(itemShowNum);
                        tempItem.SetParentEx(tempParent);
                        tempItem.localPosition = MjHelper.GetUsedPos(tempParent.childCount - 1);
                    }
                }
            }
        }

        /// <summary>
        /// After a pen or gang, all sign-ups are cleared if the local player can no longer pen or
        /// gang. In every case, the melded tile's real number is removed and the row redrawn.
        /// </summary>
        private void CheckSignUpAfterPenGang(int realNum)
        {
            if (!CurRoom.Instance.SelfRoomData.CanPenGang())
                CurRoom.Instance.SelfRoomData.SelfSignUp.Clear();
            RemoveSignUp(realNum);
        }

        private void RemoveSignUp(int realNum)
        {
            CurRoom.Instance.SelfRoomData.SelfSignUp.Remove(realNum);
            UpdateSignUpItemsShow();
        }

        /// <summary>
        /// Handler for SelfUsing.GetOneRealNum. With auto sign-up on, it sends a sign-up request
        /// for that single tile when SelfUsing.CanSignUp accepts its show number.
        /// </summary>
        private void AddSignUp(int realNum)
        {
            if (!_autoSignUp.isOn)
            {
                return;
            }
            if (CurRoom.Instance.SelfUsing.CanSignUp(realNum.ToShowNum()))
            {
                Tcps.Instance.SendMsg(InterfaceGene.GeneSignUpReq(new List<int>{realNum}));
            }
        }

        /// <summary>
        /// Sends one request covering every valid tile not already in SelfSignUp, and returns true.
        /// It returns false when nothing is new, and then OnAutoSignChanged leaves the toggle
        /// enabled.
        /// </summary>
        private bool SignUpAll()
        {
            var tempResult = CurRoom.Instance.SelfUsing.GetAllSignUpValidShowItems();
            var tempSelfSignUp = CurRoom.Instance.SelfRoomData.SelfSignUp;
            var tempRealNums = new List<int>();
            foreach (var sIndex in tempResult)
            {
                var realNum = sIndex.ToRealNum();
                if (!tempSelfSignUp.Contains(realNum))
                {
                    tempRealNums.Add(realNum);
                }
            }
            //所见状态发生过改变
            if (tempRealNums.Any())
            {
                Tcps.Instance.SendMsg(InterfaceGene.GeneSignUpReq(tempRealNums));
                return true;
            }
            return false;
        }
        /// <summary>
        /// Sends the whole current sign-up list for removal. An empty list sends nothing and
        /// returns false.
        /// </summary>
        private bool UnSignUpAll()
        {
            var realNums = CurRoom.Instance.SelfRoomData.SelfSignUp;
            if (realNums.Any())
            {
                Tcps.Instance.SendMsg(InterfaceGene.GeneUnSignUpReq(realNums));
                return true;
            }
            return false;
        }
        /// <summary>
        /// 每次出牌阶段会自动改
        /// </summary>
        private void UpdateSignUpItems()
        {
            // Runs during each full rebuild; with auto sign-up off it does nothing.
            if (!_autoSignUp.isOn)
                return;
            SignUpAll();
        }
        
        /// <summary>
        /// 投影区更新
        /// </summary>
        private void UpdateSignUpItemsShow()
        {
            //过滤四张全出的物体
            var tempRoom = CurRoom.Instance.SelfRoomData.SelfSignUp;
            // Redraws the sign-up row. It first drops from SelfSignUp every real number whose
            // GetAllKnowItems count is 4, changing the shared list itself. Each slot i then shows
            // entry i, reusing the tile already there when its real number matches. Entries beyond
            // the slot count are not shown.
            tempRoom.RemoveAllEx(s => MjHelper.GetAllKnowItems(s).Count==4);
            for (int i = 0; i < tempRoom.Count; i++)
            {
                if (i >= _signUpRoot.childCount)
                    break;
                var realNum = tempRoom[i];
                var tempParent= _signUpRoot.GetChild(i);
                if (tempParent.childCount>0)
                {
                    var temItem = tempParent.GetChild(0);
                    if (temItem.GetItemRealNum() == realNum)
                    {
                        continue;
                    }
                    AllMjItems.Instance.DespawnItem(temItem);
                }
                AllMjItems.Instance.GetItemByInt(realNum.ToShowNum(),false).SetParentEx(tempParent);
            }

            // Slots past the end of the list are emptied; slots that are already empty are
            // skipped.
            for (int i = tempRoom.Count; i < _signUpRoot.childCount; i++)
            {
                var parent = _signUpRoot.GetChild(i);
                if(parent.childCount==0)
                    continue;
                var item = parent.GetChild(0);
                AllMjItems.Instance.DespawnItem(item);
            }
        }
    }
}
