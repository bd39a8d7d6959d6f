/*
 * Tests saving and loading: the autosave and numbered slots survive a restart by giving Play the
 * same folder, BitSave flags which slots hold a save, and saves are written encrypted. It also
 * checks the sound setting kept across restarts and the help panel. InFolder creates a unique
 * folder per test and deletes it whatever the outcome.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Common.Cryptography;
using UnityEngine;
using Xunit;

public class SaveTests
{
    /// <summary>Runs body on a save folder kept across restarts (new Play(dir)), removed at the end.</summary>
    static void InFolder(Action<string> body)
    {
        string dir = Path.Combine(Path.GetTempPath(), "tower-save-" + Guid.NewGuid().ToString("N"));
        // The folder is deleted only if it exists, since a body may end before anything was
        // written.
        try { body(dir); } finally { if (Directory.Exists(dir)) Directory.Delete(dir, true); }
    }

    /// <summary>
    /// Regex.Escape makes part match literally; the result counts non-overlapping occurrences.
    /// </summary>
    static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

    [Fact]
    public void J2_AfterARestartContinueResumesTheAutosaveAndNewGameAsksFirst() => InFolder(dir =>
    {
        using (var play = new Play(dir))
            play.Run("click BtnStart", "wait 1.2", "press Left", "press Up", "wait 31"); // key, red potion, autosave
        using (var play = new Play(dir))
        {
            play.Run("click BtnStart");
            Assert.Contains("BtnContinue", Program.Look("PanelLoadGame"));
            play.Run("click BtnContinue", "wait 1.2");
            Assert.Equal((10, 5), play.Hero);
            Assert.Equal((1, 1200, 1), (play.Game.GetMapLayer(), play.Data.HeroHp, play.Data.KeyYellow));
            // The entry for 114 must be missing from the dump, so an item taken before the
            // autosave stays gone after Continue.
            Assert.DoesNotContain("\n  114 ", Program.Look("Units"));
            Assert.Null(Program.Find("StartPanel"));
            play.Run("press Right", "press Right", "click HUD/BtnSave", "click ContinueCell/Context/BtnLoad", "wait 31");
            play.Run("click HUD/BtnSave", "click ContinueCell/Context/BtnLoad", "wait 1.2");
            Assert.Contains("\n  105 ", Program.Look("Units"));  // the blue potion is back: no map queued before the load was saved
        }
        using (var play = new Play(dir))
        {
            play.Run("click BtnStart", "click BtnNewGame");
            Assert.Contains("新游戏", Program.Look("Tips"));
            play.Run("click BtnCancel");
            // Cancelling the new-game prompt keeps the autosave's hp of 1200; confirming replaces
            // it with a fresh game at row 11 and hp 1000.
            Assert.Equal(1200, play.Global.GetSData(-1).HeroHp);
            play.Run("click BtnNewGame", "click BtnOK", "wait 1.2");
            Assert.Equal((11, 6), play.Hero);
            Assert.Equal((11, 1000), (play.Global.GetSData(-1).Row, play.Global.GetSData(-1).HeroHp));
        }
    });

    [Fact]
    public void J14_SlotsAreSavedFromTheHudCoveredLoadedAndDeletedThroughTheLoadPanel() => InFolder(dir =>
    {
        using (var play = new Play(dir))
        {
            play.Run("click BtnStart", "wait 1.2", "press Left");
            play.Run("click HUD/BtnSave");
            // BitSave has one character per slot, and character i flags slot i. Saving slot 9
            // gives "0000000001"; adding slot 8 gives "0000000011".
            Assert.Equal(10, Count(Program.Look("Cells"), "BlankSave"));
            play.Run("click BlankSave");                                   // the last slot, 9
            Assert.Equal("0000000001", PlayerPrefs.GetString("BitSave"));
            play.Run("press Right", "press Right");                        // a second yellow key
            play.Run("click HUD/BtnSave");
            play.Run("click SaveCell(Clone)/Context/BtnSave");
            // Overwriting a used slot waits for BtnOK before writing.
            Assert.Equal(1, play.Global.GetSData(9).KeyYellow);            // not before the confirmation
            play.Run("click BtnOK");
            Assert.Equal(2, play.Global.GetSData(9).KeyYellow);
            play.Run("press Up");                                          // blue potion, hp 1500
            play.Run("click HUD/BtnSave");
            play.Run("click BlankSave");                                   // slot 8, with the autosave
            Assert.Equal("0000000011", PlayerPrefs.GetString("BitSave"));
        }
        using (var play = new Play(dir))
        {
            play.Run("click PanelStart/BtnLoad");
            string cells = Program.Look("LoadPanel");
            Assert.Equal(2, Count(cells, "BtnDelete"));
            Assert.Equal(2, Count(cells, "TextHp (0,0) \"1500\""));        // slot 8 and the autosave row
            play.Run("click SaveCell(Clone)/Context/BtnLoad", "click BtnOK", "wait 1.2");
            Assert.Equal((11, 7), play.Hero);
            Assert.Equal((1000, 2), (play.Data.HeroHp, play.Data.KeyYellow));
            Assert.Equal(1000, play.Global.GetSData(-1).HeroHp);           // the slot replaced the autosave
            string units = Program.Look("Units");
            Assert.DoesNotContain("\n  116 ", units);
            Assert.Contains("\n  105 ", units);
            play.Run("click SaveCell(Clone)/Context/BtnDelete", "click BtnOK");
            // Deleting slot 9 clears its flag character and removes its folder.
            Assert.Equal("0000000010", PlayerPrefs.GetString("BitSave"));
            Assert.False(Directory.Exists(play.Global.SaveDirectory + "/9"));
            Assert.Equal(1, Count(Program.Look("Cells"), "BtnDelete"));
        }
    });

    [Fact]
    public void J15_SoundButtonMutesEveryChannelGreysAndKeepsItAcrossARestart() => InFolder(dir =>
    {
        using (var play = new Play(dir))
        {
            play.Run("click BtnSound");
            // Muting greys the button, which shows 0.500 in its dump, and marks playing channels
            // muted; unmuting removes the colour. The third click mutes again, so the next run
            // starts muted.
            Assert.Contains("0.500", Program.Look("BtnSound"));
            Assert.Contains("{sound_main muted}", Program.Look("Audio"));
            play.Run("click BtnSound");
            Assert.DoesNotContain("RGBA", Program.Look("BtnSound"));
            Assert.Contains("{sound_main}", Program.Look("Audio"));
            play.Run("click BtnSound");
        }
        using (var play = new Play(dir))
        {
            Assert.Contains("0.500", Program.Look("BtnSound"));
            play.Run("click BtnStart", "wait 1.2", "press Left");
            // The saved mute also applies to sounds first played in the new run.
            Assert.Contains("{sound_bg1 muted} {sound_good muted}", Program.Look("Audio"));
            var audio = JalvaTia.AudioManager.SharedInstance;
            play.Run("wait 0.1");                                          // a later frame stops the channel played on
            audio.StopSound("sound_good");
            Assert.DoesNotContain("sound_good", Program.Look("Audio"));
            audio.IsSoundPlayLimit = false;                                // sound_good has channels 0 and 1
            // With the play limit off, three plays of sound_good return channels 0, 1 and then 0
            // again, cycling over its two channels.
            Assert.Equal(new[] { 0, 1, 0 }, new[] { audio.PlaySound("sound_good"), audio.PlaySound("sound_good"), audio.PlaySound("sound_good") });
        }
    });

    [Fact]
    public void J17_HelpPanelListsOneCellPerHelpStringAndCloses()
    {
        using var play = new Play();
        play.NewGame();
        play.Run("click BtnHelp");
        var help = UnityEngine.Object.FindObjectOfType<HelpTips>();
        string notes = Program.Look("Notes");
        // One cell per help string, and each string appears quoted in the dump.
        Assert.Equal(help.ListHelp.Count, Count(notes, "NoteCell(Clone)"));
        Assert.All(help.ListHelp, s => Assert.Contains("\"" + s + "\"", notes));
        play.Run("click HelpPanel/BtnClose");
        Assert.Null(Program.Find("HelpPanel"));
    }

    [Fact]
    public void GetSDataReadsTheEncryptedAutosaveAndOnlyFlaggedSlotsWithAFile()
    {
        using var play = new Play();
        var g = play.Global;
        string auto = g.AutoSavePath + "/data.json";
        Assert.Null(g.GetSData(-1));
        // An autosave encrypted with another key reads as none, and LoadGame(-1) then leaves Data
        // null.
        File.WriteAllText(auto, CypherHelper.Encrypt(JsonUtility.ToJson(new SData()), "another device"));   // a save from another device reads as none
        Assert.Null(g.GetSData(-1));
        g.LoadGame(-1);
        Assert.Null(play.Data);
        play.NewGame();
        // NewGame writes the autosave encrypted with the device identifier, so field names are not
        // readable in the file.
        Assert.DoesNotContain("HeroHp", File.ReadAllText(auto));
        Assert.Contains("\"HeroHp\":1000", CypherHelper.Decrypt(File.ReadAllText(auto), SystemInfo.deviceUniqueIdentifier));
        Assert.Equal(1000, g.GetSData(-1).HeroHp);
        File.WriteAllText(auto, JsonUtility.ToJson(new SData { HeroHp = 7 }));   // a plain save still reads
        Assert.Equal(7, g.GetSData(-1).HeroHp);
        string json = File.ReadAllText(auto);
        Assert.Equal(json, DataEncryption.AESDecrypt(DataEncryption.AESEncrypt(json)));   // DataEncryption's string AES

        // A slot counts only with both its BitSave flag and its data.json. A copied file alone is
        // not read, and deleting the file of flagged slot 3 makes it unreadable and leaves
        // HasSaveData false.
        Assert.False(g.HasSaveData());
        Directory.CreateDirectory(g.SaveDirectory + "/5");
        File.Copy(auto, g.SaveDirectory + "/5/data.json");
        Assert.Null(g.GetSData(5));                                               // file without flag
        g.SaveGame(3);
        Assert.Equal("0001000000", PlayerPrefs.GetString("BitSave"));
        Assert.True(g.HasSaveData());
        Assert.Equal(1000, g.GetSData(3).HeroHp);
        File.Delete(g.SaveDirectory + "/3/data.json");
        Assert.Null(g.GetSData(3));                                               // flag without file
        Assert.False(g.HasSaveData());
    }
}
