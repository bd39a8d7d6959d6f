/*
 * These tests play the tower from floor 3 through the UI the way a player would, clicking named
 * buttons and pressing arrow keys through play.Run. They check the floor, the hero's cell, the
 * units on the map, the tool counts and the last context message. OnFloor3 starts every test, and
 * with collect it walks row 10 to pick up the tools, so bag cell numbers follow pickup order. Use
 * drives the whole bag sequence for one cell, and Has tests for a unit by its name under Units.
 */
using System.Linq;
using Xunit;

/// <summary>J10 fly panel, J11 bag and tools, J24 floor jump, on floor 3 whose row 10 holds every tool.</summary>
public class BagFlyTests
{
    // Bag cells in pickup order: 1 explosive, 2 hoe_senior, 3 holy_bottle, 4 snow, 5 gold, 6 swing,
    // 7 swing_down, 8 swing_up, 9 yellow_big_key, 10 kraft (help_book has InBag 0).
    static Play OnFloor3(bool collect = true)
    {
        var play = new Play();
        play.NewGame();
        // The 1.5-second wait lets the floor change finish. J24 shows that the hero then stands at
        // (10,6).
        play.Run("type LayerInput 3", "click BtnGoLayer", "wait 1.5");
        if (collect)
            play.Run(Enumerable.Repeat("press Left", 5).Append("press Down").Append("press Up")
                .Concat(Enumerable.Repeat("press Right", 10)).Append("wait 1").ToArray()); // ends at (10,11)
        return play;
    }

    /// <summary>
    /// Opens the bag, picks the cell by its number among the BtnShow buttons, uses the tool and
    /// closes the panel.
    /// </summary>
    static void Use(Play play, int cell) => play.Run("click BtnBag", "click BagGoodCell/BtnShow#" + cell, "click BtnUse", "click BagPanel/BtnClose", "wait 1");
    static void Go(Play play, string key, int times) => play.Run(Enumerable.Repeat("press " + key, times).ToArray());
    static bool Has(string unit) => Program.Find("Units/" + unit) != null;
    /// <summary>
    /// Messages shown to the player are logged with a "context:" prefix, and this takes the newest
    /// one.
    /// </summary>
    static string LastMessage(Play play) => play.Log.Last(l => l.StartsWith("context:"));

    [Fact]
    public void J24_TypingAFloorAndClickingGoSpawnsIt()
    {
        using var play = OnFloor3(collect: false);
        Assert.Equal(3, play.Game.GetMapLayer());
        Assert.Equal((10, 6), play.Hero);
        Assert.Contains("[yellow_big_key]", Program.Look("Units"));
    }

    [Fact]
    public void J11_BagListsOwnedToolsOnceAndShowsAndUsesTheClickedOne()
    {
        using var play = OnFloor3();
        // Opening, closing and reopening the bag checks that the list is built once: ten BtnShow
        // cells, with help_book left out.
        play.Run("click BtnBag", "click BagPanel/BtnClose", "click BtnBag");
        var bag = Program.Look("BagPanel/Context");
        Assert.Equal(10, bag.Split("BtnShow").Length - 1);
        Assert.DoesNotContain("help_book", bag);
        play.Run("click BagGoodCell/BtnShow#3");
        var shown = Program.Look("BagPanel");
        Assert.Contains("ImageTool (0,0) [holy_bottle]", shown);
        Assert.Contains("\"圣水瓶\"", shown);
        Assert.Contains("\"生命增加攻击与防御之和\"", shown);
        Assert.Contains("ToolCount (0,0) \"1\"", shown);
        // After the only holy bottle is used, selecting its cell again shows the count at zero and
        // no use button.
        play.Run("click BtnUse", "click BagGoodCell/BtnShow#3");
        Assert.Equal(1200, play.Data.HeroHp);
        Assert.Equal("context:生命增加了", LastMessage(play));
        Assert.Contains("UseZero", Program.Look("BagPanel"));
        Assert.Null(Program.Find("BagPanel/BtnUse"));
    }

    [Fact]
    public void J10_FlyPanelEnablesReachedFloorsAndFliesToOne()
    {
        using var play = OnFloor3(collect: false);
        // Going down to floor 2 and back marks floors 1 to 3 as reached. So floor 4's button is
        // off, and floor 50 has no entry.
        play.Run("press Down", "wait 1.5", "press Down", "wait 1.5", "click BtnFly"); // floor 2 and back: reached 1..3
        Assert.Contains("3 (0,0) [stair_up]", Program.Look("FlyPanel/Context/3"));
        Assert.Contains("<button off>", Program.Look("FlyPanel/Context/4"));
        Assert.Null(Program.Find("FlyPanel/Context/50"));
        // The disabled floor 4 button does nothing. The floor 1 button flies there, closes the
        // panel and places the hero at (2,6).
        play.Run("click 4/Btn");
        Assert.Equal(3, play.Game.GetMapLayer());
        play.Run("click 1/Btn", "wait 1.5");
        Assert.Equal(1, play.Game.GetMapLayer());
        Assert.Equal((2, 6), play.Hero);
        Assert.Null(Program.Find("FlyPanel"));
    }

    [Fact]
    public void WallAndDoorToolsOpenWhatTheyMayAndTheHoeOnlyAWallFaced()
    {
        using var play = OnFloor3();
        // With no wall faced, the hoe fails and keeps its count of 1. Later, at (5,4) facing
        // (4,4), it breaks wall 36, leaves unit 3 and drops to 0.
        Use(play, 2); // hoe facing the border
        Assert.Equal("context:面前没有可以打破的墙", LastMessage(play));
        Assert.Equal(1, play.Global.HasTools(Tools.hoe_senior));
        Use(play, 4); // snow melts the lava, stays usable
        Assert.False(Has("77"));
        Assert.True(Has("3"));
        Assert.Equal(-2, play.Global.HasTools(Tools.snow));
        Use(play, 9);
        Assert.False(Has("34") || Has("38"));
        Go(play, "Left", 5); Go(play, "Up", 5); Go(play, "Left", 2); play.Run("press Up"); // (5,4) facing the wall (4,4)
        Use(play, 2);
        Assert.False(Has("36"));
        Assert.True(Has("3"));
        Assert.Equal(0, play.Global.HasTools(Tools.hoe_senior));
        Use(play, 10); // kraft breaks every wall
        Assert.False(Has("3") || Has("14") || Has("40"));
        Assert.True(Has("44")); // the altar stays
    }

    [Fact]
    public void ExplosiveKillsOnlyNonBossNeighboursWithTheirDoubledGold()
    {
        using var play = OnFloor3();
        Use(play, 1);
        Assert.Equal("context:身边没有可以炸掉的怪物", LastMessage(play));
        Go(play, "Left", 7); play.Run("press Up"); // (9,4): slimes (8,4) (9,5), dragon (9,3)
        Use(play, 1);
        // Slimes 80 and 92 die while dragon 90 is spared, and their doubled gold brings the money
        // to 26.
        Assert.False(Has("80") || Has("92"));
        Assert.True(Has("90"));
        Assert.Equal(26, play.Data.money);
        Assert.Equal(0, play.Global.HasTools(Tools.explosive));
    }

    [Fact]
    public void SwingsJumpToTheFreeMirrorCellOrChangeFloorBesideAStair()
    {
        using var play = OnFloor3();
        Go(play, "Left", 2); // (10,9): no stair beside
        Use(play, 8);
        Assert.Equal("context:只有站在楼梯旁才能使用", LastMessage(play));
        // swing_down also leaves the floor at 3 when no stair is beside the hero.
        Use(play, 7);
        Assert.Equal(3, play.Game.GetMapLayer());
        Go(play, "Right", 2); // (10,11) beside the stair_layer
        // Beside the stair, swing_up climbs to floor 4, and swing_down returns to floor 3 at
        // (2,6).
        Use(play, 8);
        Assert.Equal(4, play.Game.GetMapLayer());
        Use(play, 7);
        Assert.Equal(3, play.Game.GetMapLayer());
        Assert.Equal((2, 6), play.Hero);
        // The plain swing moves the hero to the mirror cell (12 − row, 12 − column), so (2,6)
        // becomes (10,6). From (10,8) the mirror cell (2,4) is a wall, so the hero stays put.
        Use(play, 6);
        Assert.Equal((10, 6), play.Hero);
        Go(play, "Right", 2); // (10,8) mirrors the wall (2,4)
        Use(play, 6);
        Assert.Equal("context:对称的位置被占据了", LastMessage(play));
        Assert.Equal((10, 8), play.Hero);
        Assert.Equal(-2, play.Global.HasTools(Tools.swing_up));
    }
}
