/*
 * Tests scripted map content: NPC dialogs and trades, the altar shop, maze traps, special events,
 * call conditions and ask actions. Most tests start from OnFloor and walk the hero with Go. Some
 * first edit live data, such as follor23wall or an event step, to reach a case directly.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class ScriptTests
{
    /// <summary>Presses for a path of U/D/L/R letters.</summary>
    static void Go(Play play, string path) => play.Run(path.Select(c => "press " + (c == 'U' ? "Up" : c == 'D' ? "Down" : c == 'L' ? "Left" : "Right")).ToArray());

    static Play OnFloor(int floor)
    {
        var play = new Play();
        play.NewGame();
        // Other floors are reached by typing into LayerInput and pressing BtnGoLayer, then waiting
        // 1.5 s for the change.
        if (floor != 1) play.Run("type LayerInput " + floor, "click BtnGoLayer", "wait 1.5");
        return play;
    }

    [Fact]
    public void J7_DialogsTradesAndTheThiefsConditionDialog()
    {
        using var play = OnFloor(1);
        Go(play, "LLLLLU");
        Assert.Contains("[npc_oldman]", Program.Look("DialoguePanel"));
        play.Run("click BtnOk");
        Assert.Contains("[hero]", Program.Look("DialoguePanel"));
        play.Run("click BtnOk", "click BtnOk");
        Assert.Null(Program.Find("DialoguePanel"));
        Assert.Contains("获得帮助手册", Program.Look("Message"));
        Assert.Equal(-1, play.Data.HasTools(Tools.help_book));
        Assert.Single(play.Data.ListNote, s => s.Contains("手册"));

        // Setting the counter to 42 means counting the fake wall once reaches the 43 the condition
        // dialog checks for.
        play.Data.follor23wall = 42;
        play.Run("type LayerInput 2", "click BtnGoLayer", "wait 1.5");
        Go(play, "DDLLLLU"); play.Run("wait 0.5"); Go(play, "UULU");
        // Cancelling closes the dialog without a trade.
        play.Run("click BtnCancel");
        Assert.Null(Program.Find("DialoguePanel"));
        Go(play, "U"); play.Run("click BtnConfirm");
        Assert.Contains("你没有我要的东西", Program.Look("Message"));
        Go(play, "RRU"); play.Run("click BtnConfirm");
        // The accepted trades change money, hp, tools and keys by the amounts asserted; the fourth
        // visit only says the trade is done.
        Assert.Equal((50, 1200, 1), (play.Data.money, play.Data.HeroHp, play.Data.HasTools(Tools.kraft)));
        Go(play, "LLU"); play.Run("click BtnConfirm");
        Assert.Equal((30, 2, 1, 1), (play.Data.money, play.Data.KeyYellow, play.Data.KeyBlue, play.Data.KeyRed));
        Go(play, "U");
        Assert.Contains("生意已经做完了", Program.Look("DialoguePanel"));
        play.Run("click BtnOk");

        Go(play, "RDDRRRDD"); play.Run("wait 0.6");    // the fake wall (6,5) counts once: 43
        Go(play, "URRRRRU"); play.Run("wait 0.5"); Go(play, "UURU");
        Assert.Contains("墙都数清楚了", Program.Look("DialoguePanel"));
        play.Run("click BtnOk", "wait 0.3");
        // The condition dialog places a red key at unit 10.
        Assert.Contains("[key_red]", Program.Look("Units/10"));
    }

    [Fact]
    public void J8_AltarShopSellsAtARisingPrice()
    {
        using var play = OnFloor(3);
        // Starting with 50: the first buy costs 20, leaving 30 and raising hp from 1000 to 1100.
        // The next price is 40, with hp +110, so a second buy at 30 is refused.
        play.Data.money = 50;
        Go(play, "UUUULLLLLU");
        Assert.Contains("使用20金币可以获得", Program.Look("ShopPanel"));
        play.Run("click ShopPanel/Option0/BtnBuy");
        Assert.Equal((30, 1100), (play.Data.money, play.Data.HeroHp));
        var shop = Program.Look("ShopPanel");
        Assert.Contains("使用40金币可以获得", shop);
        Assert.Contains("生命 +110", shop);
        play.Run("click ShopPanel/Option1/BtnBuy");
        Assert.Contains("没有足够的金币", Program.Look("Message"));
        Assert.Equal((30, 100), (play.Data.money, play.Data.HeroAttack));
        play.Run("click ShopPanel/BtnClose");
        Assert.Null(Program.Find("ShopPanel"));
    }

    [Fact]
    public void J12_MazeTrapsFlyBackTheGoalTurnsThemToLavaAndOtherlayerEditsFloorTwo()
    {
        using var play = OnFloor(3);
        // Stepping on a maze trap flies the hero back to (6,10).
        Go(play, "UUURRRRUUR"); play.Run("wait 0.6");
        Assert.Equal((6, 10), play.Hero);
        Go(play, "UULUURUR"); play.Run("wait 0.3");
        Assert.Contains("[lava]", Program.Look("Units/54"));
        Assert.Equal("lava", play.Global.readSrcMap.ListMap[3].mapData[8].element);
        Go(play, "LDLDDRDDDLLLLLLLLDDL");
        Assert.Equal((9, 1), play.Hero);
        Go(play, "DDRRRRR"); play.Run("wait 1.5");
        Assert.Contains("[key_blue]", Program.Look("Units/109"));

        var wall = play.Global.GetDataWithElementName("wall", false);   // a wall row drawn from the old resources
        (wall.ListNewPath, wall.ListOldPath) = (new List<string>(), new List<string> { "1" });
        play.Game.doCallAction(new List<CallAction> { new CallAction { TargetIndex = 1, TargetElement = "wall" } });
        var unit = Program.Find("Units/1").GetComponent<UUnit>();
        Assert.Equal(unit.OldScale, unit.spriteRenderer.transform.localScale.x);
    }

    [Fact]
    public void J13_EventsRunTheirStepsLockedAndOnlyOnce()
    {
        using var play = OnFloor(3);
        var removal = play.Global.GetSpecialEventData(1).ListEventSequeue[5].ListEvent[1];
        (removal.MovetoIndex, removal.time) = (65, 0.1f);                 // the remove also names a quick move onto a wall
        Go(play, "UURRRRR"); play.Run("wait 2.2", "press Left");
        Assert.Equal((8, 11), play.Hero);
        Assert.Contains("[npc_fairy]", Program.Look("DialoguePanel"));
        play.Run("click BtnOk", "wait 1.5");
        var d = play.Data;
        // The fairy's event equips sword_1 and shield_1 and sets attack, defense and hp, then
        // edits the floor map as asserted below.
        Assert.Equal(("sword_1", "shield_1", 150, 150, 2000), (d.sword, d.shiled, d.HeroAttack, d.HeroDefense, d.HeroHp));
        var map = play.Global.readSrcMap.ListMap[3].mapData;
        Assert.Equal("skeleton", map[76].element);
        Assert.True(map[74].IsEmpty() && map[87].IsEmpty());
        Assert.Equal("wall", map[65].element);
        Assert.Null(Program.Find("Units/87"));
        // A finished event is recorded in ListEvent; revisiting event 2's place later opens no
        // dialog, so it runs only once.
        Assert.Contains(1, d.ListEvent);

        Go(play, "LULLLLLLLLL"); play.Run("wait 0.3");
        Assert.Contains("[hero]", Program.Look("DialoguePanel"));
        play.Run("click BtnOk", "wait 0.1", "press Right", "wait 1.5");
        Assert.Equal((2, 11, 2), (play.Game.GetMapLayer(), play.Hero.Item1, play.Hero.Item2));
        Assert.Contains(2, d.ListEvent);
        Go(play, "RRRR"); play.Run("wait 1.5"); Go(play, "UUULLLLL");
        Assert.Null(Program.Find("DialoguePanel"));
        Assert.Equal((3, 7, 1), (play.Game.GetMapLayer(), play.Hero.Item1, play.Hero.Item2));
    }

    [Fact]
    public void CallConditionsMatchEqualNotAndShieldStateAndAllMustHold()
    {
        using var play = OnFloor(2);
        // Runs a condition action whose yes-branch calls floor_23_wall. The counter rises only
        // when every condition holds, so an empty list returns true.
        bool Yes(params Condition[] cs)
        {
            int before = play.Data.follor23wall;
            play.Game.doCallCondition(new ConditionAction { ListCondition = cs.ToList(),
                ListCallActionYes = { new CallAction { TargetIndex = -1, Msg = "floor_23_wall" } } });
            return play.Data.follor23wall > before;
        }
        Condition C(int i, string sym, string el) => new Condition { TargetIndex = i, Symbol = sym, TargetElement = el };
        Assert.True(Yes());
        Assert.True(Yes(C(45, "=", "wizard")));
        Assert.False(Yes(C(45, "=", "bat")));
        // "=" with an empty element matches an empty cell; "!" holds when the cell's element
        // differs.
        Assert.True(Yes(C(4, "=", "")));
        Assert.False(Yes(C(4, "=", "wizard")));
        Assert.False(Yes(C(59, "!", "fakewall")));
        Assert.True(Yes(C(59, "!", "wall")));
        Assert.True(Yes(C(4, "!", "wizard")));
        Assert.True(Yes(new Condition { Msg = "st_shield_state" }));
        Assert.True(Yes(new Condition { Msg = "hoe_senior" }));
        // Both conditions must hold; the second fails, so the whole check is false.
        Assert.False(Yes(C(45, "=", "wizard"), C(59, "!", "fakewall")));
        play.Data.shiledst = true;
        // st_shield_state holds only while shiledst is false.
        Assert.False(Yes(new Condition { Msg = "st_shield_state" }));
    }

    [Fact]
    public void ElementDataIsEmptyAndDirectKill()
    {
        var e = new ElementData { element = "" };
        // An empty element stays empty and directly killable even with empty dialog and action
        // objects. A scenario, in-action, call action, actionAfter or any dialogue line changes
        // that, as does a default ElementData.
        Assert.True(e.IsEmpty() && e.DirectKill());
        e.dialogAfter = new DialogData();
        e.afterAction = new AfterAction();
        Assert.True(e.IsEmpty() && e.DirectKill());
        Assert.False(new ElementData().IsEmpty());
        Assert.False(new ElementData { element = "", scenario = "Event1" }.IsEmpty());
        Assert.False(new ElementData { element = "", ListInAction = { new ConditionAction() } }.IsEmpty());
        var after = new ElementData { element = "", afterAction = new AfterAction { ListCallAction = { new CallAction() } } };
        Assert.False(after.IsEmpty() || after.DirectKill());
        Assert.False(new ElementData { actionAfter = "x" }.DirectKill());
        var talk = new DialogData { dialogues = { new DialoguesData() } };
        Assert.False(new ElementData { element = "", dialogAfter = talk }.DirectKill());
    }

    [Fact]
    public void AskActionCostsMoneyAndYellowKeysExactlyNoneFreeAndUnknownRefused()
    {
        using var play = OnFloor(1);
        var panel = play.Game.dialoguePanel;
        // Trade builds a one-sentence dialog asking cost for an hp +1 reward, confirms it, and
        // reports whether hp rose. With 20 money, a cost of 21 is refused; 20 is accepted and
        // leaves 0.
        bool Trade(string cost, int value)
        {
            int money = play.Data.money;
            var dialog = new DialogData { dialogues = { new DialoguesData { sentence = "?" } },
                askAction = new AskAction { CostType = cost, CostValue = value, ListAskReward = { new AskReward { RewardType = "hp", RewardValue = 1 } } } };
            int hp = play.Data.HeroHp;
            panel.SetDialogue(new List<DialogData> { dialog }, dialog);
            play.Run("wait 0.05", "click BtnConfirm");
            return play.Data.HeroHp > hp;
        }
        play.Data.money = 20;
        Assert.False(Trade("money", 21));
        Assert.True(Trade("money", 20));
        Assert.Equal(0, play.Data.money);
        play.Data.KeyYellow = 1;
        Assert.True(Trade("yellowKey", 1));
        Assert.Equal(0, play.Data.KeyYellow);
        Assert.False(Trade("yellowKey", 1));
        Assert.True(Trade("None", 0));
        // An unknown cost type is refused, even at 0.
        Assert.False(Trade("gem", 0));

        bool called = false;    // a trade of two sentences asks on the last one and calls back when made
        var two = new DialogData { dialogues = { new DialoguesData { sentence = "1" }, new DialoguesData { sentence = "2" } },
            askAction = new AskAction { CostType = "None", ListAskReward = { new AskReward { RewardType = "hp", RewardValue = 1 } } } };
        panel.SetDialogue(new List<DialogData> { two }, two, () => called = true);
        // With two sentences, the confirm button appears only on the last one.
        Assert.Null(Program.Find("BtnConfirm"));
        play.Run("click BtnOk", "click BtnConfirm");
        Assert.True(called);
    }

    [Fact]
    public void ShopPriceCompoundsAndShopHpGrowsByTen()
    {
        var data = new SData();
        var seen = new List<(int, int)>();
        // Records price and hp before each AddShopCount: prices run 20, 40, 80, 140 and hp 100,
        // 110, 120, 130.
        for (int i = 0; i < 4; i++) { seen.Add((data.GetShopPrice(), data.GetShopHp())); data.AddShopCount(); }
        Assert.Equal(new List<(int, int)> { (20, 100), (40, 110), (80, 120), (140, 130) }, seen);
    }
}
