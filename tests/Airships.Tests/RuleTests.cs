/*
 * Checks the limits and edge cases of single rules: speed clamps after bomb and cloud hits,
 * quick-time key sequences and their refusal of wrong or held keys, when a boost may fire, a
 * double death, the upgrade menu's wrapping and prices, and background offset wrapping. Most tests
 * use one player with a hand-built lane, so only the entity under test is met.
 */
using System;
using Airships_;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

public class RuleTests
{
    static Player LaneWith(float speed, params object[] entities)
    {
        Player p = Rig.P1();
        Rig.Lane(p, entities);
        p.setSpeed(speed);
        return p;
    }

    [Fact]
    public void BombHitKeepsSpeedWithinZeroAndFifteen()
    {
        // A hit costs 10 speed. Starting at 5 must clamp to 0, and starting at 30 must end at the
        // 15 ceiling.
        bomb slow = Rig.Bomb().copy(20), fast = Rig.Bomb().copy(20);
        Player atFive = LaneWith(5, slow);
        Player atThirty = LaneWith(30, fast);
        slow.setVert(109);
        fast.setVert(109);
        atFive.Update(Rig.Frame, Rig.None, Rig.None);
        atThirty.Update(Rig.Frame, Rig.None, Rig.None);
        Assert.Equal(0, atFive.getSpeed());
        Assert.Equal(15, atThirty.getSpeed());
    }

    [Fact]
    public void CloudKeepsSpeedWithinFiveAndTwentyFive()
    {
        // A cloud hit must lift a stopped ship to the floor of 5 and cap a 30-speed ship at 25.
        cloud low = new cloud(Rig.Tex(96, 48)).Copy(20), high = new cloud(Rig.Tex(96, 48)).Copy(20);
        Player stopped = LaneWith(0, low);
        Player tooFast = LaneWith(30, high);
        low.setVert(120);
        high.setVert(120);
        stopped.Update(Rig.Frame, Rig.None, Rig.None);
        tooFast.Update(Rig.Frame, Rig.None, Rig.None);
        Assert.Equal(5, stopped.getSpeed());
        Assert.Equal(25, tooFast.getSpeed());
    }

    [Fact]
    public void EachQuickTimeCategoryShowsTheKeysItRequiresInOrder()
    {
        // For both players and all five categories, each instruction has 8 letters, and every
        // letter must be one of that player's two bindings.
        foreach (Player p in new[] { Rig.P1(), Rig.P2() })
        {
            for (int category = 1; category <= 5; category++)
            {
                QuickTimeEvent q = Rig.Qte().add(category, p, 0);
                q.trigger();
                string letters = Rig.Get<string>(q, "Instr");
                Assert.Equal(8, letters.Length);
                for (int i = 0; i < letters.Length; i++)
                {
                    Keys key = Enum.Parse<Keys>(letters[i].ToString());
                    Assert.True(key == p.getUpBinding() || key == p.getDownBinding());
                    q.update(Rig.Frame, p, Rig.None, Rig.Held(key));
                    // A correct fresh key removes exactly the first letter.
                    Assert.Equal(letters.Substring(i + 1), Rig.Get<string>(q, "Instr"));
                }
                Assert.True(q.isComplete());
            }
        }
    }

    [Fact]
    public void WrongOrHeldKeysPopNothing()
    {
        Player p = Rig.P1();
        QuickTimeEvent q = Rig.Qte().add(1, p, 0);
        q.trigger();
        // Q is the wrong next key, L is not p1's key, and A held in both states is not a fresh
        // press, so none of them removes a letter.
        q.update(Rig.Frame, p, Rig.None, Rig.Held(Keys.Q));
        q.update(Rig.Frame, p, Rig.None, Rig.Held(Keys.L));
        q.update(Rig.Frame, p, Rig.Held(Keys.A), Rig.Held(Keys.A));
        Assert.Equal("AQAQAQAQ", Rig.Get<string>(q, "Instr"));
        Assert.False(q.isComplete());
    }

    [Fact]
    public void BoostNeedsStockBothKeysAndNoBoostStillEasing()
    {
        Player p = LaneWith(15);
        // With no boosts in stock, both keys together do nothing, and with stock, A alone does
        // nothing.
        p.Update(Rig.Frame, Rig.Held(Keys.Q, Keys.A), Rig.None);
        Assert.Equal(15, p.getSpeed());
        Rig.Set(p, "numBoosts", 2);
        p.Update(Rig.Frame, Rig.Held(Keys.A), Rig.None);
        Assert.Equal(15, p.getSpeed());
        p.Update(Rig.Frame, Rig.Held(Keys.Q, Keys.A), Rig.None);
        // The second call is also a fresh press, so only the speed still easing above 15 stops a
        // second boost, and just one boost is spent.
        p.Update(Rig.Frame, Rig.Held(Keys.Q, Keys.A), Rig.None);
        Assert.Equal(24.925f, p.getSpeed(), 3);
        Assert.Equal(1, Rig.Get<int>(p, "numBoosts"));
    }

    [Fact]
    public void BothDeadIsADrawWithoutBonus()
    {
        Field f = Rig.EmptyField(out Player p1, out Player p2);
        Rig.Race(f);
        Rig.Set(p1, "health", 0);
        Rig.Set(p2, "health", 0);
        // When both ships die in the same update, the result is a tie with no winner and no ponies
        // paid.
        f.Update(Rig.Frame);
        Assert.True(Rig.Get<bool>(f, "tie"));
        Assert.False(Rig.Get<bool>(f, "p1win") || Rig.Get<bool>(f, "p2win"));
        Assert.Equal(0, Rig.Get<int>(p1, "ponies") + Rig.Get<int>(p2, "ponies"));
    }

    [Fact]
    public void UpgradeMenuWrapsAndRefusesPurchasesBelowThePrice()
    {
        Player p = Rig.P1();
        p.addPonies(2);
        for (int item = 1; item <= 4; item++)
        {
            p.UpdateUpgrade(Rig.Frame, Rig.Held(Keys.Q), Rig.None);
            // Two ponies cannot buy items 1 to 3. Item 4 is only visited, not pressed, so the
            // player is not locked as ready.
            if (item < 4) p.UpdateUpgrade(Rig.Frame, Rig.Held(Keys.A), Rig.None);
        }
        Assert.Equal(2, Rig.Get<int>(p, "ponies"));
        Assert.Equal(100, Rig.Get<int>(p, "maxHealth"));
        // Moving past item 4 wraps the selection back to 0.
        p.UpdateUpgrade(Rig.Frame, Rig.Held(Keys.Q), Rig.None);
        Assert.Equal(0, Rig.Get<int>(p, "selectedUpgrade"));
        // A boost is refused when A is held in both states. With one pony it is refused because
        // the price is 2.
        p.UpdateUpgrade(Rig.Frame, Rig.Held(Keys.A), Rig.Held(Keys.A));
        Assert.Equal(0, Rig.Get<int>(p, "numBoosts"));
        p.addPonies(-1);
        p.UpdateUpgrade(Rig.Frame, Rig.Held(Keys.A), Rig.None);
        Assert.Equal(0, Rig.Get<int>(p, "numBoosts"));
    }

    [Fact]
    public void BackgroundOffsetStaysWithinOneTextureWidth()
    {
        scrollingBackground background = new scrollingBackground();
        background.Load(Rig.Device, Rig.Tex(800, 300), 0);
        // Scrolling 1700 pixels over an 800-wide texture leaves an offset of -1700 + 2 × 800 =
        // -100.
        background.Update(1700);
        Assert.Equal(-100, Rig.Get<Vector2>(background, "screenpos").X);
    }
}
