/*
 * Holds one collectable pickup that drifts left by a caller-supplied speed and stops being drawn
 * once collected. A template built from the texture is duplicated through copy, which places the
 * new coin at a horizontal spawn point; its height is set afterwards with setVert.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Airships_
{
    class coins
    {
        private Texture2D coin;
        private Vector2 position, spawnPoint;
        private bool collected;

        public coins(Texture2D img)
        {
            coin = img;
            position = Vector2.Zero;
            spawnPoint = Vector2.Zero;
            collected = false;
        }

        public coins copy(float spawn)
        {
            coins coin2 = new coins(coin);
            coin2.setSpawn(spawn);
            coin2.setPosition(spawn);
            return coin2;
        }

        public void update(GameTime time, float speed)
        {
            // Moves a fixed number of pixels per call, so speed is measured per frame.
            position.X -= speed;
        }

        public void draw(SpriteBatch s)
        {
            if (!collected) 
            {
                s.Draw(coin, position, Color.White);
            }
        }

        public void setSpawn(float s)
        {
            spawnPoint.X = s;
        }

        public void setPosition(float s)
        {
            position.X = s;
        }

        public void setVert(float s)
        {
            position.Y = s;
        }

        public bool isCollected()
        {
            return collected;
        }

        public void collect()
        {
            collected = true;
        }

        public Rectangle getHitBox()
        {
            // The box is returned even after collection, so callers must check isCollected to
            // avoid taking a coin twice.
            return new Rectangle((int)position.X, (int)position.Y, coin.Width, coin.Height);
        }
    }
}
