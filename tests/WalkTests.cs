/*
 * Walks the hero across the first floors with key presses, on-screen arrow clicks and direct axis
 * input, checking position, facing, goods, doors, fights, stairs, messages and the fight
 * arithmetic. Go turns a letter string into arrow presses, Sprite reads the shown sprite name of a
 * unit by its id under Units, and Floor jumps straight to a floor and waits out the transition.
 * Each test starts its own Play and NewGame, so every route is written from the starting square
 * (11, 6) and depends on the fixed layout of the built-in maps.
 */
using System.Linq;
using JalvaTia;
using UnityEngine;
using Xunit;

public class WalkTests
{
    /// <summary>Presses one arrow key per letter (U, D, L, R).</summary>
    static void Go(Play play, string path) =>
        play.Run(path.Select(c => "press " + (c == 'U' ? "Up" : c == 'D' ? "Down" : c == 'L' ? "Left" : "Right")).ToArray());

    /// <summary>
    /// Null once the unit is gone, so Assert.Null on it shows that the unit was removed.
    /// </summary>
    static string Sprite(string unit) => Program.Find("Units/" + unit)?.GetComponentInChildren<SpriteRenderer>().sprite?.name;

    static void Floor(Play play, int floor) => play.Run("type LayerInput " + floor, "click BtnGoLayer", "wait 1.2");

    [Fact]
    public void J3_ArrowsMoveOneStepAndBlockersOnlyTurnTheHero()
    {
        using var play = new Play();
        play.NewGame();
        // Down from the start is blocked: the hero stays put but turns to face down.
        Go(play, "D");
        Assert.Equal((11, 6), play.Hero);
        Assert.Equal("hero_down_0", play.Game.uHero.spriteRenderer.sprite.name);

        var frames = new System.Collections.Generic.HashSet<string>();
        // Holding the axis for three engine steps and then releasing it must move the hero one
        // step left and show at least two different walking frames.
        Input.SetAxis("Horizontal", -1);
        for (int i = 0; i < 6; i++)
        {
            if (i == 3) Input.SetAxis("Horizontal", 0);
            Engine.Step();
            frames.Add(play.Game.uHero.spriteRenderer.sprite.name);
        }
        play.Run("wait 0.3");
        Assert.Equal((11, 5), play.Hero);
        Assert.True(frames.Count >= 2, string.Join(",", frames));

        // The on-screen arrows move like keys: three right and four up lead from (11, 5) to (7,
        // 8), where up is blocked.
        play.Run("click ArrowRight", "click ArrowRight", "click ArrowRight", "click ArrowUp", "click ArrowUp", "click ArrowUp", "click ArrowUp");
        Assert.Equal((7, 8), play.Hero);
        Go(play, "U");
        Assert.Equal((7, 8), play.Hero);
        // Walking into the old man stops the hero beside him and opens the dialogue; the saved
        // row, column and facing match.
        Go(play, "LLLLLLDDDL");
        Assert.Equal((10, 2), play.Hero);
        Assert.Contains("npc_oldman", Program.Look("DialoguePanel"));
        Assert.Equal((10, 2, MoveDirecion.Left), (play.Data.Row, play.Data.Col, play.Data.direction));
    }

    [Fact]
    public void J4_GoodsChangeTheFiguresShowTheirMessageAndStayRemoved()
    {
        using var play = new Play();
        play.NewGame();
        Go(play, "LRRULLULLUULL");
        Assert.Contains("获得铁剑", Program.Look("Message"));
        // Together the two routes collect two yellow keys and one red, bring the figures to 1700,
        // 110 and 110, and equip the first sword and shield.
        Go(play, "RRRRRRRRRRUU");
        var d = play.Data;
        Assert.Equal((2, 0, 1), (d.KeyYellow, d.KeyBlue, d.KeyRed));
        Assert.Equal((1700, 110, 110), (d.HeroHp, d.HeroAttack, d.HeroDefense));
        Assert.Equal(("sword_1", "shield_1"), (d.sword, d.shiled));
        Assert.Null(Program.Find("Units/114"));

        Floor(play, 3);
        Go(play, "L");
        Assert.Equal(1, play.Data.HasTools(Tools.explosive));
        // Going back to floor 1 rebuilds it, and the goods already taken must stay removed.
        Floor(play, 1);
        Assert.Null(Program.Find("Units/114"));
        Assert.Null(Program.Find("Units/54"));
        Assert.Equal("dragon", Sprite("0"));
    }

    [Fact]
    public void J5_KeyAutoNoneAndFakeWallDoors()
    {
        using var play = new Play();
        play.NewGame();
        // With no yellow key, walking into door 58 leaves it shut and the count at 0, and wall 47
        // still shows its full sprite.
        Go(play, "UUUULLU");
        Assert.Equal((7, 4), play.Hero);
        Assert.Equal(0, play.Data.KeyYellow);
        Assert.Equal("door_yellow_0", Sprite("58"));
        Assert.Equal("wall", Sprite("47"));

        Go(play, "DDDDRUUULU");
        Assert.Equal((7, 4, 1), (play.Hero.Item1, play.Hero.Item2, play.Data.KeyYellow));
        Go(play, "U");
        // Opening takes time; afterwards the key is spent, door 58 is gone and wall 47 shows its
        // low sprite.
        play.Run("wait 0.5");
        Assert.Equal(0, play.Data.KeyYellow);
        Assert.Null(Program.Find("Units/58"));
        Assert.Equal("wall_low", Sprite("47"));
        Go(play, "UU");
        Assert.Equal((6, 4), play.Hero);

        Floor(play, 2);
        // This floor 2 route sets follor23wall to 1, keeps unit 59 a wall and leaves iron door 93
        // closed until the next route opens unit 23.
        Go(play, "DDDDDLU");
        play.Run("wait 0.6");
        Assert.Equal((7, 5), play.Hero);
        Assert.StartsWith("wall", Sprite("59"));
        Assert.Equal("key_yellow", Sprite("15"));
        Assert.Equal(1, play.Data.follor23wall);
        Go(play, "RDD");
        Assert.Equal((8, 6), play.Hero);
        Assert.Equal("door_iron_0", Sprite("93"));
        Go(play, "UUUULLLLU");
        play.Run("wait 0.5");
        Assert.Null(Program.Find("Units/23"));
        Go(play, "U");
        Assert.Equal((3, 2), play.Hero);
    }

    [Fact]
    public void J6_AFightOpensThePanelTakesHpAndGivesGold()
    {
        using var play = new Play();
        play.NewGame();
        Go(play, "LRUUUULLU");
        play.Run("wait 0.5");
        // The route walks into the bat at unit 45; the panel shows the starting 1000 hp and the
        // first-attack marker but no boss label.
        Go(play, "ULLU");
        var panel = Program.Look("FightPanel");
        Assert.Contains("[bat]", panel);
        Assert.Contains("HeroHp (0,0) \"1000\"", panel);
        Assert.Contains("FirstAttack", panel);
        Assert.DoesNotContain("Boss", panel);
        play.Run("wait 1.5");
        Assert.Null(Program.Find("FightPanel"));
        // The bat costs 90 hp and pays 10 gold.
        Assert.Equal((910, 10), (play.Data.HeroHp, play.Data.money));
        Assert.Null(Program.Find("Units/45"));
        Assert.Contains("获得金币10", Program.Look("Message"));
    }

    [Fact]
    public void Fights_TalkFirstAfterActionsBeforeKillBossUnbeatableGoldToolAndQuickFlag()
    {
        using var play = new Play();
        play.NewGame();
        Floor(play, 2);
        Go(play, "DDLLLLU");
        play.Run("wait 0.5");
        Go(play, "D");
        // The wizard talks before fighting, so no fight panel opens until both dialogue pages are
        // dismissed.
        Assert.Contains("[wizard]", Program.Look("DialoguePanel"));
        Assert.Null(Program.Find("FightPanel"));
        play.Run("click BtnOk", "click BtnOk");
        Go(play, "RRRRDDDDR");
        Assert.Contains("Boss", Program.Look("FightPanel"));
        play.Run("wait 2");
        // After the boss at 93 falls its closing line shows, and unit 83 stays until that dialogue
        // is closed; the fights so far bring gold to 50.
        Assert.Contains("可恶", Program.Look("DialoguePanel"));
        Assert.Null(Program.Find("Units/93"));
        Assert.NotNull(Program.Find("Units/83"));
        play.Run("click BtnOk", "wait 0.5");
        Assert.Null(Program.Find("Units/83"));
        Assert.Equal(50, play.Data.money);

        Floor(play, 3);
        Go(play, "LLLU");
        Assert.Equal((10, 3), play.Hero);
        // An enemy the hero cannot beat blocks the move with a message instead of starting a
        // fight.
        Assert.Contains("无法打败", Program.Look("Message"));
        Assert.Null(Program.Find("FightPanel"));
        Go(play, "LLRRRRU");
        play.Run("wait 1.5");
        // Gold goes from 50 to 66 because the lucky coin doubles an 8-gold reward.
        Assert.Equal(66, play.Data.money);
        Assert.Contains("幸运币双倍金币", Program.Look("Message"));
        // With QuickFlag set the next fight resolves without the panel, and gold still rises by 10
        // to 76.
        play.Game.fightPanel.QuickFlag = true;
        Go(play, "UUL");
        play.Run("wait 0.2");
        Assert.Null(Program.Find("FightPanel"));
        Assert.Equal(76, play.Data.money);
    }

    [Fact]
    public void J9_StairsChangeFloorRecordItAndSwitchTheMusic()
    {
        using var play = new Play();
        play.NewGame();
        Go(play, "LLLUUUURRRUU");
        play.Run("wait 1.5");
        Go(play, "UUU");
        play.Run("wait 0.5");
        Go(play, "UUU");
        Assert.Contains("\"第2层\"", Program.Look("DarkPanel"));
        play.Run("wait 1.2");
        Assert.Equal((2, (2, 6)), (play.Game.GetMapLayer(), play.Hero));
        Assert.True(play.Data.IsReachLayer(2));
        // Reaching floor 2 switches the background music to its looping track.
        Assert.Equal("sound_bg2", AudioManager.SharedInstance.BGName);
        Assert.Contains(AudioPlayer.SharedInstance.GetComponents<AudioSource>(), s => s.isPlaying && s.loop && s.clip.name == "sound_bg2");
        // One step up from the arrival square returns to floor 1 at the same square, and the layer
        // and music follow.
        Go(play, "U");
        play.Run("wait 1.2");
        Assert.Equal((1, (2, 6), 1), (play.Game.GetMapLayer(), play.Hero, play.Data.layer));
        Assert.Equal("sound_bg1", AudioManager.SharedInstance.BGName);

        Floor(play, 3);
        // The stairs on floor 3 lead down to floor 1 at (2, 6).
        Go(play, "RRRRRD");
        Assert.Contains("\"第1层\"", Program.Look("DarkPanel"));
        play.Run("wait 1.2");
        Assert.Equal((1, (2, 6)), (play.Game.GetMapLayer(), play.Hero));
    }

    [Fact]
    public void J16_EachMessageShowsInThePanelForItsFullShowTime()
    {
        using var play = new Play();
        play.NewGame();
        Go(play, "L");
        Assert.Contains("\"获得黄钥匙\"", Program.Look("Message"));
        play.Run("wait 0.6");
        Go(play, "U");                                                  // a second message within ShowTime
        Assert.Contains("获得红药水", Program.Look("Message"));
        // The second message, shown 0.6 s after the first, is still up 1.2 s later and gone 0.4 s
        // after that, so each message keeps its own full time.
        play.Run("wait 1.2");
        Assert.NotNull(Program.Find("Message"));
        play.Run("wait 0.4");
        Assert.Null(Program.Find("Message"));

        Object.Destroy(Object.FindObjectOfType<Message>().gameObject);  // as on a scene change
        Go(play, "DRR");                                                // the second yellow key
        Assert.Equal(2, play.Data.KeyYellow);
        // Once the panel is destroyed, the second yellow-key message leaves exactly one context
        // line in the log.
        Assert.Single(play.Log, l => l == "context:获得黄钥匙");
    }

    [Fact]
    public void FightResultCoversEveryBranchAndGetUpIntRoundsUp()
    {
        using var play = new Play();
        play.NewGame();
        var g = play.Game;
        var d = play.Data;
        (d.HeroHp, d.HeroAttack, d.HeroDefense) = (100, 30, 10);
        int harm = -1;
        IEnemy E(int hp, int atk, int def, int first = 0) => new IEnemy { hp = hp, attack = atk, defense = def, first = first, toolsDoubleHarm = Tools.none };

        // An enemy defense of 30 equals the hero's attack, so no damage is ever done and the fight
        // is lost.
        Assert.False(g.FightResult(E(10, 50, 30), ref harm));
        // An enemy attack of 10 equals the hero's defense, so even 1000 hp is beaten with no harm.
        Assert.True(g.FightResult(E(1000, 10, 0), ref harm));
        Assert.Equal(0, harm);
        // The hero does 30 a round, so 100 hp takes 4 rounds and the enemy lands 3 hits of 20,
        // which is 60; at 200 hp it is 7 rounds and 6 hits, which is 120, more than the hero has.
        Assert.True(g.FightResult(E(100, 30, 0), ref harm));
        Assert.Equal(60, harm);
        Assert.False(g.FightResult(E(200, 30, 0), ref harm));
        // With first set the enemy strikes once more: 4 hits make 80, while 200 hp would cost 140.
        Assert.True(g.FightResult(E(100, 30, 0, 1), ref harm));
        Assert.Equal(80, harm);
        Assert.False(g.FightResult(E(200, 30, 0, 1), ref harm));

        var holy = E(120, 30, 20);
        holy.toolsDoubleHarm = Tools.holy_bottle;
        // Without the bottle the hero does 10 a round, needing 12 rounds; holding it brings the
        // harm down to 40, two enemy hits of 20.
        Assert.False(g.FightResult(holy, ref harm));
        d.GetTools(Tools.holy_bottle, 1);
        Assert.True(g.FightResult(holy, ref harm));
        Assert.Equal(40, harm);

        Assert.Equal(3, g.GetUpInt(3f));
        // 10f/3 is just over 3.33 and rounds up to 4, and 0.2 rounds up to 1.
        Assert.Equal(4, g.GetUpInt(10f / 3));
        Assert.Equal(3, g.GetUpInt(2.99999f));
        Assert.Equal(1, g.GetUpInt(0.2f));
    }
}
