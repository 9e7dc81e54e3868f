/*
 * Test helper: one graphics device under Xvfb for blank textures, and a Field with two Players
 * built as Game1.LoadContent builds them. Private state is read and set by reflection, so the game
 * gets no members for its tests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Airships_;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

static class Rig
{
    static readonly object gate = new object();
    static GraphicsDeviceManager manager;

    public static GraphicsDevice Device
    {
        get
        {
            lock (gate)
            {
                if (manager == null)
                {
                    manager = new GraphicsDeviceManager(new Game());
                    ((IGraphicsDeviceManager)manager).CreateDevice();
                }
                return manager.GraphicsDevice;
            }
        }
    }

    public static Texture2D Tex(int w, int h) => new Texture2D(Device, w, h);

    public static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16));

    public static KeyboardState Held(params Keys[] keys) => new KeyboardState(keys);

    public static readonly KeyboardState None = new KeyboardState();

    public static Player P1() => new Player(0, 218, Keys.Q, Keys.A, Tex(64, 64), Tex(800, 240), 1, null);

    public static Player P2() => new Player(305, 523, Keys.P, Keys.L, Tex(64, 64), Tex(800, 240), 2, null);

    public static bomb Bomb() => new bomb(Tex(64, 64), Tex(64, 64));

    public static QuickTimeEvent Qte() => new QuickTimeEvent(Tex(300, 80), Tex(5, 218), new Stack<Keys>(), "", 0);

    public static Field Field(Player p1, Player p2)
    {
        scrollingBackground low = new scrollingBackground();
        low.Load(Device, Tex(800, 300), 300);
        scrollingBackground high = new scrollingBackground();
        high.Load(Device, Tex(800, 300), 0);
        return new Field(Bomb(), new cloud(Tex(96, 48)), Qte(), new coins(Tex(32, 32)), p1, p2, low, high, null, Tex(16, 218));
    }

    /// <summary>A Field whose players' lanes are empty, so nothing random is hit.</summary>
    public static Field EmptyField(out Player p1, out Player p2)
    {
        p1 = P1();
        p2 = P2();
        Field f = Field(p1, p2);
        Empty(p1);
        Empty(p2);
        return f;
    }

    /// <summary>Runs Field.Update through the countdown until the race is running.</summary>
    public static void Race(Field f)
    {
        while (!Get<bool>(f, "running")) f.Update(Frame);
    }

    /// <summary>Gives a player a lane holding only the given entities, as setLists does.</summary>
    public static void Lane(Player p, params object[] entities)
    {
        List<bomb> bombs = new List<bomb>();
        List<cloud> clouds = new List<cloud>();
        List<QuickTimeEvent> qtes = new List<QuickTimeEvent>();
        List<coins> coinList = new List<coins>();
        foreach (object e in entities)
        {
            if (e is bomb b) bombs.Add(b);
            if (e is cloud c) clouds.Add(c);
            if (e is QuickTimeEvent q) qtes.Add(q);
            if (e is coins co) coinList.Add(co);
        }
        p.setLists(bombs, clouds, qtes, coinList, Tex(16, 218), 1e6f);
    }

    /// <summary>Empties a player's own entity lists, leaving Field's untouched.</summary>
    public static void Empty(Player p)
    {
        foreach (string name in new[] { "bombList", "cloudList", "qteList", "coinList" })
            Get<IList>(p, name).Clear();
    }

    public static T Get<T>(object o, string name) => (T)FieldOf(o, name).GetValue(o);

    public static void Set(object o, string name, object value) => FieldOf(o, name).SetValue(o, value);

    static FieldInfo FieldOf(object o, string name) => o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
}
