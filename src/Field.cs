/*
 * Runs both players through a three-phase loop of countdown, race and upgrade menu, chosen by the
 * starting, running and upgrade flags. setup builds a track for a round number, generating matched
 * entity sets for the two lanes from reference objects, handing them to each Player and resetting
 * both players. Update reads the keyboard once per frame and passes current and previous states to
 * the players, records finish times, picks the winner and pays the bonus, while Draw follows the
 * same phase. When both players leave the menu ready, setup runs again for the next, longer round.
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
    class Field
    {
        /// <summary>
        /// Prototype entities; every track object is made by copying one of these at a chosen X.
        /// </summary>
        private bomb refBomb;
        private cloud refCloud;
        private QuickTimeEvent refQTE;
        private coins refCoin;
        /// <summary>
        /// One list per entity type per player, so each lane's objects scroll and get hit
        /// independently.
        /// </summary>
        private List<bomb> bombList;
        private List<cloud> cloudList;
        private List<QuickTimeEvent> qteList;
        private List<bomb> bombList2;
        private List<cloud> cloudList2;
        private List<QuickTimeEvent> qteList2;
        private List<coins> coinList1;
        private List<coins> coinList2;
        private Player player1;
        private Player player2;
        private scrollingBackground background1;
        private scrollingBackground background2;
        /// <summary>
        /// Both players read the same keyboard; keeping prevK lets them detect key-press edges.
        /// </summary>
        KeyboardState curK, prevK;
        //To determine who wins
        TimeSpan raceTime;
        //Fonts used for text
        SpriteFont gamefont;
        //Track length
        private float trackLength;
        /// <summary>
        /// trackLength times 62.5, in the same units as sysDist and entity X.
        /// </summary>
        private float sysLength;
        private TimeSpan countdown;
        /// <summary>
        /// Update and Draw test starting, then running, then upgrade, so only the first true flag
        /// acts.
        /// </summary>
        private bool starting, running, finished;
        private bool tie, p1win, p2win;
        bool upgrade; 
        private Random rng; //Used to generate objects
        private int tnum; //track number
        //Finish texture
        private Texture2D finish;
        private float finishLine;
        //Win/lose vectors
        private Vector2 win;
        private Vector2 lose;
        //Cent = Center
        private Vector2 p1cent = new Vector2(300, 110);
        private Vector2 p2cent = new Vector2(300, 410);

        //Minimum time for players to see who won
        private int waitTime;
        /// <summary>
        /// Set once each player's finish time is recorded, so it is recorded only once.
        /// </summary>
        private bool finished1, finished2;
        /// <summary>
        /// Limits the winner's 3-pony bonus to one payment per round.
        /// </summary>
        private bool bonusAdded;

        /// <summary>
        /// Calls setup(0), which also resets both players, so they must be fully built before the
        /// Field.
        /// </summary>
        public Field(bomb b, cloud c, QuickTimeEvent q, coins co, Player p1, Player p2, scrollingBackground bg1, scrollingBackground bg2, SpriteFont font, Texture2D finish)
        {
            player1 = p1;
            player2 = p2;
            refBomb = b;
            refCloud = c;
            refQTE = q;
            refCoin = co;
            background1 = bg1;
            background2 = bg2;
            gamefont = font;
            bombList = new List<bomb>();
            cloudList = new List<cloud>();
            bombList2 = new List<bomb>();
            cloudList2 = new List<cloud>();
            qteList = new List<QuickTimeEvent>();
            qteList2 = new List<QuickTimeEvent>();
            coinList1 = new List<coins>();
            coinList2 = new List<coins>();
            starting = true;
            rng = new Random();
            this.finish = finish;
            setup(0);
        }
        public void setup(int trackNum)
        {
            // Round 0 gives 250 and 15625, round 2 gives 350 and 21875.
            tnum = trackNum;

            //Base track length is 250 miles + 50 for every track
            trackLength = 250 + (trackNum * 50);
            //For ease of use in coding, a system version in feet is created
            sysLength = trackLength * 62.5f;

            //Reset game variables
            starting = true;
            raceTime = new TimeSpan();
            // 3 s 999 ms, so countdown.Seconds reads 3, 2, 1 and reaches 0 just after 3 seconds.
            countdown = new TimeSpan(0, 0, 0, 3, 999);

            //Calculate finish line location
            finishLine = sysLength;

            //Reset lists
            bombList = new List<bomb>();
            bombList2 = new List<bomb>();
            cloudList = new List<cloud>();
            cloudList2 = new List<cloud>();
            qteList = new List<QuickTimeEvent>();
            qteList2 = new List<QuickTimeEvent>();
            coinList1 = new List<coins>();
            coinList2 = new List<coins>();
            generateObjects(tnum);

            //Reset player values
            p1win = false;
            p2win = false;
            tie = false;
            upgrade = false;
            finished1 = false;
            finished2 = false;
            bonusAdded = false;
            player1.reset();
            player2.reset();

            //Reset value to hold menu
            waitTime = 0;
        }
        /// <summary>
        /// Round 0 makes 3 bombs, 5 clouds, 2 QTEs and 4 coins; round 2 makes 9, 15, 6 and 12. Each
        /// object is made twice at the same X, one per player, so both lanes share a horizontal
        /// layout while setLists picks heights per lane.
        /// </summary>
        public void generateObjects(int trackNum)
        {
            //Amount of entities in each list is proportional to track length. NextDouble is used to scatter them along the track.
            for(int i=(trackNum+1)*3; i>0; i--)
            {
                float x = (float)rng.NextDouble() * sysLength;
                bombList.Add(refBomb.copy(x));
                bombList2.Add(refBomb.copy(x));
            }
            //Additionally, to help with object distribution, natural entity density is increased
            for(int i=(trackNum+1)*5; i>0; i--)
            {
                float x = (float)rng.NextDouble() * sysLength;
                cloudList.Add(refCloud.Copy(x));
                cloudList2.Add(refCloud.Copy(x));
            }
            for(int i=(trackNum+1)*2; i>0; i--)
            {
                float x = (float)rng.NextDouble() * sysLength;
                // Category 1 to 5, shared by both players' copies of the event.
                int cat = rng.Next(1, 6);
                qteList.Add(refQTE.add(cat,player1, x));
                qteList2.Add(refQTE.add(cat, player2, x));
            }
            for(int i=(trackNum+1)*4; i>0; i--)
            {
                float x = (float)rng.NextDouble() * sysLength;
                coinList1.Add(refCoin.copy(x));
                coinList2.Add(refCoin.copy(x));
            }
            // The lists must be filled above before they are handed over.
            player1.setLists(bombList, cloudList, qteList, coinList1, finish, finishLine);
            player2.setLists(bombList2, cloudList2, qteList2, coinList2, finish, finishLine);
        }
        /// <summary>
        /// Reads the keyboard once per frame and hands the same two states to both players.
        /// </summary>
        public void Update(GameTime time)
        {
            prevK = curK;
            curK = Keyboard.GetState();
            //Pre-race countdown
            if (starting)
            {
                countdown -= time.ElapsedGameTime;
                // Seconds is only the whole-seconds part, so the race starts once less than 1
                // second remains.
                if (countdown.Seconds <= 0)
                {
                    starting = false;
                    running = true;
                }
            }
            //Actual race
            else if(running)
            {
                //Increment the race timer
                raceTime += time.ElapsedGameTime;

                //Update the background. The background scrolls with the player's speed
                background1.Update(player1.getSpeed());
                background2.Update(player2.getSpeed());

                //Update both entities
                player1.Update(time, curK, prevK);
                player2.Update(time, curK, prevK);

                //Record a time for when the players finish alive
                if(player1.isFinished()&!player1.isDead()&!finished1)
                {
                    // Only live finishers get a time; a dead player keeps the one-hour default and
                    // so loses the comparison below.
                    player1.setFinishTime(raceTime);
                    finished1 = true;
                }

                if (player2.isFinished()&!player2.isDead()&!finished2)
                {
                    player2.setFinishTime(raceTime);
                    finished2 = true;
                }
                //Determine the winner
                if(player1.getFinishTime().TotalMilliseconds > player2.getFinishTime().TotalMilliseconds)
                {
                    // Both times start at one hour, so neither branch fires until someone finishes
                    // alive; e.g. player1 finishing at 95 s against 3600 s wins at once and gets 3
                    // ponies.
                    win = p2cent;
                    lose = p1cent;
                    if (!bonusAdded)
                    {
                        player2.addPonies(3);
                        bonusAdded = true;
                    }
                    p2win = true;
                }
                else if (player1.getFinishTime().TotalMilliseconds < player2.getFinishTime().TotalMilliseconds)
                {
                    win = p1cent;
                    lose = p2cent;
                    if (!bonusAdded)
                    {
                        player1.addPonies(3);
                        bonusAdded = true;
                    }
                    p1win = true;
                }
                //If the players tie, show a draw
                else if (player1.isFinished() & player2.isFinished() && player1.getFinishTime().TotalMilliseconds == player2.getFinishTime().TotalMilliseconds)
                {
                    // Reached only when both are finished with equal times, which includes both
                    // having died and kept the one-hour default.
                    win = p1cent;
                    lose = p2cent;
                    tie = true;
                }

                //If the players are both finished, prepare to go to a new track
                finished = player1.isFinished() && player2.isFinished();
                if(finished)
                {
                    //Wait until 2 seconds has elapsed before bringing up the upgrade menu
                    waitTime += time.ElapsedGameTime.Milliseconds;
                    // waitTime sums frame milliseconds, so at 16 ms per frame this takes 125
                    // frames.
                    if (waitTime >= 2000)
                    {
                        running = false;
                        upgrade = true;
                    }
                }
            }
            //In between races
            else if(upgrade)
            {
                player1.UpdateUpgrade(time, curK, prevK);
                player2.UpdateUpgrade(time, curK, prevK);
                if (player1.isReady() && player2.isReady())
                {
                    starting = true;
                    //Increment the tracknum
                    setup(tnum+1);
                }
            }
        }
        /// <summary>
        /// Draws for the same phase Update is in, tested in the same order.
        /// </summary>
        public void Draw(SpriteBatch s)
        {
            //Pre-Race
            if (starting)
            {
                //Make the backgrounds parallax to start
                background1.Draw(s);
                background2.Draw(s);

                //Store the remaining time and the track number in a readable form to so it can be used in text as an int. Also so the text doesn't change size.
                string c = String.Format("{0:d}", countdown.Seconds);
                // tnum is zero-based, so round 0 shows as Round 1.
                string tcount = String.Format("{0:d}", tnum+1);

                s.DrawString(gamefont, "Round " + tcount, new Vector2(290, 100), Color.Black, 0, Vector2.Zero, 1.5f, 0, 0.5f);
                s.DrawString(gamefont, "Round " + tcount, new Vector2(290, 400), Color.Black, 0, Vector2.Zero, 1.5f, 0, 0.5f);

                s.DrawString(gamefont, c, new Vector2(400, 150), Color.Black, 0, Vector2.Zero, 1, 0, 0.5f);
                s.DrawString(gamefont, c, new Vector2(400, 450), Color.Black, 0, Vector2.Zero, 1, 0, 0.5f);
            }
            //While actually racing
            else if(running)
            {
                //Draw the backgrounds
                background1.Draw(s);
                background2.Draw(s);

                //Draw the game
                player1.DrawGame(s);
                player2.DrawGame(s);

                //Draw the HUD
                player1.DrawHUD(s, trackLength);
                player2.DrawHUD(s, trackLength);

                //Draw to determine who wins
                if (p1win || p2win)
                {
                    s.DrawString(gamefont, "WIN", win, Color.Black, 0, Vector2.Zero, 2.5f, 0, 0.5f);
                    s.DrawString(gamefont, "LOSE", lose, Color.Black, 0, Vector2.Zero, 2.5f, 0, 0.5f);
                }
                else if (tie)
                {
                    s.DrawString(gamefont, "DRAW", win, Color.Black, 0, Vector2.Zero, 2.5f, 0, 0.5f);
                    s.DrawString(gamefont, "DRAW", lose, Color.Black, 0, Vector2.Zero, 2.5f, 0, 0.5f);
                }

                //Draw who is dead, if anyone is
                if (player1.isDead()&!finished)
                {
                    // Shown for a dead player only until both are finished, after which the
                    // WIN/LOSE or DRAW text takes over.
                    s.DrawString(gamefont, "LOSE", p1cent, Color.Black, 0, Vector2.Zero, 2.5f, 0, 0.5f);
                }
                if (player2.isDead()&!finished)
                {
                    s.DrawString(gamefont, "LOSE", p2cent, Color.Black, 0, Vector2.Zero, 2.5f, 0, 0.5f);
                }
            }
            //When the track is complete
            else if(upgrade)
            {
                background1.Draw(s);
                background2.Draw(s);
                player1.DrawUpgrade(s);
                player2.DrawUpgrade(s);
            }
        }
        public void resetTimer()
        {
            // setup also zeroes the race clock for each new round.
            raceTime = new TimeSpan();
        }
    }
}
