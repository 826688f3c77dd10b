// Stand-in for Unity's player: loads the scripts, starts them at scene Loading, runs frames in real
// time and carries out one typed command a frame (click, type, touch, press, release, show, wait, quit).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityPlayer
{
    static class Program
    {
        static Assembly _scripts;
        static readonly ConcurrentQueue<string> Lines = new ConcurrentQueue<string>();
        static readonly Stopwatch Clock = Stopwatch.StartNew();
        static double _waitUntil;
        static Action _next;

        static void Main(string[] args)
        {
            Console.InputEncoding = Console.OutputEncoding = new UTF8Encoding(false);
            var sets = new List<string>();
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--data":
                        Host.DataPath = System.IO.Path.GetFullPath(args[i + 1]);
                        break;
                    case "--set":
                        sets.Add(args[i + 1]);
                        break;
                    case "--mic":
                        Host.MicFile = args[i + 1];
                        break;
                    case "--platform":
                        Host.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1]);
                        break;
                    default:
                        throw new ArgumentException("unknown option " + args[i]);
                }
            }
            // A whole number is saved as an int, anything else as a string.
            foreach (var kv in sets.Select(s => s.Split(new[] { '=' }, 2)))
            {
                if (int.TryParse(kv[1], out var n)) PlayerPrefs.SetInt(kv[0], n);
                else PlayerPrefs.SetString(kv[0], kv[1]);
            }

            _scripts = Assembly.Load("Mahjong");
            Data();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) Lines.Enqueue(line);
                Lines.Enqueue("quit");
            }) { IsBackground = true }.Start();

            Host.Start(_scripts, "Loading");
            while (true)
            {
                var start = Clock.Elapsed.TotalSeconds;
                if (_next != null)
                {
                    var next = _next;
                    _next = null;
                    next();
                }
                else if (start >= _waitUntil && Lines.TryDequeue(out var line)) Run(line);
                Host.Step();
                var rest = 1 / 30.0 - (Clock.Elapsed.TotalSeconds - start);
                if (rest > 0) Thread.Sleep(TimeSpan.FromSeconds(rest));
            }
        }

        static Type T(string name) => _scripts.GetType(name, true);

        // What the scene and prefab files hold, as far as the scripts need it.
        static void Data()
        {
            // Each scene's canvas first: it wakes first and sets GameController.Canvas.
            Host.Scenes["Loading"] = () => Host.Put("EnterGameCanvas", T("Mahjong.Scenes.EnterGame.EnterGameCanvas"));
            Host.Scenes["MainView"] = () => Host.Put("MainViewCanvas", T("Mahjong.Scenes.MainView.MainViewCanvas"));
            Host.Scenes["Game"] = () =>
            {
                // The four seats are there when the canvas wakes, so the dealer's crown is placed at once.
                Host.Put("GameCanvas/Users").transform.GetChild(3);
                Host.Put("GameCanvas", T("Mahjong.Scenes.Game.GameCanvas"));
                Host.Put("SelfCamera", typeof(Camera));
                Host.Put("MjCamera", typeof(Camera));
                // The hands' rows are named 1-4, the own first; seven slots for declared tiles.
                foreach (var i in "1234") Host.Put("MjRoot/NUsing/" + i);
                for (var i = 0; i < 7; i++) Host.Put("MjRoot/SignUp/Root/" + i);
                Touchable(Host.Put("MjRoot", T("Mahjong.Scenes.Game.MjRoot"), T("Mahjong.Scenes.Game.Play"), typeof(Animator)), "Mahjong.Scenes.Game.Play");
                Host.Put("PhoneHelper", T("Mahjong.StaticHelpers.PhoneHelper"));
                Host.Put("PhoneHelper/PhoneRoot/Button", T("Mahjong.MonoBases.BtnEx"));
            };
            Host.Scenes["Test"] = () =>
            {
                Host.Put("TestCanvas", T("Mahjong.Scenes.Test.TestCanvas"));
                Host.Put("TestCanvas/CheckHu").GetComponent<Text>().text = "0";
                Host.Put("ChooseMjCamera", typeof(Camera));
                Touchable(Host.Put("TestMjHu", T("Mahjong.Scenes.Test.TestMjHu")), "Mahjong.Scenes.Test.TestMjHu");
            };
            Host.AnimationEvents["SelfSort"] = "EventSelfSort";
            // The meld holders: a slot for each of their tiles.
            foreach (var meld in new[] { "AnGang 4", "MingGang 4", "Pen 3" }.Select(s => s.Split(' ')))
                Host.Prefabs["Prefabs/MjPenGang/" + meld[0]] = t => t.GetChild(int.Parse(meld[1]) - 1);

            // MsgBox: Bg/Btns keeps child 0; group n holds n buttons, each with a label.
            Host.Prefabs["Prefabs/UI/StaticUI/MsgBox"] = t =>
            {
                var btns = t.Find("Bg/Btns");
                btns.GetChild(0);
                for (var n = 1; n <= 3; n++)
                    for (var i = 0; i < n; i++)
                    {
                        btns.Find(n.ToString()).GetChild(i).GetComponent<Button>();
                        btns.Find(n + "/" + i + "/Text").GetComponent<Text>();
                    }
            };
            // AutoMatchLayer: the panels under Other, which its Awake hides.
            Host.Prefabs["Prefabs/UI/DialogImple/SwitchLayers/Layers/AutoMatchLayer"] = t =>
            {
                foreach (var panel in new[] { "SelectGroup", "GroupConstInfo", "JoinGroup", "Matching", "GroupDetails", "GiveMoneyPanel" })
                    t.Find("Other/" + panel);
                // The group settings: one toggle per coin type, round count and pen times.
                foreach (var values in new[] { "CoinType Free Coin", "GroupPlayTimes 1 2 4", "GroupPenTimes 0 1 10" }.Select(s => s.Split(' ')))
                    foreach (var value in values.Skip(1))
                        t.Find("Other/GroupConstInfo/BG/" + values[0]).GetComponent<ToggleGroup>().transform.Find(value).GetComponent<Toggle>();
                // The name's input field, and the button that closes the details.
                t.Find("Other/GroupConstInfo/BG/GroupName/0").GetComponent<InputField>();
                t.Find("Other/GroupDetails/Cancels/0").GetComponent<Button>();
                // The give panel's amount and user id fields.
                foreach (var field in new[] { "Money", "UserId" })
                    t.Find("Other/GiveMoneyPanel/BG/" + field + "/0").GetComponent<InputField>();
            };
            // CreateRoomLayer: three toggles in each group (1/2/4 rounds, 0/1/10 pens).
            Host.Prefabs["Prefabs/UI/DialogImple/SwitchLayers/Layers/CreateRoomLayer"] = t =>
            {
                foreach (var group in new[] { "Left/PlayTimes", "Right/PenTimes" })
                    for (var i = 0; i < 3; i++) t.Find(group).GetComponent<ToggleGroup>().transform.GetChild(i).GetComponent<Toggle>();
            };
            // JoinRoomLayer: six digit slots, and buttons named by digit, delete and clear.
            Host.Prefabs["Prefabs/UI/DialogImple/SwitchLayers/Layers/JoinRoomLayer"] = t =>
            {
                for (var i = 0; i < 6; i++) t.Find("Top/RoomIds").GetChild(i).GetComponent<Text>();
                foreach (var name in "1 2 3 4 5 6 7 8 9 0 delete clear".Split(' ')) t.Find("Top/Btns/" + name).GetComponent<Button>();
            };
            // RankHistoryLayer: a row's four names.
            Host.Prefabs["Prefabs/UI/DialogImple/SwitchLayers/Layers/RankHistoryLayer"] = t => t.Find("Top/Viewport/Content/0/ItemBg/Users").GetChild(3);
            // SignUpDialog: one gender toggle per Proto_Gender name, the first on.
            Host.Prefabs["Prefabs/UI/DialogImple/SignUpDialog"] = t =>
            {
                t.Find("BG/Gender").GetComponent<ToggleGroup>();
                foreach (var gender in Enum.GetNames(Type.GetType("Proto.ProtoInterface.Proto_Gender, Proto", true)))
                    t.Find("BG/Gender/" + gender).GetComponent<Toggle>();
                t.Find("BG/Gender").GetChild(0).GetComponent<Toggle>().isOn = true;
            };
        }

        // A touch screen's ray meets the tiles' layer (FingerTouchBase.LayerMask, set in the scene).
        static void Touchable(GameObject go, string type)
        {
            T("Mahjong.MonoBases.FingerTouchBase").GetField("LayerMask").SetValue(Host.Has(go, T(type)), (LayerMask)(1 << LayerMask.NameToLayer("MjItem")));
        }

        static void Run(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 2);
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            try
            {
                switch (parts[0])
                {
                    case "":
                        break;
                    case "click":
                        Click(arg);
                        break;
                    case "type":
                        TypeText(arg);
                        break;
                    case "touch":
                        var target = Usable(arg);
                        if (target == null) break;
                        Host.Pointer(target, true);
                        _next = () => Host.Pointer(target, false);
                        break;
                    case "press":
                        (Has(Usable(arg), typeof(IPointerDownHandler)) as IPointerDownHandler)?.OnPointerDown(Pointer());
                        break;
                    case "release":
                        (Has(Usable(arg), typeof(IPointerUpHandler)) as IPointerUpHandler)?.OnPointerUp(Pointer());
                        break;
                    case "show":
                        Show(arg);
                        break;
                    case "wait":
                        _waitUntil = Clock.Elapsed.TotalSeconds + double.Parse(arg, CultureInfo.InvariantCulture);
                        break;
                    case "quit":
                        Host.Quit();
                        Console.Out.Flush();
                        Environment.Exit(0);
                        break;
                    default:
                        Console.WriteLine("unknown command: " + parts[0]);
                        break;
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(e);
            }
        }

        static PointerEventData Pointer() => new PointerEventData { position = Input.mousePosition };

        static Component Has(Transform t, Type type)
        {
            var c = t ? Host.Has(t.gameObject, type) : null;
            if (t && !c) Console.WriteLine($"no {type.Name} on {t.name}");
            return c;
        }

        // The active object at path, or null after saying why.
        static Transform Usable(string path)
        {
            var t = Find(path);
            if (!t) Console.WriteLine("no object " + path);
            else if (!t.gameObject.activeInHierarchy) Console.WriteLine("not active: " + path);
            else return t;
            return null;
        }

        // A Button's click or a Toggle's change, when it is interactable.
        static void Click(string path)
        {
            var t = Usable(path);
            if (!t) return;
            if (Host.Has(t.gameObject, typeof(Button)) is Button button)
            {
                // onClick is invoked without the EventSystem's raycast, so a button hidden behind
                // another panel is still clicked, unlike a real click in Unity.
                if (button.interactable && button.enabled) button.onClick.Invoke();
                else Console.WriteLine("not interactable: " + path);
            }
            else if (Has(t, typeof(Toggle)) is Toggle toggle)
            {
                if (toggle.interactable && toggle.enabled) toggle.isOn = !toggle.isOn;
                else Console.WriteLine("not interactable: " + path);
            }
        }

        // "type PATH TEXT": PATH is the longest start of the line that names an object; a Scrollbar or a Dropdown takes a number.
        static void TypeText(string arg)
        {
            for (var cut = arg.Length; cut > 0; cut = arg.LastIndexOf(' ', cut - 1))
            {
                if (!Find(arg.Substring(0, cut))) continue;
                var t = Usable(arg.Substring(0, cut));
                if (t && Host.Has(t.gameObject, typeof(Scrollbar)) is Scrollbar bar)
                    bar.value = float.Parse(arg.Substring(cut + 1), CultureInfo.InvariantCulture);
                else if (t && Host.Has(t.gameObject, typeof(Dropdown)) is Dropdown dropdown)
                    dropdown.value = int.Parse(arg.Substring(cut + 1));
                else if (Has(t, typeof(InputField)) is InputField input)
                {
                    // The whole text is set in one step, with no focus, keystrokes or submit, so
                    // nothing that Unity raises only when a user's edit ends takes place.
                    if (input.interactable) input.text = cut < arg.Length ? arg.Substring(cut + 1) : "";
                    else Console.WriteLine("not interactable: " + arg.Substring(0, cut));
                }
                return;
            }
            Console.WriteLine("no object " + arg);
        }

        static List<Transform> Children(Transform t) =>
            t is null ? Host.Roots.ToList() : Enumerable.Range(0, t.childCount).Select(t.GetChild).ToList();

        // A name that a sibling shares gets "#index", which Find takes too.
        static string Segment(Transform t)
        {
            var siblings = Children(t.parent);
            return siblings.Count(s => s.name == t.name) > 1 ? t.name + "#" + siblings.IndexOf(t) : t.name;
        }

        // Finds without making anything: each part is a child's name or name#index.
        static Transform Find(string path)
        {
            Transform t = null;
            foreach (var part in path.Split('/'))
            {
                var level = Children(t);
                var hash = part.LastIndexOf('#');
                t = hash >= 0 && int.TryParse(part.Substring(hash + 1), out var i) && i < level.Count
                    ? level[i]
                    : level.FirstOrDefault(c => c.name == part);
                if (!t) return null;
            }
            return t;
        }

        // The active objects as an indented tree, with texts, inputs, image colours other than white, toggles and buttons.
        static void Show(string path)
        {
            if (path == "")
            {
                foreach (var root in Host.Roots.ToList()) Print(root, Segment(root), 0);
                return;
            }
            var t = Find(path);
            if (!t) Console.WriteLine("no object " + path);
            else if (!t.gameObject.activeInHierarchy) Console.WriteLine("not active: " + path);
            else Print(t, path, 0);
        }

        static void Print(Transform t, string label, int depth)
        {
            var go = t.gameObject;
            if (!go.activeSelf) return;
            var line = new StringBuilder(new string(' ', 2 * depth) + label);
            var input = Host.Has(go, typeof(InputField));
            var text = Host.Has(go, typeof(Text)) as Text;
            if (text || input) line.Append(" \"" + (text?.text ?? "").Replace("\n", "\\n") + "\"");
            if (input) line.Append(" [input]");
            if (Host.Has(go, typeof(Image)) is Image image && !image.color.Equals(Color.white)) line.Append(FormattableString.Invariant($" [color {image.color.r} {image.color.g} {image.color.b} {image.color.a}]"));
            if (Host.Has(go, typeof(Toggle)) is Toggle toggle) line.Append(toggle.isOn ? " [x]" : " [ ]");
            if (Host.Has(go, typeof(Scrollbar)) is Scrollbar bar) line.Append(" [" + bar.value.ToString("0.##", CultureInfo.InvariantCulture) + "]");
            if (Host.Has(go, typeof(Dropdown)) is Dropdown dropdown) line.Append(" [" + dropdown.value + "]");
            if (Host.Has(go, typeof(Button)) is Button button) line.Append(button.interactable ? " [button]" : " [button off]");
            if (Host.Has(go, typeof(Outline)) is Outline outline && outline.enabled) line.Append(" [outline]");
            Console.WriteLine(line);
            foreach (var child in Children(t)) Print(child, Segment(child), depth + 1);
        }
    }
}
