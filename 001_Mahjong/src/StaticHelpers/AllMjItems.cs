/*
 * Loads the tile, meld and material assets at startup, then hands out tile Transforms from a pool.
 * Awake creates two hidden roots and starts the loads in InitAllItems, and the ready event is
 * raised when the pending-load counter falls back to zero. CreateItem reuses an instance parked
 * under the cache root with the same name, or instantiates the loaded prefab. The Get methods then
 * configure that instance and may add it to the game list. DespawnItem and DespawnAllGameItem park
 * items back under the cache root so later requests can reuse them.
 */
using Mahjong.CS_Share.Enums;
using Mahjong.CS_Share.Statics;
using Mahjong.MonoBases;
using Mahjong.StaticData;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mahjong.StaticHelpers
{

    //预加载所有的MjItem
    public class AllMjItems : MonoBehaviourBase
    {
        public static AllMjItems Instance { get; private set; }

        /// <summary>
        /// Both roots are created inactive, so anything parented under them is hidden even when its
        /// own active flag is on.
        /// </summary>
        private Transform _cacheRoot;
        private Transform _usingRoot;

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
            _cacheRoot = new GameObject("MjRoot").transform;
            _cacheRoot.SetParentEx(transform);
            _cacheRoot.gameObject.SetActive(false);
            _usingRoot = new GameObject("MjTmpRoot").transform;
            _usingRoot.SetParentEx(transform);
            _usingRoot.gameObject.SetActive(false);
            InitAllItems();
        }

        const string ITEM_PATH = "Assets/Resources/Prefabs/MjPrefabs/";
        const string UN_NORMAL_TYPE_PATH = "Assets/Resources/Prefabs/MjPenGang/";
        const string NORMAL_MT_PATH_PRE = "Assets/Resources/Materials/Mj/Normal/MahjongTile";
        const string CHECK_MT_PATH_PRE = "Assets/Resources/Materials/Mj/Checked/MahjongTile";
        /// <summary>
        /// These are static and filled asynchronously, so lookups made before loading finishes
        /// throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<MjMaterialType, Material> NormalMjMt = new Dictionary<MjMaterialType, Material>();
        private static readonly Dictionary<MjMaterialType, Material> CheckMjMt = new Dictionary<MjMaterialType, Material>();

        private static readonly Dictionary<PenGangType, string> UnNormalTypes = new Dictionary<PenGangType, string>
    {
      {PenGangType.AnGang, "AnGang"},
      {PenGangType.MingGang, "MingGang"},
      {PenGangType.Pen, "Pen"},
    };

        /// <summary>
        /// Indexed by the same i used in InitAllItems; slot 0 is null because that loop starts at
        /// 1.
        /// </summary>
        private static readonly List<string> ItemName = new List<string>
    {
      null,
      "T",
      "B",
      "W",
      "F",
      "Z",
      "H",
      "S",
    };

        private readonly List<Transform> _gameItems = new List<Transform>();

        /// <summary>
        /// Keyed by the name CreateItem looks up: "0" for the blank, two-digit numbers such as "25"
        /// for tiles, and the UnNormalTypes values for melds.
        /// </summary>
        private readonly Dictionary<string, Transform> _mjPrefabs = new Dictionary<string, Transform>();

        public event Action MjItemInitReady;
        public bool IsMjItemInitReady;

        public Transform GetUnNormalByType(PenGangType type, bool showAnGang = false, bool isGameItem = true)
        {
            Transform trsf = CreateItem(UnNormalTypes[type]);
            if (isGameItem)
            {
                _gameItems.Add(trsf);
            }
            // For AnGang, children 1 to 3 get an x rotation of 0 when showAnGang is true and 180
            // otherwise; child 0 is left as it is.
            if (type == PenGangType.AnGang)
            {
                int ro = showAnGang ? 0 : 180;
                for (int i = 1; i < 4; i++)
                {
                    trsf.GetChild(i).localEulerAngles = new Vector3(ro, 0, 0);
                }
            }
            trsf.gameObject.SetActive(true);
            return trsf;
        }

        public Transform GetItemByInt(int itemShowNum, bool isOpen = true, int rascal = -1)
        {
            // -1 means no rascal was passed, so it is taken from the current room, but only when
            // that value is positive.
            if (rascal == -1 && StaticData.CurRoom.Instance.SelfRoomData.RoomData.Rascal > 0)
            {
                rascal = StaticData.CurRoom.Instance.SelfRoomData.RoomData.Rascal;
            }
            int itemNum = itemShowNum.ToRealNum(rascal);
            Transform trsf = CreateItem(itemNum.ToString());
            // The material follows the shown number while the prefab follows the number ToRealNum
            // returns, so a shown 8 gets the Rascal material on whichever prefab that mapping
            // picks.
            trsf.GetComponent<Renderer>().material = GetMjMaterial(itemShowNum);
            if (isOpen)
            {
                _gameItems.Add(trsf);
                // Only open items are tracked for despawn, and only positive shown numbers are
                // registered as known items.
                if (itemShowNum > 0)
                {
                    MjHelper.AddKnowItem(itemNum, trsf);
                }
            }
            trsf.gameObject.SetActive(true);
            return trsf;
        }

        public Material GetMjMaterial(int itemShowNum, bool isChecked = false)
        {
            Dictionary<MjMaterialType, Material> tmpDic = isChecked ? CheckMjMt : NormalMjMt;
            // A shown 0 selects Blank, 8 selects Rascal, 99 selects Fa, and any other number
            // selects Normal.
            switch (itemShowNum)
            {
                case 0:
                    return tmpDic[MjMaterialType.Blank];
                case 8:
                    return tmpDic[MjMaterialType.Rascal];
                case 99:
                    return tmpDic[MjMaterialType.Fa];
                default:
                    return tmpDic[MjMaterialType.Normal];
            }
        }

        public void DespawnItem(Transform item)
        {
            item.SetParent(_cacheRoot);
            // Only tracked items with no children are removed from the known set; an item with
            // children is handled through the recursion below.
            if (_gameItems.Remove(item))
            {
                if (item.childCount == 0)
                {
                    MjHelper.TryRemoveKnowItem(item);
                }
            }
            // For each child that has children, only that child's first child is despawned,
            // recursively.
            for (int i = 0; i < item.childCount; i++)
            {
                if (item.GetChild(i).childCount > 0)
                {
                    DespawnItem(item.GetChild(i).GetChild(0));
                }
            }
        }

        /// <summary>
        /// Untracked items, such as closed tiles or melds requested with isGameItem false, stay
        /// where they are.
        /// </summary>
        public void DespawnAllGameItem()
        {
            foreach (Transform item in _gameItems)
            {
                item.SetParent(_cacheRoot);
            }

            _gameItems.Clear();
            MjHelper.ClearKnowItems();
        }

        protected override void Update()
        {
            base.Update();
            // Shows the pool size in the hierarchy, e.g. MjRoot12 when twelve items are parked.
            _cacheRoot.name = "MjRoot" + _cacheRoot.childCount;
        }

        private Transform CreateItem(string itemName)
        {
            // A parked instance with the same name is reused; otherwise the name must exist in
            // _mjPrefabs or the lookup throws.
            Transform trsf = _cacheRoot.Find(itemName) ?? Instantiate(_mjPrefabs[itemName]);
            trsf.name = itemName;
            trsf.gameObject.SetActive(true);
            // Under the inactive using root the item stays hidden until the caller reparents it.
            trsf.SetParent(_usingRoot);
            return trsf;
        }

        /// <summary>
        /// Incremented before each load is started and decremented by each completion callback.
        /// </summary>
        private int _loadingCount;
        private void OneLoadReady()
        {
            _loadingCount--;
            if (_loadingCount == 0)
            {
                OnMjItemInitReady();
            }
        }

        private void InitAllItems()
        {
            _loadingCount = 0;
            foreach (MjMaterialType mjMt in Enum.GetValues(typeof(MjMaterialType)))
            {
                _loadingCount++;
                // Each material path appends the enum name to a prefix, giving one normal and one
                // checked material per enum value.
                ResourceHelper.LoadRes<Material>(this, NORMAL_MT_PATH_PRE + mjMt, mt =>
                {
                    NormalMjMt[mjMt] = mt;
                    OneLoadReady();
                });
                _loadingCount++;
                ResourceHelper.LoadRes<Material>(this, CHECK_MT_PATH_PRE + mjMt, mt =>
                {
                    CheckMjMt[mjMt] = mt;
                    OneLoadReady();
                });
            }
            _loadingCount++;
            ResourceHelper.LoadRes<Transform>(this, ITEM_PATH + "Blank", trsf =>
            {
                // The blank prefab is keyed as "0" and keeps the default layer, while tile prefabs
                // are moved to the MjItem layer.
                trsf.gameObject.layer = 0;
                trsf.name = 0.ToString();
                _mjPrefabs[trsf.name] = trsf;
                OneLoadReady();
            });
            for (int i = 1; i < MjHelper.MjIndexLength.Length; i++)
            {
                for (int j = 0; j < MjHelper.MjIndexLength[i]; j++)
                {
                    // Tile names combine index and position: i = 2, j = 4 gives "25", loaded from
                    // ITEM_PATH + "B/5".
                    string itemName = (i * 10 + j + 1).ToString();
                    _loadingCount++;
                    ResourceHelper.LoadRes(this, ITEM_PATH + $"{ItemName[i]}/{j + 1}", (Transform trsf) =>
                    {
                        trsf.gameObject.layer = LayerMask.NameToLayer("MjItem");
                        trsf.name = itemName;
                        _mjPrefabs[trsf.name] = trsf;
                        OneLoadReady();
                    });
                }
            }
            foreach (KeyValuePair<PenGangType, string> unNormalType in UnNormalTypes)
            {
                string itemName = unNormalType.Value;
                _loadingCount++;

                ResourceHelper.LoadRes(this, UN_NORMAL_TYPE_PATH + unNormalType.Value, (Transform trsf) =>
                {
                    trsf.name = itemName;
                    _mjPrefabs[trsf.name] = trsf;
                    OneLoadReady();
                });
            }
        }

        private void OnMjItemInitReady()
        {
            IsMjItemInitReady = true;
            MjItemInitReady?.Invoke();
        }
    }
}
