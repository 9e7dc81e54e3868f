/*
 * Scrolls one texture horizontally forever by keeping an x offset wrapped to the texture width and
 * drawing two copies side by side. Load must run before Update or Draw, since it stores the
 * texture and reads the viewport size. Vertical placement is fixed there, and only x changes
 * afterwards.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace Airships_
{
    /// <summary>
    /// Class that scrolls a 2D texture infinitely accross the screen.
    /// </summary>
    class scrollingBackground
    {
        private Vector2 screenpos, origin, textureSize;
        private Texture2D bg;
        private int screenWidth;

        /// <summary>
        /// Loads the background texture and sets it up to be scrolled.
        /// </summary>
        /// <param name="device">Device to display the texture on, used to retrieve the screen dimensions.</param>
        /// <param name="background">Texture to be loaded and scrolled.</param>
        public void Load(GraphicsDevice device, Texture2D background, float y)
        {
            this.bg = background;
            screenWidth = device.Viewport.Width;
            int screenHeight = device.Viewport.Height;
            this.origin = new Vector2(0, y);
            // The texture is drawn with origin subtracted from this point, so its top edge sits at
            // half the screen height minus y. With a 600 pixel viewport, a y of 100 puts it at
            // 200.
            screenpos = new Vector2(0, screenHeight / 2);
            // Only the width is set, so adding this to screenpos shifts the second copy one
            // texture width right without moving it vertically.
            textureSize = new Vector2(bg.Width, 0);
        }

        /// <summary>
        /// Scroll the background accross the screen.
        /// </summary>
        /// <param name="deltaX">Amount that background moves accross the screen.</param>
        public void Update(float deltaX)
        {
            screenpos.X -= deltaX;
            // The C# remainder keeps the dividend's sign, so scrolling left keeps x between minus
            // the width and zero. With an 800 pixel texture, -795 moved by 10 gives -805, which
            // wraps to -5.
            screenpos.X = screenpos.X % bg.Width;
        }

        /// <summary>
        /// Draws the scrolling background. Two copies of the texture are drawn
        /// side to side to give the scrolling sensation.
        /// </summary>
        /// <param name="batch">SpriteBatch moderator.</param>
        public void Draw(SpriteBatch batch)
        {
            // The left copy is skipped only when x reaches the screen width, which happens only
            // for a texture wider than the screen scrolled right.
            if (screenpos.X < screenWidth)
                batch.Draw(bg, screenpos, null, Color.White, 0, origin, 1, SpriteEffects.None, .4f);

            // Together the two copies cover from x to x plus twice the texture width.
            batch.Draw(bg, screenpos + textureSize, null, Color.White, 0, origin, 1, SpriteEffects.None, .4f);

        }

    }
}
