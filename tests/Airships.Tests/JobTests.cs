/*
 * Exercises racing, collisions, quick-time events, boosts, finishing and the upgrade menu end to
 * end through Field.Update, Player.Update and Player.UpdateUpgrade. Each step is a fixed 16 ms
 * frame, and keyboard input is built from Rig. Private state is read and written by field name
 * through Rig.Get and Rig.Set, so every assertion depends on those names matching the game's
 * fields. Collision tests give one player a lane holding only hand-placed entities, then set each
 * entity's height so it sits on the ship's line. Menu tests skip the race by setting Field's
 * starting and upgrade flags directly.
 */
using System;
using System.Collections.Generic;
using Airships_;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

public class JobTests
{
    static Vector2 Position(Player p) => Rig.Get<Vector2>(p, "position");

    static int Health(Player p) => Rig.Get<int>(p, "health");

    static int Ponies(Player p) => Rig.Get<int>(p, "ponies");

    /// <summary>
    /// The key is passed as the current state and no keys as the previous one, so the menu sees a
    /// fresh press on every call.
    /// </summary>
    static void Press(Player p, Keys key) => p.UpdateUpgrade(Rig.Frame, Rig.Held(key), Rig.None);

    /// <summary>
    /// Builds an empty-lane field that is already in the upgrade menu, without running a countdown
    /// or a race.
    /// </summary>
    static Field MenuField(out Player p1, out Player p2)
    {
        Field f = Rig.EmptyField(out p1, out p2);
        Rig.Set(f, "starting", false);
        Rig.Set(f, "upgrade", true);
        return f;
    }

    [Fact]
    public void CountdownHoldsBothShipsForThreeSecondsThenStartsTheRace()
    {
        Field f = Rig.EmptyField(out Player p1, out Player p2);
        // At 16 ms per frame, 187 updates reach 2992 ms, still inside the three-second countdown.
        // The 188th reaches 3008 ms and starts the race with speed still 0, and only the next
        // update gives both ships speed.
        for (int i = 0; i < 187; i++) f.Update(Rig.Frame);
        Assert.True(Rig.Get<bool>(f, "starting"));
        f.Update(Rig.Frame);
        Assert.True(Rig.Get<bool>(f, "running"));
        Assert.Equal(0, p1.getSpeed());
        f.Update(Rig.Frame);
        Assert.True(p1.getSpeed() > 0 && p2.getSpeed() > 0);
    }

    [Fact]
    public void RaceAcceleratesScrollsAndSteersInsideTheLane()
    {
        Field f = Rig.EmptyField(out Player p1, out Player p2);
        Rig.Race(f);
        for (int i = 0; i < 200; i++) f.Update(Rig.Frame);
        Assert.Equal(15, p1.getSpeed());
        Assert.Equal(15, p2.getSpeed());
        float scrolled = Rig.Get<Vector2>(Rig.Get<scrollingBackground>(f, "background2"), "screenpos").X;
        // The offset must stay strictly negative and within one 800-pixel texture width.
        Assert.InRange(scrolled, -799, -1);

        p1.Update(Rig.Frame, Rig.Held(Keys.Q), Rig.None);
        p2.Update(Rig.Frame, Rig.Held(Keys.Q), Rig.None);
        // Q is only p1's up key, so p2 at 414 has not moved while p1 has.
        Assert.Equal(107, Position(p1).Y);
        Assert.Equal(414, Position(p2).Y);
        // Holding up stops p1 at 0, the first number given to P1's constructor. Holding L stops p2
        // at 523, the second number given to P2's.
        for (int i = 0; i < 100; i++) p1.Update(Rig.Frame, Rig.Held(Keys.Q), Rig.None);
        Assert.Equal(0, Position(p1).Y);
        for (int i = 0; i < 200; i++) p2.Update(Rig.Frame, Rig.Held(Keys.L), Rig.None);
        Assert.Equal(523, Position(p2).Y);
    }

    [Fact]
    public void BombExplodesOnceForTwentyFiveShieldsAndTenSpeed()
    {
        Player p = Rig.P1();
        bomb b = Rig.Bomb().copy(20);
        Rig.Lane(p, b);
        b.setVert(109);
        p.setSpeed(12);
        // One hit takes health from 100 to 75. Speed 12 drops by 10 to 2, and the asserted 2.1 is
        // 0.1 above that.
        p.Update(Rig.Frame, Rig.None, Rig.None);
        Assert.True(b.isAsploded());
        Assert.Equal(75, Health(p));
        Assert.Equal(2.1f, p.getSpeed(), 3);
        // A second update with the same bomb still overlapping must not damage the ship again.
        p.Update(Rig.Frame, Rig.None, Rig.None);
        Assert.Equal(75, Health(p));
    }

    [Fact]
    public void CloudCostsHalfASpeedEveryOverlappingUpdate()
    {
        Player p = Rig.P1();
        cloud c = new cloud(Rig.Tex(96, 48)).Copy(20);
        Rig.Lane(p, c);
        c.setVert(120);
        p.setSpeed(10);
        p.Update(Rig.Frame, Rig.None, Rig.None);
        p.Update(Rig.Frame, Rig.None, Rig.None);
        // Two overlapping updates at half a speed each give 10 - 1 = 9. The asserted 9.2 is 0.1
        // higher for each update.
        Assert.Equal(9.2f, p.getSpeed(), 3);
    }

    [Fact]
    public void PonyIsCollectedOnce()
    {
        Player p = Rig.P1();
        coins pony = new coins(Rig.Tex(32, 32)).copy(20);
        Rig.Lane(p, pony);
        pony.setVert(120);
        p.Update(Rig.Frame, Rig.None, Rig.None);
        p.Update(Rig.Frame, Rig.None, Rig.None);
        Assert.True(pony.isCollected());
        Assert.Equal(1, Ponies(p));
    }

    [Fact]
    public void QuickTimeEventStopsTheShipTakesItsKeysAndPaysOnce()
    {
        Player p = Rig.P2();
        // Category 4 for p2, whose keys are P and L, must produce the instruction string PPPPPPPL.
        QuickTimeEvent q = Rig.Qte().add(4, p, 40);
        Rig.Lane(p, q);
        p.setSpeed(10);
        p.Update(Rig.Frame, Rig.None, Rig.None);
        p.Update(Rig.Frame, Rig.None, Rig.None);
        Assert.True(q.isActive());
        Assert.Equal(0, p.getSpeed());
        Assert.Equal("PPPPPPPL", Rig.Get<string>(q, "Instr"));

        foreach (Keys key in new[] { Keys.P, Keys.P, Keys.P, Keys.P, Keys.P, Keys.P, Keys.P, Keys.L })
        {
            p.Update(Rig.Frame, Rig.Held(key), Rig.None);
            // After each fresh press, if the event is still active, a second update swaps the
            // current and previous states so the key is released.
            if (q.isActive()) p.Update(Rig.Frame, Rig.None, Rig.Held(key));
        }
        Assert.True(q.isComplete());
        // On completion, speed is 10.1 and one pony is paid. The later update must not re-trigger
        // the event, and p2 must still be at 414, so the P and L presses did not steer.
        Assert.Equal(10.1f, p.getSpeed(), 3);
        Assert.Equal(1, Ponies(p));
        p.Update(Rig.Frame, Rig.None, Rig.None);
        Assert.False(q.isActive());
        Assert.Equal(414, Position(p).Y);
    }

    [Fact]
    public void BoostSetsTwentyFiveAndEasesBackToFifteen()
    {
        Player p = Rig.P1();
        Rig.Lane(p);
        Rig.Set(p, "numBoosts", 1);
        p.setSpeed(15);
        p.Update(Rig.Frame, Rig.Held(Keys.Q, Keys.A), Rig.None);
        Assert.Equal(25, p.getSpeed());
        Assert.Equal(0, Rig.Get<int>(p, "numBoosts"));
        p.Update(Rig.Frame, Rig.None, Rig.None);
        // The first eased update shows a 0.075 step down from 25. 140 more updates cover the
        // 10-unit gap, and speed must stop at 15.
        Assert.Equal(24.925f, p.getSpeed(), 3);
        for (int i = 0; i < 140; i++) p.Update(Rig.Frame, Rig.None, Rig.None);
        Assert.Equal(15, p.getSpeed());
    }

    [Fact]
    public void FourthBombHitKillsAndStopsThePlayer()
    {
        Field f = Rig.EmptyField(out Player p1, out Player p2);
        // The three bombs at position 20 hit in the same update, taking 75 in total and leaving 25
        // health. The fourth, at 2000, is out of reach until it is moved to 20.
        bomb[] bombs = { Rig.Bomb().copy(20), Rig.Bomb().copy(20), Rig.Bomb().copy(20), Rig.Bomb().copy(2000) };
        Rig.Lane(p1, bombs);
        foreach (bomb b in bombs) b.setVert(109);
        Rig.Race(f);
        f.Update(Rig.Frame);
        Assert.Equal(25, Health(p1));
        Assert.False(p1.isDead());
        bombs[3].setPosition(20);
        f.Update(Rig.Frame);
        Assert.True(p1.isDead() && p1.isFinished());
        Assert.False(p2.isFinished());
        f.Update(Rig.Frame);
        Assert.Equal(0, p1.getSpeed());
        // A dead player keeps speed 0, and its finish time is exactly one hour.
        Assert.Equal(TimeSpan.FromHours(1), p1.getFinishTime());
    }

    [Fact]
    public void FirstAliveFinisherWinsTheBonusOnceAndTheMenuOpensTwoSecondsLater()
    {
        Field f = Rig.EmptyField(out Player p1, out Player p2);
        Rig.Race(f);
        // Presetting p1's sysDist to 15000 makes p1 finish first.
        Rig.Set(p1, "sysDist", 15000f);
        while (!p1.isFinished()) f.Update(Rig.Frame);
        Assert.True(Rig.Get<bool>(f, "p1win"));
        Assert.True(p1.getFinishTime() < TimeSpan.FromHours(1));
        while (!p2.isFinished()) f.Update(Rig.Frame);
        // p1 has 3 ponies and p2 none, even after p2 also finishes, so the winner's bonus is paid
        // only once.
        Assert.Equal(3, Ponies(p1));
        Assert.Equal(0, Ponies(p2));
        // The loop ended on the update where p2 finished. With 123 more updates that is 124
        // frames, or 1984 ms, and the next frame reaches 2000 ms and opens the menu.
        for (int i = 0; i < 123; i++) f.Update(Rig.Frame);
        Assert.False(Rig.Get<bool>(f, "upgrade"));
        f.Update(Rig.Frame);
        Assert.True(Rig.Get<bool>(f, "upgrade"));
    }

    [Fact]
    public void UpgradeMenuBuysTheSelectedItemAndDoneLocksIt()
    {
        Field f = MenuField(out Player p1, out Player p2);
        p1.addPonies(5);
        // Five ponies buy a boost and then the second item, and leave 0. With the two-pony
        // refusals in RuleTests, this makes the prices 2 and 3.
        Press(p1, Keys.A);
        Assert.Equal(1, Rig.Get<int>(p1, "numBoosts"));
        Press(p1, Keys.Q);
        Press(p1, Keys.A);
        Assert.Equal(150, Rig.Get<int>(p1, "maxHealth"));
        Assert.Equal(0, Ponies(p1));
        for (int i = 0; i < 3; i++) Press(p1, Keys.Q);
        Press(p1, Keys.A);
        // Item 4 confirms the player as ready. After that, Q no longer moves the selection off 4.
        Press(p1, Keys.Q);
        Assert.True(p1.isReady());
        Assert.Equal(4, Rig.Get<int>(p1, "selectedUpgrade"));
    }

    [Fact]
    public void NextRoundStartsLongerWhenBothPlayersAreReady()
    {
        Field f = MenuField(out Player p1, out Player p2);
        p1.addPonies(3);
        Press(p1, Keys.Q);
        Press(p1, Keys.A);
        for (int i = 0; i < 3; i++) Press(p1, Keys.Q);
        Press(p1, Keys.A);
        f.Update(Rig.Frame);
        Assert.True(Rig.Get<bool>(f, "upgrade"));
        // P moves p2 down the menu to item 4, and L confirms. Both players being ready starts the
        // next round on the following update.
        for (int i = 0; i < 4; i++) Press(p2, Keys.P);
        Press(p2, Keys.L);
        f.Update(Rig.Frame);
        Assert.True(Rig.Get<bool>(f, "starting"));
        // The new round sets the track length to 300, fills p2's lane with fresh entity lists and
        // refills health to the bought 150. It also clears ponies and the ready flag.
        Assert.Equal(300, Rig.Get<float>(f, "trackLength"));
        Assert.Equal(6, Rig.Get<List<bomb>>(p2, "bombList").Count);
        Assert.Equal(10, Rig.Get<List<cloud>>(p2, "cloudList").Count);
        Assert.Equal(4, Rig.Get<List<QuickTimeEvent>>(p2, "qteList").Count);
        Assert.Equal(8, Rig.Get<List<coins>>(p2, "coinList").Count);
        Assert.Equal(150, Health(p1));
        Assert.Equal(0, Ponies(p1));
        Assert.False(p1.isReady());
    }
}
