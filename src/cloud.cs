/*
 * A cloud obstacle that starts at a track X and slides left by its player's speed on each update,
 * offering a sprite-sized hitbox at its current spot for Player.runCollisions to test.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Airships_
{
    class cloud
    {
        private Texture2D sprite;
        private Vector2 position;
        //Used for sorting the list
        private float spawnPoint;

        public cloud(Texture2D img)
        {
            sprite = img;
            position = Vector2.Zero;
            spawnPoint = 0;
        }
        //Create a copy of this object
        public cloud Copy(float spawn)
        {
            // The copy shares the sprite and takes spawn as both its spawn point and starting X; Y
            // stays 0 until Player.setLists sets it.
            cloud c = new cloud(sprite);
            c.setSpawn(spawn);
            c.setPosition(spawn);
            return c;
        }

        //Update position
        public void update(GameTime time, float speed)
        {
            //Modify values to make parallax background
            position.X -= speed;
        }
        //Draw location
        public void Draw(SpriteBatch s)
        {
            s.Draw(sprite, position, Color.White);
        }
        //Set spawn location
        public void setSpawn(float s)
        {
            spawnPoint = s;
        }
        //Set horizontal position
        public void setPosition(float s)
        {
            position.X = s;
        }
        //Set vertical position
        public void setVert(float s)
        {
            position.Y = s;
        }
        //Return the object's hitbox
        public Rectangle getHitBox()
        {
            // Position is cut to int, so a cloud at X 120.7 tests from 120.
            return new Rectangle((int)position.X, (int)position.Y, sprite.Width, sprite.Height);
        }
    }
}
