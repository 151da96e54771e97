/*
 * Slices a texture strip into equal tile rectangles, steps through them as frames every set number
 * of Update calls, and draws the current frame. The constructors build the frame list once. Update
 * moves imageIndex forward or backward and wraps or clamps it at the ends. Draw shifts the current
 * cell by tilePosition, so several animations can share one texture at different offsets. Callers
 * also read and reset ImageIndex, Timer and ImageSpeed between updates to drive the animation
 * themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace TTOG
{
    public class Animation
    {
        protected int imageIndex;
        protected List<Rectangle> sprites;
        protected Texture2D texture;
        protected Texture2D colourTexture;
        /// <summary>
        /// Offset added to every frame's source rectangle at draw time, placing the strip inside a
        /// larger texture; slicing ignores it.
        /// </summary>
        protected Vector2 tilePosition;
        protected Vector2 origin;
        protected int tileWidth;
        protected int tileHeight;
        protected int stripWidth;
        protected int stripHeight;
        /// <summary>
        /// Number of Update calls per frame step; the sign sets the direction and zero steps on
        /// every call.
        /// </summary>
        protected int imageSpeed;
        protected bool isLooping;
        protected int timer;

        public Texture2D Texture
        {
            get { return texture; }
            set { texture = value; }
        }

        public Vector2 TilePosition
        {
            get { return tilePosition; }
            set { tilePosition = value; }
        }

        public int TileWidth
        {
            get { return tileWidth; }
        }

        public int TileHeight
        {
            get { return tileHeight; }
        }

        public int ImageIndex
        {
            get { return imageIndex; }
            set { imageIndex = value; }
        }

        public int Timer
        {
            get { return timer; }
            set { timer = value; }
        }

        public int ImageSpeed
        {
            get { return imageSpeed; }
            set { imageSpeed = value; }
        }

        public Animation(Texture2D Texture, Vector2 TilePosition, Vector2 Origin, int TileWidth, int TileHeight, int StripWidth, int StripHeight, int ImageSpeed, bool IsLooping)
        {
            texture = Texture;
            tileWidth = TileWidth;
            tileHeight = TileHeight;
            stripWidth = StripWidth;
            stripHeight = StripHeight;
            imageSpeed = ImageSpeed;
            isLooping = IsLooping;
            tilePosition = TilePosition;
            origin = Origin;

            imageIndex = 0;

            sprites = new List<Rectangle>();                    

            // Frames are listed row by row, left to right. Integer division drops any partial
            // tile, so a 34-wide strip of 17-wide tiles gives frames at x 0 and 17; a zero tile
            // size throws.
            for (int j = 0; j < StripHeight / TileHeight; j ++)
                for (int i = 0; i < StripWidth / TileWidth; i ++)                
                    sprites.Add(new Rectangle(i * tileWidth, j * tileHeight, tileWidth, tileHeight));                
        }

        /// <summary>
        /// Same as the other constructor, with the strip at the texture's top-left corner.
        /// </summary>
        public Animation(Texture2D Texture, Vector2 Origin, int TileWidth, int TileHeight, int StripWidth, int StripHeight, int ImageSpeed, bool IsLooping)
        {
            texture = Texture;
            tileWidth = TileWidth;
            tileHeight = TileHeight;
            stripWidth = StripWidth;
            stripHeight = StripHeight;
            imageSpeed = ImageSpeed;
            isLooping = IsLooping;
            origin = Origin;
            imageIndex = 0;
            tilePosition = Vector2.Zero;

            sprites = new List<Rectangle>();

            for (int j = 0; j < StripHeight / TileHeight; j++)
                for (int i = 0; i < StripWidth / TileWidth; i++)
                    sprites.Add(new Rectangle(i * tileWidth, j * tileHeight, tileWidth, tileHeight));
        }

        public virtual void Update(Controller Control)
        {
            timer++;

            // Timer counts calls since the last step. With speed 5 the frame moves on the fifth
            // call and Timer returns to 0, which callers test to catch the exact call a frame
            // changed.
            if (timer >= Math.Abs(imageSpeed) || imageSpeed == 0)
            {
                timer = 0;
                if (imageSpeed < 0)
                    imageIndex--;
                else
                    imageIndex++;
                // Past the last frame, a looping animation restarts at 0 and a one-shot stays on
                // its last frame; the next block mirrors this for backward play.
                if (imageIndex >= sprites.Count)
                {
                    if (isLooping)
                        imageIndex = 0;
                    else
                        imageIndex = sprites.Count - 1;
                }

                if (imageIndex <= -1)
                {
                    if (isLooping)
                        imageIndex = sprites.Count - 1;
                    else
                        imageIndex = 0;
                }
            }
        }

        public virtual void Draw(SpriteBatch SpriteBatch, Vector2 Position, Color Colour, float Rotation, float Scale, float Depth, bool IsMirrored, Controller Controller)
        {
            SpriteEffects e = SpriteEffects.None;
            if (IsMirrored)
                e = SpriteEffects.FlipHorizontally;
            if (imageIndex >= 0)
            {
                // Frame rectangle shifted by tilePosition and truncated to whole pixels; frame 1
                // of a 17-wide strip at tilePosition (0, 26) reads from (17, 26).
                Rectangle rectangle = new Rectangle(sprites[imageIndex].X + (int)tilePosition.X, sprites[imageIndex].Y + (int)tilePosition.Y,
                sprites[imageIndex].Width, sprites[imageIndex].Height);
                Controller.Draw(SpriteBatch, texture, Position, rectangle, Colour, Rotation, origin, Scale, e, Depth);
            }
        }

        /// <summary>
        /// Takes a per-axis Vector2 scale and expects imageIndex to already be a valid frame.
        /// </summary>
        public virtual void Draw(SpriteBatch SpriteBatch, Vector2 Position, Color Colour, float Rotation, Vector2 Scale, float Depth,
            bool IsMirrored)
        {
            SpriteEffects e = SpriteEffects.None;
            if (IsMirrored)
                e = SpriteEffects.FlipHorizontally;
            Rectangle rectangle = new Rectangle(sprites[imageIndex].X + (int)tilePosition.X, sprites[imageIndex].Y + (int)tilePosition.Y,
                sprites[imageIndex].Width, sprites[imageIndex].Height);
            Controller.Draw(SpriteBatch, texture, Position, rectangle, Colour, Rotation, origin, Scale, e, Depth);
        }

    }
}
