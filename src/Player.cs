/*
 * Models one racer in one horizontal lane of the split screen: its ship, its own lists of the
 * track's bombs, clouds, quick-time events and coins, its stats and its pony purse. Field hands
 * the player its entity lists through setLists, then during a race calls Update once per frame,
 * which moves the ship, scrolls every entity by the current speed and runs collisions, and calls
 * DrawGame and DrawHUD to render. Between races Field drives UpdateUpgrade and DrawUpgrade until
 * the player picks DONE, and reset then restores race state for the next round. Speed, ponies and
 * the QTE flag are shared by Update, runCollisions and the QTE objects, which are handed this
 * player.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Airships_
{
    class Player
    {
        private int id; //Player 1 or 2
        /// <summary>
        /// Top and bottom Y limits of this player's lane; the ship is clamped between them and
        /// entities are placed downward from the top one.
        /// </summary>
        private int upHeightBound;
        private int downHeightBound;
        /// <summary>
        /// Keys that steer up and down; holding both at once fires a boost, and in the upgrade menu
        /// up cycles the choice while down buys it.
        /// </summary>
        private Keys upBinding;
        private Keys downBinding;
        private int health;
        /// <summary>
        /// Scroll rate in pixels per update: normally 0 to 15, up to 25 right after a boost, and
        /// forced to 0 while a QTE runs.
        /// </summary>
        private float speed;
        private int numBoosts;
        /// <summary>
        /// Vertical movement per update is 2 times manuv, so the starting 1 gives 2 pixels and each
        /// Control upgrade adds 1 more.
        /// </summary>
        private float manuv;
        /// <summary>
        /// Added to speed each update while speed is at or under 15; at 0.1 a stopped ship reaches
        /// 15 after 150 updates.
        /// </summary>
        private float accel;
        /// <summary>
        /// Scaled by frame time; sysDist is the raw sum of speed per update, the same offset every
        /// entity scrolls by, and it is what the finish check and the finish-line drawing use.
        /// </summary>
        private float distance;
        private float sysDist;
        private Texture2D airship;
        private Texture2D finish;
        /// <summary>
        /// X of the finish line in the same units as sysDist.
        /// </summary>
        private float finishLine;
        private Vector2 position;
        private SpriteFont gamefont;
        private List<bomb> bombList;
        private List<cloud> cloudList;
        private List<QuickTimeEvent> qteList;
        private List<coins> coinList;
        private Random rng;
        private Rectangle playerBounds;
        private bool dead;
        private bool finished;
        private int ponies;
        /// <summary>
        /// Defaults to one hour, so a player who never finishes alive loses any time comparison in
        /// Field.
        /// </summary>
        private TimeSpan finishTime;

        //Upgrade values
        private int maxHealth;
        /// <summary>
        /// Index 0 to 4 into the upgrade menu: boost, shield, control, acceleration, done.
        /// </summary>
        private int selectedUpgrade;
        /// <summary>
        /// Set when DONE is chosen; blocks further menu input until reset.
        /// </summary>
        private bool ready;
        private Texture2D upgradeImg;

        //QTE
        private bool qteTriggered;
        /// <summary>
        /// Speed at the moment a QTE was triggered, restored when it completes.
        /// </summary>
        private float savedSpeed;

        //Boost
        bool boosted;


        /// <summary>
        /// hb and db are the lane's top and bottom Y; the ship starts at X 10, vertically centred,
        /// so a lane from 0 to 240 starts it at Y 120.
        /// </summary>
        public Player(int hb, int db, Keys up, Keys down, Texture2D ship, Texture2D upgrade, int num, SpriteFont font)
        {
            id = num;
            upHeightBound = hb;
            downHeightBound = db;
            upBinding = up;
            downBinding = down;
            health = 100;
            maxHealth = 100;
            speed = 0;
            numBoosts = 0;
            manuv = 1;
            accel = 0.1f;
            distance = 0;
            gamefont = font;
            rng = new Random();
            dead = false;
            finished = false;
            ready = false;
            selectedUpgrade = 0;
            upgradeImg = upgrade;
            ponies = 0;
            airship = ship;
            position = new Vector2(10, (hb + db) / 2f);
        }
        /// <summary>
        /// Each list is a new List over the same entity objects Field created, so Field and the
        /// player share the entities but not the list. Each bomb, cloud and coin gets a Y from
        /// upHeightBound up to upHeightBound + 177, e.g. 300 to 477 for a lane starting at 300.
        /// </summary>
        public void setLists(List<bomb> b, List<cloud> c, List<QuickTimeEvent> q, List<coins> co, Texture2D f, float fl)
        {
            bombList = new List<bomb>(b);
            foreach(bomb bomb in bombList)
            {
                //Give each bomb a random height within the lane
                bomb.setVert((float)rng.NextDouble() * 177f + upHeightBound);
            }
            cloudList = new List<cloud>(c);
            foreach (cloud cloud in cloudList)
            {
                //Give each cloud a random height within the lane
                cloud.setVert((float)rng.NextDouble() * 177f + upHeightBound);
            }
            qteList = new List<QuickTimeEvent>(q);
            foreach(QuickTimeEvent qte in qteList)
            {
                //Place each QTE at the top of the lane
                qte.setHeight(upHeightBound);
            }
            coinList = new List<coins>(co);
            foreach(coins coin in coinList)
            {
                //Give each coin a random height within the lane
                coin.setVert((float)rng.NextDouble() * 177f + upHeightBound);
            }
            finish = f;
            finishLine = fl;
            //Any times over an hour will lose
            finishTime = new TimeSpan(1, 0, 0);
        }
        /// <summary>
        /// Runs one race frame only while not finished: sets speed, advances distance, steers,
        /// boosts, clamps Y, scrolls entities, advances QTEs, then checks collisions and death.
        /// Steering and boosting both test qteTriggered, so the ship is held in place while a task
        /// runs.
        /// </summary>
        public void Update(GameTime time, KeyboardState currentK, KeyboardState prevK)
        {
            if (!finished)
            {
                //If the player is doing a QTE, make their speed 0
                if (qteTriggered)
                {
                    speed = 0;
                }
                //Acceleration/Deceleration
                else
                {
                    //If the player is above max speed, decelerate
                    if (speed > 15)
                    {
                        // Speed above 15 only comes from a boost; easing down by 0.075 per update
                        // takes 134 updates to go from 25 back to 15, and boosted stays true that
                        // whole time.
                        speed -= 0.075f;
                    }
                    //Else, reset boost and accelerate
                    else
                    {
                        // boosted is only cleared in this branch, so a new boost is possible only
                        // once speed has dropped to 15 or below.
                        speed += accel;
                        speed = MathHelper.Clamp(speed, 0, 15);
                        boosted = false;
                    }
                }
                


                //Increment the player's distance and speed
                distance += speed * 0.001f * time.ElapsedGameTime.Milliseconds;
                //Cut the player off if they go too far left
                if (distance < 0)
                    distance = 0;
                // Entities move left by speed each update, so summing speed here keeps the finish
                // check in step with what is on screen.
                sysDist += speed;

                //If the player is pressing up and is not purforming a QTE, move up a set rate
                if (currentK.IsKeyDown(upBinding)&!qteTriggered)
                {
                    // Up is tested first, so holding both keys moves the ship up while the boost
                    // check below can also fire.
                    position.Y -= 2 * manuv;
                }
                    //Else, if the player is pressing down and is not performing a QTE, move down a set rate
                else if(currentK.IsKeyDown(downBinding)&!qteTriggered)
                {
                    position.Y += 2 * manuv;
                }


                //If the player is ready to boost, boost
                if ((currentK.IsKeyDown(upBinding) && currentK.IsKeyDown(downBinding)) && (numBoosts > 0 & !boosted) && !qteTriggered)
                {
                    // Needs both keys held, a boost in stock, no boost still decaying and no QTE;
                    // speed jumps to 25, over the normal 15 cap, until it eases back down.
                    speed = 25;
                    numBoosts--;
                    boosted = true;
                }

                //Clamp the vertical position to within its assigned height
                position.Y = MathHelper.Clamp(position.Y, upHeightBound, downHeightBound);


                //Update all entities
                foreach (bomb b in bombList)
                {
                    b.update(time, speed);
                }
                foreach (cloud c in cloudList)
                {
                    c.update(time, speed);
                }
                foreach(coins c in coinList)
                {
                    c.update(time, speed);
                }
                foreach(QuickTimeEvent q in qteList)
                {
                    // Every QTE in the list is updated each frame with this player and both
                    // keyboard states, whether or not it was triggered.
                    q.update(time, this, prevK, currentK);
                    //If a QTE was triggered and is done, add the ponies, reset the qte trigger, reset the saved speed, and despawn the task
                    if(q.isActive() && q.isComplete())
                    {
                        qteTriggered = false;
                        q.untrigger();
                        speed = savedSpeed;
                        ponies += 1;
                    }
                }

                //Check collisions
                runCollisions();

                //Check for death
                if (health == 0)
                {
                    // In this class health only drops in steps of 25 and maxHealth only grows by
                    // 50 from 100, so hits land exactly on 0; a dead player counts as finished but
                    // Field never records its finish time.
                    dead = true;
                    finished = true;
                }
            }
        }
        /// <summary>
        /// Acts only on key-press edges, comparing current and previous states, so holding a key
        /// does one step. Up cycles the selection, down buys the selected item if enough ponies
        /// remain; nothing happens once ready.
        /// </summary>
        public void UpdateUpgrade(GameTime time, KeyboardState currentK, KeyboardState prevK)
        {
            if((currentK.IsKeyDown(upBinding) && prevK.IsKeyUp(upBinding)) & !ready)
            {
                selectedUpgrade++;
                // Wraps 4 back to 0, so the five entries cycle endlessly.
                selectedUpgrade %= 5;
            }
            if ((currentK.IsKeyDown(downBinding) && prevK.IsKeyUp(downBinding)) & !ready)
            {
                switch(selectedUpgrade)
                {
                    //New boost
                    case 0:
                        // ponies > 1 means at least 2; with 5 ponies a boost leaves 3, and a
                        // shield after it leaves 0.
                        if (ponies > 1 )
                        {
                            numBoosts++;
                            ponies -= 2;
                        }
                        break;
                    //Health 
                    case 1:
                        // Needs at least 3 ponies; raises the health the next reset restores, not
                        // the current health.
                        if (ponies > 2)
                        {
                            maxHealth += 50;
                            ponies -= 3;
                        }
                        break;
                    //Manuv
                    case 2:
                        if (ponies > 2)
                        {
                            // Each Control purchase adds 1 pixel per update of vertical movement.
                            manuv += 0.5f;
                            ponies -= 3;
                        }
                        break;
                    //Acceleration
                    case 3:
                        if (ponies > 2)
                        {
                            // Each purchase adds 0.1 per update, so at 0.2 a stopped ship reaches
                            // 15 in 75 updates instead of 150.
                            accel += 0.1f;
                            ponies -= 3;
                        }
                        break;
                    case 4:
                        // Field starts the next round once both players are ready.
                        ready = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Drawn in screen space; the finish line sits at finishLine minus sysDist, so it slides in
        /// from the right as the summed speed nears finishLine.
        /// </summary>
        public void DrawGame(SpriteBatch s)
        {
            //Draw the player's airship
            s.Draw(airship, position, Color.White);

            //Draw the track's finish line
            s.Draw(finish, new Vector2(finishLine - sysDist, upHeightBound), Color.White);

            //Draw all entities
            foreach (bomb b in bombList)
            {
                b.draw(s);
            }
            foreach (cloud c in cloudList)
            {
                c.Draw(s);
            }
            foreach(QuickTimeEvent q in qteList)
            {
                q.draw(s, gamefont);
            }
            foreach(coins c in coinList)
            {
                c.draw(s);
            }
        }
        /// <summary>
        /// Labels sit at X 575 and values at X 690, stepped 20 pixels down from the lane top, so
        /// each player's HUD stays inside its own lane.
        /// </summary>
        public void DrawHUD(SpriteBatch s, float trackLength)
        {
            //Increase the clarity of the text and stats
            //Speed
            s.DrawString(gamefont, "Speed", new Vector2(575, upHeightBound + 10), Color.Black, 0, Vector2.Zero, 0.5f, 0, 0.25f);
            //Health
            s.DrawString(gamefont, "Shields", new Vector2(575, upHeightBound + 30), Color.Black, 0, Vector2.Zero, 0.5f, 0, 0.52f);
            //Max speed
            s.DrawString(gamefont, "Boosts", new Vector2(575, upHeightBound + 50), Color.Black, 0, Vector2.Zero, 0.5f, 0, 0.5f);
            //Ponies
            s.DrawString(gamefont, "Ponies",new Vector2(575, upHeightBound + 70), Color.Black, 0, Vector2.Zero, 0.5f, 0, 0.5f);
            //Convert the floats and ints to strings so they can be put on the HUD
            string sp = String.Format("{0:f}", speed);
            // The int fields use {0:d}; speed is a float and uses {0:f}, which shows two decimal
            // places by default.
            string he = String.Format("{0:d}", health);
            string bo = String.Format("{0:d}", numBoosts);
            string po = String.Format("{0:d}", ponies);
            //Draw values
            //Speed
            s.DrawString(gamefont, sp, new Vector2(690, upHeightBound + 10), Color.Black, 0, Vector2.Zero, 0.5f, 0, .5f);
            //Health
            s.DrawString(gamefont, he, new Vector2(690, upHeightBound + 30), Color.Black, 0, Vector2.Zero, 0.5f, 0, 0.5f);
            //Boost
            s.DrawString(gamefont, bo, new Vector2(690, upHeightBound + 50), Color.Black, 0, Vector2.Zero, 0.5f, 0, 0.5f);
            //Ponies
            s.DrawString(gamefont, po, new Vector2(690, upHeightBound + 70), Color.Black, 0, Vector2.Zero, 0.5f, 0, 0.5f);

        }
        /// <summary>
        /// Draws the menu panel at the lane top, the name of the highlighted entry, the pony count
        /// and price line, and the current boosts, max health, control and acceleration at X 500.
        /// </summary>
        public void DrawUpgrade(SpriteBatch s)
        {
            string option = "";
            //Print the selected option
            switch(selectedUpgrade)
            {
                case 0:
                    option = "BOOST";
                    break;
                case 1:
                    option = "SHIELD";
                    break;
                case 2:
                    option = "CONTROL";
                    break;
                case 3:
                    option = "ACCELERATION";
                    break;
                case 4:
                    option = "DONE";
                    break;
            }

            //Draw the upgrade screen and the selected option
            s.Draw(upgradeImg, new Vector2(0, upHeightBound), Color.White);
            if(ready)
            {
                s.DrawString(gamefont, "READY!", new Vector2(30, upHeightBound + 160), Color.Black, 0, Vector2.Zero, 1f, 0, 0.5f);
            }
            s.DrawString(gamefont, option, new Vector2(30, upHeightBound + 130), Color.Black, 0, Vector2.Zero, 1f, 0, 0.5f);

            s.DrawString(gamefont, "Ponies: "+String.Format("{0:d}", ponies), new Vector2(30, upHeightBound + 200), Color.Black, 0, Vector2.Zero, 0.5f, 0, .5f);
            s.DrawString(gamefont, "Boosts Cost 2 Everything Else Costs 3", new Vector2(30, upHeightBound + 220), Color.Black, 0, Vector2.Zero, 0.5f, 0, .5f);
            s.DrawString(gamefont, String.Format("{0:d}", numBoosts), new Vector2(500, upHeightBound + 90), Color.Black, 0, Vector2.Zero, 1f, 0, 0.5f);
            s.DrawString(gamefont, String.Format("{0:d}", maxHealth), new Vector2(500, upHeightBound + 120), Color.Black, 0, Vector2.Zero, 1f, 0, 0.5f);
            s.DrawString(gamefont, String.Format("{0:f}", manuv), new Vector2(500, upHeightBound + 150), Color.Black, 0, Vector2.Zero, 1f, 0, 0.5f);
            s.DrawString(gamefont, String.Format("{0:f}", accel), new Vector2(500, upHeightBound + 175), Color.Black, 0, Vector2.Zero, 1f, 0, 0.5f);
        }
        /// <summary>
        /// Builds the ship's hitbox from its position and sprite size and tests it against each
        /// entity. Bombs and coins act once because of their exploded and collected flags, clouds
        /// act on every overlapping frame, and a QTE triggers only if it is neither active nor
        /// complete. The finish is checked last against sysDist.
        /// </summary>
        public void runCollisions()
        {
            //Create a rectangle of the player's hitbox (their position + the dimensions the sprite)
            playerBounds = new Rectangle((int)position.X, (int)position.Y,airship.Width,airship.Height);
            foreach (bomb b in bombList)
            {
                if (playerBounds.Intersects(b.getHitBox())&!b.isAsploded())
                {
                    b.asplodeIt();
                    // From the default 100, four hits reach 0; each Shield purchase adds two more
                    // hits.
                    health -= 25;
                    //Prevents instant death
                    speed -= 10;
                    // A hit at speed 12 leaves 2, one at 5 leaves 0, and one during a boost at 25
                    // leaves 15.
                    speed = MathHelper.Clamp(speed, 0, 15);
                }
            }

            foreach(cloud c in cloudList)
            {
                if(playerBounds.Intersects(c.getHitBox()))
                {
                    speed -= 0.5f;
                    // Each overlapping frame costs 0.5, but the 5 to 25 clamp keeps speed at least
                    // 5, so a cloud lifts a stopped ship to 5 and does not cut a boost below 25.
                    speed = MathHelper.Clamp(speed, 5, 25);
                }
            }

            foreach(QuickTimeEvent q in qteList)
            {
                if(playerBounds.Intersects(q.getHitBox())&!q.isComplete()&!q.isActive())
                {
                    q.trigger();
                    qteTriggered = true;
                    // Captured in the frame of the trigger; Update forces speed to 0 from the next
                    // frame until the task completes.
                    savedSpeed = speed;
                }
            }

            foreach(coins c in coinList)
            {
                if(playerBounds.Intersects(c.getHitBox())&!c.isCollected())
                {
                    ponies += 1;
                    c.collect();
                }
            }

            //Check if the player has won by comparing the finish line's position to the player's "traveled distance."
            if(sysDist.CompareTo(finishLine) > 0)
            {
                // CompareTo > 0 means sysDist is strictly past finishLine.
                finished = true;
            }
        }
        /// <summary>
        /// Health refills to maxHealth and speed, distances, QTE state and finish time return to
        /// their start values. Boosts, maxHealth, manuv and accel are left as bought, but ponies go
        /// to 0, so unspent ponies do not carry into the next menu.
        /// </summary>
        public void reset()
        {
            finishTime = new TimeSpan(1, 0, 0);
            dead = false;
            finished = false;
            distance = 0;
            sysDist = 0;
            health = maxHealth;
            speed = 0;
            ready = false;
            ponies = 0;
            qteTriggered = false;
            savedSpeed = 0;

        }
        public float getSpeed()
        {
            return speed;
        }
        public void setSpeed(float s)
        {
            speed = s;
        }
        public bool isFinished()
        {
            return finished;
        }
        public bool isReady()
        {
            return ready;
        }
        /// <summary>
        /// Field calls this once, when the player first finishes alive.
        /// </summary>
        public void setFinishTime(TimeSpan time)
        {
            finishTime = time;
        }
        public TimeSpan getFinishTime()
        {
            return finishTime;
        }
        public bool isDead()
        {
            return dead;
        }
        public Keys getUpBinding()
        {
            return upBinding;
        }
        public Keys getDownBinding()
        {
            return downBinding;
        }
        public int getID()
        {
            return id;
        }
        /// <summary>
        /// Field uses this for the winner's 3-pony bonus.
        /// </summary>
        public void addPonies(int num)
        {
            ponies += num;
        }
    }
}
