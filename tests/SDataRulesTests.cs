/*
 * Checks SData's key, money and HP rules on a bare instance with no scene. The assembly attribute
 * turns off parallel test runs, so tests that share static game state and the server run one at a
 * time.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SDataRulesTests
{
    [Fact]
    public void KeysAreUsedOnlyWhenHeldAndKeyEnoughNeedsThePrice()
    {
        var data = new SData();
        // UseKey fails when no key is held; KeyEnough compares the held count with the price, so
        // one yellow key covers a price of 1 but not 2.
        Assert.False(data.UseKey(OpenDoor.KeyYellow));
        data.GetKey(OpenDoor.KeyYellow);
        data.GetKey(OpenDoor.KeyRed, 2);
        data.GetKey(OpenDoor.Auto, 5);
        Assert.True(data.KeyEnough(OpenDoor.KeyYellow, 1));
        Assert.False(data.KeyEnough(OpenDoor.KeyYellow, 2));
        Assert.True(data.UseKey(OpenDoor.KeyYellow));
        Assert.False(data.UseKey(OpenDoor.KeyYellow));
        Assert.Equal(2, data.GetKeyCount(OpenDoor.KeyRed));
        Assert.Equal(0, data.GetKeyCount(OpenDoor.KeyBlue));
    }

    [Fact]
    public void MoneyAndHpAreClamped()
    {
        var data = new SData { money = 30, HeroHp = 10 };
        Assert.True(data.MoneyEnough(30));
        data.ChangeMoney(-50);
        Assert.Equal(0, data.GetMoney());
        data.ChangeHeroHp(-100);
        // HP never drops below 1, and HalfHp of 1 stays 1; HolyHp then adds attack plus defense to
        // it.
        Assert.Equal(1, data.HeroHp);
        data.HalfHp();
        Assert.Equal(1, data.HeroHp);
        data.HolyHp();
        Assert.Equal(1 + data.HeroAttack + data.HeroDefense, data.HeroHp);
    }
}
