/*
 * Runs an enemy that travels on a fixed diagonal at 1 unit per frame, bouncing off walls and off a
 * margin 24 units inside the current node's 200-unit square. Update sets the sprite frame from the
 * direction, reflects the velocity at walls and margins, moves, and then handles contact damage,
 * melee hits and friendly projectile hits. A hit sets hurtTimer to 30, which blocks further hits
 * and shows the hurt animation while the skull keeps moving. LoadContent must run before Update or
 * Draw, since both index the animations list.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TTOG
{
    class Skull : Enemy
    {
        protected Texture2D texture;
        protected List<Animation> animations;
        /// <summary>
        /// Each axis is only ever +1 or -1: the constructor picks the signs, and every later change
        /// just flips one.
        /// </summary>
        protected Vector2 velocity;
        protected int animationIndex;
        protected int attack = 2;
        /// <summary>
        /// Frames left in the hurt state; any hit sets it to 30.
        /// </summary>
        protected int hurtTimer = 0;

        public Skull(Vector2 Position)
        {
            position = Position;

            rectangle = new Rectangle(0, 0, 8, 8);

            health = 4;
            type = 4;

            velocity.X = -1;
            velocity.Y = -1;

            // Each axis gets + or - with even odds from Next(0, 2).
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
            texture = Content.Load<Texture2D>("Skull");

            animations = new List<Animation>();
            animationIndex = 0;
            animations.Add(new Animation(texture, new Vector2(0, 0), new Vector2(10, 29), 20, 34, 80, 34, 0, true));
            animations.Add(new Animation(texture, new Vector2(80, 0), new Vector2(10, 29), 20, 34, 80, 34, 1, true));
        }

        public override void Update(List<Node> Nodes, Guy Guy, List<Projectile> Projectiles, Controller Control)
        {
            animations[animationIndex].Update(Control);

            // The static Controller.nodeIndex selects the node that supplies the walls and anchors
            // the margin square.
            Node node = Nodes[Controller.nodeIndex];

            // The frame is chosen from the exact diagonal.
            if (velocity == new Vector2(1, 1))
            {
                // animations[0] is set even while the hurt animation shows, so the patrol frame is
                // already right when it returns.
                animations[0].ImageIndex = 3;
            }
            if (velocity == new Vector2(1, -1))
            {
                animations[0].ImageIndex = 0;
            }
            if (velocity == new Vector2(-1, 1))
            {
                animations[0].ImageIndex = 2;
            }
            if (velocity == new Vector2(-1, -1))
            {
                animations[0].ImageIndex = 1;
            }

            // Collision
            for (int i = 0; i < node.Rectangles.Count; i++)
            {
                // A blocked axis bounces back, as it does at the margins.
                if ((position.Y - rectangle.Height / 2 < node.Rectangles[i].Y + node.Rectangles[i].Height) && (position.Y + rectangle.Height / 2 > node.Rectangles[i].Y))
                {
                    // The snap places the hitbox edge flush with the wall, and the flipped
                    // velocity moves it away on this frame's step. With the wall at X 100 and the
                    // centre at 95.5 moving +1, the right edge would reach 100.5, so velocity.X
                    // becomes -1 and position.X becomes 96.
                    if (position.X - rectangle.Width / 2 < node.Rectangles[i].X)
                    {
                        if (position.X + rectangle.Width / 2 + velocity.X > node.Rectangles[i].X)
                        {
                            velocity.X = -velocity.X;
                            position.X = node.Rectangles[i].X - rectangle.Width / 2;
                        }
                    }
                    if (position.X + rectangle.Width / 2 > node.Rectangles[i].X + node.Rectangles[i].Width)
                    {
                        if (position.X - rectangle.Width / 2 + velocity.X < node.Rectangles[i].X + node.Rectangles[i].Width)
                        {
                            velocity.X = -velocity.X;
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
                            velocity.Y = -velocity.Y;
                            position.Y = node.Rectangles[i].Y - rectangle.Height / 2;
                        }
                    }
                    if (position.Y + rectangle.Height / 2 > node.Rectangles[i].Y + node.Rectangles[i].Height)
                    {
                        if (position.Y - rectangle.Height / 2 + velocity.Y < node.Rectangles[i].Y + node.Rectangles[i].Height)
                        {
                            velocity.Y = -velocity.Y;
                            position.Y = node.Rectangles[i].Y + node.Rectangles[i].Height + rectangle.Height / 2;
                        }
                    }
                }
            }

            // OTHER
            if (position.X <= node.Position.X + 24 || position.X >= node.Position.X + 200 - 24)
            {
                // The margin test flips the velocity but does not move the skull, so this frame's
                // step of 1 carries it back; with node.Position.X at 0 and position.X at 24,
                // velocity.X turns to +1 and the skull ends at 25, inside the margin.
                velocity.X = -velocity.X;
                Controller.SoundDictionary["Bump"].Play(Controller.sfxVolume, 0, 0);
            }
            if (position.Y >= node.Position.Y + 200 - 24 || 
                position.Y <= node.Position.Y + 24)
            {
                velocity.Y = -velocity.Y;
                // Each axis that flips plays its own bump, so a corner can play two in one frame.
                Controller.SoundDictionary["Bump"].Play(Controller.sfxVolume, 0, 0);
            }

            // Move enemy with velocity value
            position += velocity;

            // Update rectangle position
            rectangle.X = (int)Math.Round(position.X - rectangle.Width / 2);
            rectangle.Y = (int)Math.Round(position.Y - rectangle.Height / 2);

            // Checked after the move, so contact uses this frame's hitbox; the skull keeps dealing
            // contact damage while hurt.
            if (rectangle.Intersects(Guy.Rectangle))
            {
                Guy.Damage(attack);
            }

            if (Vector2.Distance(position, Guy.Position) < Guy.AttackRadius && Guy.AttackTimer > 0 && Guy.HurtTimer == 0 && !Guy.HasAttacked && hurtTimer == 0)
            {
                if (Guy.Direction == 0 && position.Y < Guy.Position.Y || Guy.Direction == 1 && position.X > Guy.Position.X || Guy.Direction == 2 && position.Y > Guy.Position.Y || Guy.Direction == 3 && position.X < Guy.Position.X)
                {
                    // Melee damage is Guy.Attack, so one swing can remove more than the single
                    // point a projectile does.
                    health -= Guy.Attack;
                    Guy.HasAttacked = true;
                    // The skull keeps its velocity through the 30 hurt frames.
                    hurtTimer = 30;
                    Controller.SoundDictionary["Hurt2"].Play(Controller.sfxVolume, 0, 0);
                }
            }

            // PROJECTILE CODE
            for (int i = 0; i < Projectiles.Count; i++)
            {
                // Only one friendly projectile can land per frame, because the first sets
                // hurtTimer to 30; any others overlapping stay active.
                if (rectangle.Intersects(Projectiles[i].Rectangle) && hurtTimer == 0 && Projectiles[i].IsActive)
                {
                    if (Projectiles[i].IsFriendly == true)
                    {
                        health--;
                        hurtTimer = 30;
                        Projectiles[i].IsActive = false;
                        Controller.enemiesHitWithWand += 1;
                    }
                }
            }

            // The timer is decremented in the same Update that sets it, so animation 1 shows on
            // the hitting frame and the next 29.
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

            // A melee hit can take health below zero, which this test also covers.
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
