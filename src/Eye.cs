/*
 * Runs an enemy that patrols in the direction given by its current animation frame and stops when
 * the player enters a 200-unit sight strip that way. Each Update advances the animation, picks a
 * velocity from the frame, stops it against the current node's rectangles, pushes it back inside
 * the node's 200-by-200 area, moves it, and then settles contact damage, melee hits from Guy and
 * friendly projectile hits. The hurtTimer field both blocks further hits and switches the drawn
 * animation. LoadContent must run before Update or Draw, because both index the animations list.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TTOG
{
    class Eye : Enemy
    {
        protected Texture2D texture;
        /// <summary>
        /// Index 0 is the patrol animation whose frame sets the direction; index 1 is shown while
        /// hurtTimer is above zero.
        /// </summary>
        protected List<Animation> animations;
        /// <summary>
        /// Reset to zero at the start of each Update, so no speed carries over from the previous
        /// frame.
        /// </summary>
        protected Vector2 velocity;
        protected int animationIndex;
        /// <summary>
        /// Passed to Guy.Damage on every frame the two rectangles overlap.
        /// </summary>
        protected int attack = 2;
        /// <summary>
        /// Frames left in the hurt state; while it is above zero no melee or projectile hit can
        /// land.
        /// </summary>
        protected int hurtTimer = 0;

        public Eye(Vector2 Position)
        {
            position = Position;

            // Only the 8-by-8 size matters here; X and Y are recomputed at the end of Update from
            // position, which is the centre.
            rectangle = new Rectangle(0, 0, 8, 8);

            health = 2;
            type = 3;
        }

        public void LoadContent(Microsoft.Xna.Framework.Content.ContentManager Content)
        {
            texture = Content.Load<Texture2D>("Eye");

            animations = new List<Animation>();
            animationIndex = 0;
            animations.Add(new Animation(texture, new Vector2(0, 0), new Vector2(10, 23), 19, 28, 76, 28, 0, true));
            animations.Add(new Animation(texture, new Vector2(76, 0), new Vector2(10, 23), 19, 28, 38, 28, 1, true));
        }

        public override void Update(List<Node> Nodes, Guy Guy, List<Projectile> Projectiles, Controller Control)
        {
            animations[animationIndex].Update(Control);

            // The static Controller.nodeIndex selects the node whose rectangles act as walls and
            // whose Position anchors the 200-unit area.
            Node node = Nodes[Controller.nodeIndex];

            velocity = Vector2.Zero;

            bool blocked = false;
            // Rectangle is a struct, so sight starts as a copy of the hitbox and can be stretched
            // without moving the enemy; while animation 1 shows, it stays the 8-by-8 hitbox.
            Rectangle sight = rectangle;

            // Frames 0 to 3 mean down, right, up and left; each sets a half-unit step and a
            // 200-unit strip from the hitbox that way. For frame 2 with rectangle.Y at 100, the
            // strip spans Y -100 to 100 and ends at the hitbox top. While hurt, none apply and
            // velocity stays zero.
            if (animationIndex == 0)
            {
                if (animations[animationIndex].ImageIndex == 0)
                {
                    velocity.Y = 0.5f;
                    sight.Height = 200;
                }
                if (animations[animationIndex].ImageIndex == 1)
                {
                    velocity.X = 0.5f;
                    sight.Width = 200;
                }
                if (animations[animationIndex].ImageIndex == 2)
                {
                    velocity.Y = -0.5f;
                    sight.Y -= 200;
                    sight.Height = 200;
                }
                if (animations[animationIndex].ImageIndex == 3)
                {
                    velocity.X = -0.5f;
                    sight.X -= 200;
                    sight.Width = 200;
                }
            }

            if (sight.Intersects(Guy.Rectangle))
            {
                blocked = true;
            }

            // If blocked, won't move or animate
            if (blocked)
            {
                velocity = Vector2.Zero;
                animations[animationIndex].ImageSpeed = 0;
            }
            else
            {
                animations[animationIndex].ImageSpeed = 120;
            }

            // Collision
            for (int i = 0; i < node.Rectangles.Count; i++)
            {
                // For a wall that overlaps vertically, a step that would carry an edge across the
                // wall's near side is cancelled and the centre is snapped flush. With the wall at
                // X 100 and the centre at 95.8 moving +0.5, the right edge would reach 100.3, so
                // velocity.X becomes 0 and position.X becomes 96. Width / 2 is integer division,
                // giving 4.
                if ((position.Y - rectangle.Height / 2 < node.Rectangles[i].Y + node.Rectangles[i].Height) && (position.Y + rectangle.Height / 2 > node.Rectangles[i].Y))
                {
                    if (position.X - rectangle.Width / 2 < node.Rectangles[i].X)
                    {
                        if (position.X + rectangle.Width / 2 + velocity.X > node.Rectangles[i].X)
                        {
                            velocity.X = 0;
                            position.X = node.Rectangles[i].X - rectangle.Width / 2;
                        }
                    }
                    if (position.X + rectangle.Width / 2 > node.Rectangles[i].X + node.Rectangles[i].Width)
                    {
                        if (position.X - rectangle.Width / 2 + velocity.X < node.Rectangles[i].X + node.Rectangles[i].Width)
                        {
                            velocity.X = 0;
                            position.X = node.Rectangles[i].X + node.Rectangles[i].Width + rectangle.Width / 2;
                        }
                    }
                }

                // The same test on the Y axis for walls that overlap horizontally, using the X
                // position already snapped above.
                if ((position.X - rectangle.Width / 2 < node.Rectangles[i].X + node.Rectangles[i].Width) && (position.X + rectangle.Width / 2 > node.Rectangles[i].X))
                {
                    if (position.Y - rectangle.Height / 2 < node.Rectangles[i].Y)
                    {
                        if (position.Y + rectangle.Height / 2 + velocity.Y > node.Rectangles[i].Y)
                        {
                            velocity.Y = 0;
                            position.Y = node.Rectangles[i].Y - rectangle.Height / 2;
                        }
                    }
                    if (position.Y + rectangle.Height / 2 > node.Rectangles[i].Y + node.Rectangles[i].Height)
                    {
                        if (position.Y - rectangle.Height / 2 + velocity.Y < node.Rectangles[i].Y + node.Rectangles[i].Height)
                        {
                            velocity.Y = 0;
                            position.Y = node.Rectangles[i].Y + node.Rectangles[i].Height + rectangle.Height / 2;
                        }
                    }
                }
            }

            // OTHER
            if (position.X <= node.Position.X)
            {
                velocity.X = 1;
            }
            if (position.Y >= node.Position.Y + 200)
            {
                velocity.Y = -1;
            }
            if (position.X >= node.Position.X + 200)
            {
                velocity.X = -1;
            }
            if (position.Y <= node.Position.Y)
            {
                velocity.Y = 1;
            }

            // Move enemy with velocity value
            position += velocity;

            // Update rectangle position
            rectangle.X = (int)Math.Round(position.X - rectangle.Width / 2);
            rectangle.Y = (int)Math.Round(position.Y - rectangle.Height / 2);

            // Checked after the move, so contact uses this frame's new hitbox.
            if (rectangle.Intersects(Guy.Rectangle))
            {
                Guy.Damage(attack);
            }

            // All five must hold: within reach, Guy mid-swing, Guy not hurt, this swing not yet
            // spent, and the eye not already hurt.
            if (Vector2.Distance(position, Guy.Position) < Guy.AttackRadius && Guy.AttackTimer > 0 && Guy.HurtTimer == 0 && !Guy.HasAttacked && hurtTimer == 0)
            {
                // Directions 0 to 3 are up, right, down and left as tested here. The hit lands
                // only when the enemy lies on the side given by that direction.
                if (Guy.Direction == 0 && position.Y < Guy.Position.Y || Guy.Direction == 1 && position.X > Guy.Position.X || Guy.Direction == 2 && position.Y > Guy.Position.Y || Guy.Direction == 3 && position.X < Guy.Position.X)
                {
                    health -= Guy.Attack;
                    // Marking the swing as spent stops it from also hitting any enemy that runs
                    // this check later in the same swing.
                    Guy.HasAttacked = true;
                    // It is decremented at the end of this same Update, so animation 1 shows on
                    // this frame and the next seven.
                    hurtTimer = 8;
                    Controller.SoundDictionary["Hurt1"].Play(Controller.sfxVolume, 0, 0);
                }
            }

            // PROJECTILE CODE
            for (int i = 0; i < Projectiles.Count; i++)
            {
                // After one projectile lands, hurtTimer is 8, so any others overlapping this frame
                // stay active; hostile projectiles are never touched here.
                if (rectangle.Intersects(Projectiles[i].Rectangle) && hurtTimer == 0 && Projectiles[i].IsActive)
                {
                    if (Projectiles[i].IsFriendly == true)
                    {
                        health--;
                        hurtTimer = 8;
                        Projectiles[i].IsActive = false;
                        Controller.enemiesHitWithWand += 1;
                    }
                }
            }

            if (hurtTimer > 0)
            {
                hurtTimer--;
                animationIndex = 1;
            }
            else
            {
                hurtTimer = 0;
                animationIndex = 0;
            }

            // A melee hit can drop health below zero, which this test also covers.
            if (health <= 0)
            {
                isActive = false;
                Controller.SoundDictionary["SlimeDie"].Play(Controller.sfxVolume, 0, 0);
            }
        }

        public override void Draw(SpriteBatch SpriteBatch, Controller Controller)
        {
            // The sprite is drawn at a rounded centre, while depth comes from the unrounded Y
            // through Controller.GetDepth.
            Vector2 pos = new Vector2((int)Math.Round(position.X), (int)Math.Round(position.Y));
            animations[animationIndex].Draw(SpriteBatch, pos, Color.White, 0, 1, Controller.GetDepth(position.Y), false, Controller);
        }
    }
}
