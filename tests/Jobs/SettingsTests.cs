/*
 * Tests the settings layer through a single client, using a kept data folder to check that changes
 * persist and that out-of-range stored values are clamped at startup. The first test changes
 * values, disposes the client, then starts a new one on the same folder; the second writes
 * PlayerPrefs.txt by hand before any client runs.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Mahjong.Tests.Jobs
{
    /// <summary>
    /// The settings layer that the SetUp button opens in every scene.
    /// </summary>
    public class SettingsTests
    {
        const string SetUp = "ConstCanvas(Clone)/SetUp";
        /// <summary>
        /// The layer opens under EnterGameCanvas, so these tests run before login.
        /// </summary>
        const string Layer = "EnterGameCanvas/Dialog(Clone)/Dialogs/Assets.Resources.Prefabs.UI.DialogImple.SwitchLayers.Layers.SetUpLayer.prefab";
        const string Bg = Layer + "/Top/Bg";

        [Fact]
        public void ChangesTakeEffectAndAreKeptAcrossRestarts()
        {
            using var server = new Server();
            string data;
            using (var client = new Client(server))
            {
                data = client.Data;
                client.Do("click " + SetUp);
                // Defaults on a fresh folder: PhoneVolume at 0 and PlaySpeed at 1.
                var shown = client.WaitFor(Bg, "PhoneVolume\n    Scrollbar [0]", "PlaySpeed\n    Scrollbar [1]");
                // A second SetUp click while the layer is open must not stack another copy:
                // exactly one SetUpLayer in the dialog and one switch sound.
                client.Do("click " + SetUp, "wait 0.5");
                Assert.Single(Regex.Matches(client.Show("EnterGameCanvas/Dialog(Clone)"), "SetUpLayer"));
                Assert.Single(Regex.Matches(client.Output, "sound Effect: Audio/Common/LayerSwitch"));
                Assert.Contains("MusicAudio\n    CheckBox [x]", shown);

                client.Do($"click {Bg}/MusicAudio/CheckBox", $"click {Bg}/EffectAudio/CheckBox", $"type {Bg}/SoundAudio/Scrollbar 0.4",
                    $"type {Bg}/PhoneVolume/Scrollbar 0.5", $"type {Bg}/PlaySpeed/Scrollbar 0.25", "click " + SetUp);
                // SoundAudio keeps its checkbox ticked; only its scrollbar moves to 0.4.
                client.WaitFor(Bg, "MusicAudio\n    CheckBox [ ]", "EffectAudio\n    CheckBox [ ]", "SoundAudio\n    CheckBox [x]\n    Scrollbar [0.4]");
            }
            // Same data folder, so the new client must restore every value set above.
            using var again = new Client(server, data);
            again.Do("click " + SetUp);
            again.WaitFor(Bg, "MusicAudio\n    CheckBox [ ]", "EffectAudio\n    CheckBox [ ]", "SoundAudio\n    CheckBox [x]\n    Scrollbar [0.4]",
                "PhoneVolume\n    Scrollbar [0.5]", "PlaySpeed\n    Scrollbar [0.25]");
            // With music and effects both saved as off, the restarted client plays no sound until
            // music is turned back on.
            Assert.DoesNotContain("sound", again.Output);
            again.Do($"click {Bg}/MusicAudio/CheckBox");
            again.WaitFor(Bg, "MusicAudio\n    CheckBox [x]");
            Assert.Contains("sound Music: Audio/Common/Bg", again.Output);
        }

        [Fact]
        public void StoredSpeedAndVolumeAreClampedToTheirRanges()
        {
            using var server = new Server();
            // A fresh folder per test keeps prefs from other runs out.
            var data = Path.Combine(Path.GetTempPath(), "mahjong-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            // Each line is a tab-separated type tag, key and value; PhoneVolume 8 must come back
            // as 2 and PlaySpeed 0 as 0.0001.
            File.WriteAllText(Path.Combine(data, "PlayerPrefs.txt"), "f\tPhoneVolume\t8\nf\tPlaySpeed\t0\n");
            new Client(server, data).Dispose();
            // The clamped values are read from the same file after the client is disposed.
            var prefs = File.ReadAllLines(Path.Combine(data, "PlayerPrefs.txt"));
            Assert.Contains("f\tPhoneVolume\t2", prefs);
            Assert.Contains("f\tPlaySpeed\t0.0001", prefs);
        }
    }
}
