/*
 * Sets up an 800 by 600 window, loads every texture and the font once, and builds the race from
 * template objects handed to a single Field. Until Enter is pressed, Update only polls the
 * keyboard and Draw shows the title image. After that, each frame goes to Field.Update and
 * Field.Draw instead. Both paths draw inside the one SpriteBatch Begin/End pair opened in Draw, so
 * Field.Draw receives a batch that has already begun.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Airships_
{
    /// <summary>
    /// Parallax scrolling game.
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        Field field;
        Texture2D titleScreen;

        bool isPlaying;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            // The viewport reported during LoadContent has this size, so scrollingBackground.Load
            // reads a 600 pixel height and an 800 pixel width from it.
            graphics.PreferredBackBufferHeight = 600;
            graphics.PreferredBackBufferWidth = 800;
            Keyboard.GetState();
            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            //create and load backgrounds
            scrollingBackground bgLow = new scrollingBackground();
            // The last argument is subtracted from the layer's vertical draw point, which sits at
            // half the screen height. Here the top edge lands at 300 - 300 = 0, while bgHigh
            // below, given 0, starts at 300.
            bgLow.Load(GraphicsDevice, Content.Load<Texture2D>("background"), 300); //lowest = farthest away
            scrollingBackground bgHigh = new scrollingBackground();
            bgHigh.Load(GraphicsDevice, Content.Load<Texture2D>("background2"), 0);

            //create font
            SpriteFont font = Content.Load<SpriteFont>("gamefont");

            //create players
            Player p1 = new Player(0, 218, Keys.Q, Keys.A, Content.Load<Texture2D>("p1"), Content.Load<Texture2D>("levelup"), 1, font);
            // QuickTimeEvent.add tests this id (2 here, 1 above) to pick the P/L or Q/A letter
            // strings, so each id must stay paired with its key pair.
            Player p2 = new Player(305, 523, Keys.P, Keys.L, Content.Load<Texture2D>("p2"), Content.Load<Texture2D>("levelup"), 2, font);

            //create cloud
            cloud baseCloud = new cloud(Content.Load<Texture2D>("cloud"));

            //create bomb
            bomb baseBomb = new bomb(Content.Load<Texture2D>("bomb"), Content.Load<Texture2D>("fire"));

            //create qtes
            Stack<Keys> emptyKeys = new Stack<Keys>(); //empty
            // Template only, with an empty stack and string. QuickTimeEvent.add builds real events
            // from it, reusing its two textures with a fresh key stack each time.
            QuickTimeEvent qt = new QuickTimeEvent(Content.Load<Texture2D>("qte1a"), Content.Load<Texture2D>("qtebar"), emptyKeys, "", 0);

            //create coins
            coins bc = new coins(Content.Load<Texture2D>("pony"));

            //create finish line
            Texture2D finish = Content.Load<Texture2D>("finish");

            // Field gets one template each of bomb, cloud, quick-time event and coin. Bomb and
            // coins offer copy and QuickTimeEvent offers add to make new instances from them.
            field = new Field(baseBomb, baseCloud, qt, bc, p1, p2, bgLow, bgHigh, font, finish);

            //title screen
            titleScreen = Content.Load<Texture2D>("title");
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// game-specific content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Allows the game to exit
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                this.Exit();

            // Nothing in this class sets isPlaying back to false, so once the race starts the
            // title screen does not return.
            if (isPlaying)
            {
                field.Update(gameTime);
            }
            else
            {
                // Checked every frame on the title, so the race starts on the first frame Enter is
                // seen down.
                if (Keyboard.GetState().IsKeyDown(Keys.Enter))
                {
                    isPlaying = true;
                }
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);

            spriteBatch.Begin();

            if (isPlaying)
            {
                field.Draw(spriteBatch);
            }
            else
            {
                spriteBatch.Draw(titleScreen, Vector2.Zero, Color.White);
            }

            spriteBatch.End();
            
            base.Draw(gameTime);
        }
    }
}
