/*
 * Holds a drawable object: an animation plus position, velocity, acceleration, scale, colour,
 * depth and mirror and visibility flags, all open to callers through properties. Update integrates
 * motion and advances the animation, and Draw renders only while the sprite is visible.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TTOG
{
    public class Sprite
    {
        protected Animation animation;

        protected Vector2 position;
        protected Vector2 velocity;
        protected Vector2 acceleration;
        protected Vector2 scale;

        /// <summary>
        /// White leaves the texture's colours unchanged when drawn.
        /// </summary>
        protected Color colour = Color.White;

        protected float depth;

        protected bool isVisible;
        protected bool isMirrored;

        /// <summary>
        /// Stored and exposed through TimeLeft; this class itself never changes it.
        /// </summary>
        private int timeLeft;

        public Animation Animation
        {
            get { return animation; }
            set { animation = value; }
        }

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        public Vector2 Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }

        public Vector2 Acceleration
        {
            get { return acceleration; }
            set { acceleration = value; }
        }

        public Vector2 Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        public Color Colour
        {
            get { return colour; }
            set { colour = value; }
        }

        public float Depth
        {
            get { return depth; }
            set { depth = value; }
        }

        public int TimeLeft
        {
            get { return timeLeft; }
            set { timeLeft = value; }
        }

        public bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; }
        }

        public bool IsMirrored
        {
            get { return isMirrored; }
            set { isMirrored = value; }
        }
        
        public Sprite(Texture2D Texture, Vector2 Position)
        {
            // Builds an animation from the texture's full width and height.
            animation = new Animation(Texture, Vector2.Zero, Texture.Width, Texture.Height, Texture.Width, Texture.Height, 0, false);

            position = Position;
            velocity = Vector2.Zero;
            acceleration = Vector2.Zero;
            // Scale 1 on both axes draws at the animation's own size.
            scale = Vector2.One;

            isVisible = true;
        }

        /// <summary>
        /// Depth and isMirrored keep their defaults of 0 and false with this constructor.
        /// </summary>
        public Sprite(Animation Animation, Vector2 Position)
        {
            animation = Animation;

            position = Position;
            velocity = Vector2.Zero;
            acceleration = Vector2.Zero;
            scale = Vector2.One;

            isVisible = true;
        }

        /// <summary>
        /// Sets depth but leaves isMirrored false.
        /// </summary>
        public Sprite(Animation Animation, Vector2 Position, float Depth)
        {
            animation = Animation;

            position = Position;
            scale = Vector2.One;
            depth = Depth;

            velocity = Vector2.Zero;
            acceleration = Vector2.Zero;

            isVisible = true;
        }
        
        public Sprite(Animation Animation, Vector2 Position, float Depth, bool IsMirrored)
        {
            animation = Animation;

            position = Position;
            velocity = Vector2.Zero;
            acceleration = Vector2.Zero;
            scale = Vector2.One;
            depth = Depth;
            
            isMirrored = IsMirrored;

            isVisible = true;
        }

        public virtual void Update(Controller Control)
        {
            // Acceleration is added before moving, so it counts in the same frame. With
            // acceleration (0, 0.5) from rest, position moves 0.5 and then 1.0, for 1.5 after two
            // frames.
            velocity += acceleration;
            position += velocity;

            // Animation timing is driven through the Controller passed in.
            animation.Update(Control);
        }

        public virtual void Draw(SpriteBatch SpriteBatch)
        {
            // Rounding puts drawing on whole pixels, while the stored position keeps its fraction
            // for motion.
            Vector2 position = new Vector2((int)Math.Round(this.position.X), (int)Math.Round(this.position.Y));

            // An invisible sprite still moves and animates in Update; only drawing is skipped.
            if (isVisible)
            {
                animation.Draw(SpriteBatch, position, colour, 0, scale, depth, isMirrored);
            }
        }
    }
}
