/*
 * Represents a bomb that drifts left by a given speed each frame and can be switched into an
 * exploded state. One bomb built with both textures serves as a template. copy makes new bombs
 * that share those textures, placed at a horizontal spawn point, with the vertical position left
 * at zero until setVert is called. Exploding only swaps the drawn texture; the bomb keeps moving
 * and keeps its hit box.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

namespace Airships_
{
    class bomb
    {
        private Texture2D sprite;
        private Texture2D asplode;
        private bool asploded;
        private Vector2 position;
        private float spawnPoint;

        public bomb(Texture2D img, Texture2D boom)
        {
            this.sprite = img;
            this.asplode = boom;
            this.asploded = false;
            this.position = Vector2.Zero;
            this.spawnPoint = 0;
        }

        public bomb copy(float spawn)
        {
            bomb bomb = new bomb(this.sprite, this.asplode);
            bomb.setSpawn(spawn);
            bomb.setPosition(spawn);
            return bomb;
        }

        public void update(GameTime time, float speed)
        {
            position.X -= speed;
        }

        public void draw(SpriteBatch s)
        {
            if (!this.asploded) { s.Draw(this.sprite, this.position, Color.White); }
            else { s.Draw(this.asplode, this.position, Color.White); }
        }

        public void setSpawn(float s)
        {
            spawnPoint = s;
        }

        public void setPosition(float s)
        {
            position.X = s;
        }

        public void setVert(float s)
        {
            position.Y = s;
        }
        
        public void asplodeIt()
        {
            this.asploded = true;
        }

        public Boolean isAsploded()
        {
            return this.asploded;
        }

        public Rectangle getHitBox()
        {
            // Shrinks the box by 10 pixels on every side. A 64 by 64 bomb at (100, 50) gives a 44
            // by 44 box at (110, 60), so only overlap with the inner area counts.
            return new Rectangle((int)this.position.X + 10, (int)this.position.Y + 10, sprite.Width-20, sprite.Height-20);
        }
    }
}
