/*
 * Starts the game from its title screen, loads the data tables and map files, and regenerates the
 * floor tile maps, checking each through the Play harness and the scene text from Program.Look.
 * The last test points Application.dataPath at a temporary copy of the map resources, so the
 * generated files can be counted without touching the real assets. It restores the path in
 * finally.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewGameSpawnsFloorOneWithTheHeroAtItsStart()
    {
        using var play = new Play();
        Assert.Contains("BtnStart", Program.Look("StartPanel"));
        play.Run("click BtnStart");
        // The floor banner shows before the floor is entered; the 1.2 second wait lets the
        // transition finish before the hero and map are checked.
        Assert.Contains("\"第1层\"", Program.Look("DarkPanel"));
        play.Run("wait 1.2");
        Assert.Equal(1, play.Game.GetMapLayer());
        Assert.Equal((11, 6), play.Hero);
        Assert.Null(Program.Find("StartPanel"));
        Assert.Contains("[key_yellow]", Program.Look("Units"));
        Assert.DoesNotContain(play.Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void TablesMapsUnitsAndEventsLoadAndASavedMapOverridesTheBuiltInOne()
    {
        using var play = new Play();
        var bat = Assert.IsType<IEnemy>(play.Global.GetDataWithElementName("bat"));
        Assert.True(bat.hp > 0);
        Assert.IsType<IGoods>(play.Global.GetDataWithElementName("key_yellow"));
        Assert.NotNull(play.Global.readSrcUnit.GetSprite("resource_1"));
        Assert.Equal(new[] { 1, 2, 3 }, play.Global.readSrcUnit.GetData("hero_left").ids);
        Assert.NotNull(play.Global.readSpecialEvent.GetSpecialEventData(1));

        var maps = play.Global.readSrcMap;
        // Loading from the autosave path puts saved floors in place of built-in ones, so 51 floors
        // are expected both before and after a save.
        maps.LoadData(play.Global.AutoSavePath);
        Assert.Equal(51, maps.ListMap.Count);
        var floor = maps.ListMap[1];
        floor.mapData[0].element = "key_red";
        // Only floor 1 is saved, so on reload only its first cell changes and floor 2 keeps its
        // built-in content.
        maps.SaveMapData(play.Global.AutoSavePath + "/1.json", floor);
        maps.LoadData(play.Global.AutoSavePath);
        Assert.Equal("key_red", maps.ListMap[1].mapData[0].element);
        Assert.NotEqual("key_red", maps.ListMap[2].mapData[0].element);
    }

    [Fact]
    public void FloorSpawnWritesTheFloorTileMaps()
    {
        string data = Application.dataPath;
        string temp = Path.Combine(Path.GetTempPath(), "tower-floor-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(temp, "Resources", "FloorMap"));
        Directory.CreateDirectory(Path.Combine(temp, "Resources", "MapResources"));
        // Only MapResources is copied, so FloorMap starts empty and every file counted afterwards
        // was written by the spawn.
        foreach (var f in Directory.GetFiles(Path.Combine(data, "Resources", "MapResources")))
            File.Copy(f, Path.Combine(temp, "Resources", "MapResources", Path.GetFileName(f)));
        Application.dataPath = temp;
        try
        {
            using var play = new Play(floorSpawn: true);
            var files = Directory.GetFiles(Path.Combine(temp, "Resources", "FloorMap"));
            Assert.Equal(51, files.Length);
            var floor = JsonUtility.FromJson<MapFloor>(File.ReadAllText(Path.Combine(temp, "Resources", "FloorMap", "50.json")));
            Assert.Equal(121, floor.ListRes.Count);
            Assert.All(floor.ListRes, i => Assert.InRange(i, 0, 2));
        }
        finally
        {
            // Restored before the delete so later tests see the real data path even when an assert
            // above failed.
            Application.dataPath = data;
            Directory.Delete(temp, true);
        }
    }
}
