/*
 * Models a key-sequence challenge: a marker line scrolls left at a player's speed until trigger is
 * called, then stops and waits for that player's keys in a fixed order. add turns a template into
 * a concrete event by choosing one of five eight-key patterns, stacking the player's two bindings
 * and pairing them with a matching letter string. While triggered, update pops one key per fresh
 * press and trims the string, and isComplete becomes true once the stack is empty.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;
using System.Linq;

namespace Airships_
{
    class QuickTimeEvent
    {
        private Texture2D instruction;
        private Texture2D line;
        /// <summary>
        /// The top of the stack is the next key the player must press.
        /// </summary>
        private Stack<Keys> requiredKeys;
        /// <summary>
        /// The letters still to press, losing one leading character per popped key, so its first
        /// character tracks the stack's top.
        /// </summary>
        private string Instr;
        private bool triggered;
        private bool complete;
        private Vector2 position;
        private float spawnPoint;

        public QuickTimeEvent(Texture2D bg, Texture2D line, Stack<Keys> keyStack, string instrs, float sp)
        {
            this.instruction = bg;
            this.requiredKeys = keyStack;
            this.Instr = instrs;
            this.line = line;
            this.position = new Vector2(sp, 0);
            this.spawnPoint = sp;
            this.triggered = false;
            this.complete = false;
        }

        //from id create qte
        public QuickTimeEvent add(int id, Player p, float sp)
        {
            // Each case overwrites this template's Instr and requiredKeys before passing them on.
            // A new stack is built per call, so earlier events keep their own keys. Any id outside
            // 1 to 5 returns this same instance rather than a new one.
            switch (id) { 
                 case 1:
                     if (p.getID() == 1)
                     {
                         Instr = "AQAQAQAQ";
                     }
                     else
                     {
                         Instr = "LPLPLPLP";
                     }
                     // Keys come off in reverse order of pushing. The last push here is down, so
                     // down is required first, then up, alternating for eight presses.
                     requiredKeys = new Stack<Keys>();
                     requiredKeys.Push(p.getUpBinding());
                     requiredKeys.Push(p.getDownBinding());
                     requiredKeys.Push(p.getUpBinding());
                     requiredKeys.Push(p.getDownBinding());
                     requiredKeys.Push(p.getUpBinding());
                     requiredKeys.Push(p.getDownBinding());
                     requiredKeys.Push(p.getUpBinding());
                     requiredKeys.Push(p.getDownBinding());
                     return new QuickTimeEvent(instruction, line, requiredKeys, Instr, sp);

                 case 2:
                     if (p.getID() == 1)
                     {
                         Instr = "QAQAQQAA";
                     }
                     else
                     {
                         Instr = "PLPLPPLL";
                     }
                     requiredKeys = new Stack<Keys>();
                     requiredKeys.Push(p.getDownBinding());
                     requiredKeys.Push(p.getDownBinding());
                     requiredKeys.Push(p.getUpBinding());
                     requiredKeys.Push(p.getUpBinding());
                     requiredKeys.Push(p.getDownBinding());
                     requiredKeys.Push(p.getUpBinding());
                     requiredKeys.Push(p.getDownBinding());
                     requiredKeys.Push(p.getUpBinding());
                     return new QuickTimeEvent(instruction, line, requiredKeys, Instr, sp);

                 case 3:
                     if (p.getID() == 1)
                     {
                         Instr = "AAAQAQQQ";
                     }
                     else
                     {
                         Instr = "LLLPLPPP";
                     }
                     requiredKeys = new Stack<Keys>();
                     requiredKeys.Push(p.getUpBinding());
                     requiredKeys.Push(p.getUpBinding());
                     requiredKeys.Push(p.getUpBinding());
                     requiredKeys.Push(p.getDownBinding());
                     requiredKeys.Push(p.getUpBinding());
                     requiredKeys.Push(p.getDownBinding());
                     requiredKeys.Push(p.getDownBinding());
                     requiredKeys.Push(p.getDownBinding());
                     return new QuickTimeEvent(instruction, line, requiredKeys, Instr, sp);

                 case 4:
                     if (p.getID() == 1)
                     {
                         Instr = "QQQQQQQA";
                     }
                     else
                     {
                         Instr = "PPPPPPPL";
                     }
                     requiredKeys = new Stack<Keys>();
                     // Down is pushed first and so popped last: seven up presses, then one down,
                     // matching the single different letter at the end of the string.
                     requiredKeys.Push(p.getDownBinding());
                     requiredKeys.Push(p.getUpBinding());
                     requiredKeys.Push(p.getUpBinding());
                     requiredKeys.Push(p.getUpBinding());
                     requiredKeys.Push(p.getUpBinding());
                     requiredKeys.Push(p.getUpBinding());
                     requiredKeys.Push(p.getUpBinding());
                     requiredKeys.Push(p.getUpBinding());
                     return new QuickTimeEvent(instruction, line, requiredKeys, Instr, sp);

                 case 5:
                     if (p.getID() == 1)
                     {
                         Instr = "AQQAAQQA";
                     }
                     else
                     {
                         Instr = "LPPLLPPL";
                     }
                     requiredKeys = new Stack<Keys>();
                     requiredKeys.Push(p.getDownBinding());
                     requiredKeys.Push(p.getUpBinding());
                     requiredKeys.Push(p.getUpBinding());
                     requiredKeys.Push(p.getDownBinding());
                     requiredKeys.Push(p.getDownBinding());
                     requiredKeys.Push(p.getUpBinding());
                     requiredKeys.Push(p.getUpBinding());
                     requiredKeys.Push(p.getDownBinding());
                     return new QuickTimeEvent(instruction, line, requiredKeys, Instr, sp);

                 default: break;
             }

            return this;
        }

        public void update(GameTime time, Player p, KeyboardState prevK, KeyboardState curK)
        {
            // An untriggered event moves left by the player's current speed and ignores input.
            if (!triggered) { position.X -= p.getSpeed(); return; }

            // Only a fresh press counts: the key must be up in the previous state and down now.
            // Holding it scores once, and wrong keys are ignored without penalty.
            if ((prevK.IsKeyUp(requiredKeys.Peek()))
                & (curK.IsKeyDown(requiredKeys.Peek())))
            {
                requiredKeys.Pop();
                // For example, QQQQQQQA becomes QQQQQQA after the first correct press.
                Instr = Instr.Substring(1, Instr.Length - 1);
            }

            // Completion is only flagged here. Untriggering or removing the event is left to the
            // caller.
            if (requiredKeys.Count == 0) { complete = true; }
        }

        public void draw(SpriteBatch s, SpriteFont font)
        {
            // The panel sits at a fixed x of 400 wherever the marker stopped; only its height
            // follows position.Y.
            if (triggered)
            {
                s.Draw(instruction, new Vector2(400f, position.Y+130), Color.White);
                s.DrawString(font, Instr, new Vector2(405f, position.Y + 170), Color.Black, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0.7f);
            }
            s.Draw(line, position, Color.White);
        }

        public void setHeight(float h)
        {
            position.Y = h;
        }

        public Rectangle getHitBox()
        {
            // A 5 pixel wide strip at the marker's left edge, as tall as the line texture.
            return new Rectangle((int)position.X, (int)position.Y, 5, line.Height);
        }

        public bool isComplete() { return complete; }
        public void trigger() { triggered = true; }
        public void untrigger() { triggered = false; }
        public bool isActive() { return triggered; }
    }
}
