/*
 * Runs an armoured enemy that re-aims diagonally at the player every 15 frames at half speed,
 * bounces off an inner margin of the current node and loses health only to friendly projectiles.
 * Update advances the animation, chooses a direction and sprite frame, resolves walls and margins,
 * moves, and then handles contact damage, melee deflection and projectile hits. A melee hit from
 * Guy lowers no health: it spends the swing and knocks the helmet away for 60 frames. The
 * hurtTimer field gates aiming, halving and further hits, so a hit shapes the frames that follow.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TTOG
{
    class Helmet : Enemy
    {
        protected Texture2D texture;
        protected List<Animation> animations;
        protected Vector2 velocity;
        protected int animationIndex;
        protected int attack = 2;
        protected int hurtTimer = 0;
        protected int damagedTimer = 0;

        /// <summary>
        /// Counts down once per Update; because it starts at 0, the first Update already re-aims.
        /// </summary>
        private int changeTimer = 0;

        public Helmet(Vector2 Position)
        {
            position = Position;

            rectangle = new Rectangle(0, 0, 8, 8);

            health = 5;
            type = 5;

            // The starting direction is a random diagonal, each axis +1 or -1 with even odds from
            // Next(0, 2).
            velocity.X = -1;
            velocity.Y = -1;

            if (Controller.random.Next(0, 2) == 0)
            {
                velocity.X = 1;
            }
            if (Controller.random.Next(0, 2) == 0)
            {
                velocity.Y = 1;
            }
        }

        public void LoadContent(Microsoft.Xna.Framework.Content.ContentManager Content)
        {
            texture = Content.Load<Texture2D>("Helmet");

            animations = new List<Animation>();
            animationIndex = 0;
            animations.Add(new Animation(texture, new Vector2(0, 0), new Vector2(14, 35), 28, 39, 112, 39, 0, true));
            animations.Add(new Animation(texture, new Vector2(112, 0), new Vector2(14, 35), 28, 39, 112, 39, 4, true));
        }

        public override void Update(List<Node> Nodes, Guy Guy, List<Projectile> Projectiles, Controller Control)
        {
            animations[animationIndex].Update(Control);

            Node node = Nodes[Controller.nodeIndex];
            bool change = false;

            changeTimer--;
            if (changeTimer <= 0)
            {
                // After this reset the timer reaches 0 again on the fifteenth following Update, so
                // re-aiming happens every 15 frames.
                changeTimer = 15;
                change = true;
            }

            // While not hurt, ImageSpeed is set to 0 and the frame is chosen from velocity below.
            if (hurtTimer == 0)
            {
                animationIndex = 0;
                animations[0].ImageSpeed = 0;
                if (change)
                {
                    // Stays (1, 1) when the player shares either coordinate, since none of the
                    // four strict comparisons then holds; a player directly above at the same X
                    // gives (1, 1).
                    velocity = new Vector2(1, 1);
                    if (Guy.Position.X > position.X && Guy.Position.Y > position.Y)
                    {
                        velocity = new Vector2(1, 1);
                    }
                    if (Guy.Position.X < position.X && Guy.Position.Y > position.Y)
                    {
                        velocity = new Vector2(-1, 1);
                    }
                    if (Guy.Position.X > position.X && Guy.Position.Y < position.Y)
                    {
                        velocity = new Vector2(1, -1);
                    }
                    if (Guy.Position.X < position.X && Guy.Position.Y < position.Y)
                    {
                        velocity = new Vector2(-1, -1);
                    }
                }
                // Only exact ±1 diagonals match, which happens on a change frame before the
                // halving below; on other frames velocity is ±0.5, zero on a blocked axis, or
                // knockback, so the last chosen frame stays.
                if (velocity == new Vector2(1, 1))
                {
                    animations[0].ImageIndex = 1;
                }
                if (velocity == new Vector2(1, -1))
                {
                    animations[0].ImageIndex = 2;
                }
                if (velocity == new Vector2(-1, 1))
                {
                    animations[0].ImageIndex = 0;
                }
                if (velocity == new Vector2(-1, -1))
                {
                    animations[0].ImageIndex = 3;
                }
            }
            else
            {
                // While hurt, the frame plays at speed 8 instead of following velocity.
                animations[0].ImageSpeed = 8;
            }

            // Collision
            for (int i = 0; i < node.Rectangles.Count; i++)
            {
                // A step into a wall zeroes that axis and snaps the centre flush, with half-sizes
                // of 4 from integer division.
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

            // The margin lies 24 units inside the 200-unit node square. Crossing it flips that
            // axis and sets the centre 1 unit back inside: with node.Position.X at 400 and
            // position.X at 423, velocity.X flips and position.X becomes 425.
            if (position.X <= node.Position.X + 24)
            {
                velocity.X = -velocity.X;
                position.X = node.Position.X + 24 + 1;
            }
            if (position.X >= node.Position.X + 200 - 24)
            {
                velocity.X = -velocity.X;
                position.X = node.Position.X + 200 - 24 - 1;
            }
            if (position.Y >= node.Position.Y + 200 - 24)
            {
                velocity.Y = -velocity.Y;
                position.Y = node.Position.Y + 200 - 24 - 1;
            }
            if (position.Y <= node.Position.Y + 24)
            {
                velocity.Y = -velocity.Y;
                position.Y = node.Position.Y + 24 + 1;
            }

            // Velocity persists between frames and is reset to ±1 only on change frames, so
            // halving here keeps the cruising speed at 0.5. Knockback and the post-hit stop are
            // left alone, because hurtTimer is nonzero then.
            if (hurtTimer == 0 && change)
            {
                velocity *= 0.5f;
            }

            // Move enemy with velocity value
            position += velocity;

            // Update rectangle position
            rectangle.X = (int)Math.Round(position.X - rectangle.Width / 2);
            rectangle.Y = (int)Math.Round(position.Y - rectangle.Height / 2);

            // Contact damage still applies while the helmet is hurt or recoiling.
            if (rectangle.Intersects(Guy.Rectangle))
            {
                Guy.Damage(attack);
            }

            if (Vector2.Distance(position, Guy.Position) < Guy.AttackRadius && Guy.AttackTimer > 0 && Guy.HurtTimer == 0 && !Guy.HasAttacked && hurtTimer == 0)
            {
                if (Guy.Direction == 0 && position.Y < Guy.Position.Y || Guy.Direction == 1 && position.X > Guy.Position.X || Guy.Direction == 2 && position.Y > Guy.Position.Y || Guy.Direction == 3 && position.X < Guy.Position.X)
                {
                    // Health is not reduced: the swing is spent, and the helmet recoils instead.
                    Guy.HasAttacked = true;
                    hurtTimer = 60;
                    // The velocity points from the player to the helmet with length 2; a player at
                    // (0, 0) and a helmet at (3, 4) give (1.2, 1.6). No re-aim or halving happens
                    // for the next 60 frames, so this speed holds apart from margin flips and wall
                    // stops.
                    velocity = Vector2.Normalize(Guy.Position - position) * -2;
                    Controller.SoundDictionary["Deflect"].Play(Controller.sfxVolume, 0, 0);
                }
            }

            // PROJECTILE CODE
            for (int i = 0; i < Projectiles.Count; i++)
            {
                // Once the first friendly projectile sets hurtTimer to 60, no other can land this
                // frame; five such hits take health from 5 to 0.
                if (rectangle.Intersects(Projectiles[i].Rectangle) && hurtTimer == 0 && Projectiles[i].IsActive)
                {
                    if (Projectiles[i].IsFriendly == true)
                    {
                        health--;
                        hurtTimer = 60;
                        // Zero velocity holds the helmet still for the 60 hurt frames, since
                        // nothing re-aims while hurtTimer is above zero and margin flips of zero
                        // stay zero.
                        velocity = Vector2.Zero;
                        Projectiles[i].IsActive = false;
                        // Animation 1 stays until hurtTimer is back at 0, when the aiming branch
                        // restores index 0 on the next Update.
                        animationIndex = 1;
                        Controller.enemiesHitWithWand += 1;
                    }
                }
            }

            // Unlike the other enemies, this step leaves animationIndex alone; it is changed only
            // at a projectile hit and in the aiming branch.
            if (hurtTimer > 0)
            {
                hurtTimer--;
            }
            else
            {
                hurtTimer = 0;
            }

            if (health <= 0)
            {
                isActive = false;
                Controller.SoundDictionary["Die0"].Play(Controller.sfxVolume, 0, 0);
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
