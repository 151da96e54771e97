/*
 * Runs the one-health slime, which idles and hops toward the player every 60 idle frames. It stops
 * at the current room's wall rectangles and dies to melee or friendly projectiles. LoadContent
 * must run before Update or Draw to build the idle and jump animations they index. Unlike the
 * other slimes it keeps no hurt timer, so nothing holds off repeat hits between frames and no hurt
 * animation is shown.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TTOG
{
    class Slime : Enemy
    {
        protected Texture2D texture;
        protected List<Animation> animations;
        
        protected Vector2 velocity;

        /// <summary>
        /// 0 is idle and 1 is jump; this slime has no other animation.
        /// </summary>
        protected int animationIndex;
        
        protected int jumpTimer;
        protected int jumpTime = 60;

        protected int attack = 1;
        
        public Slime(Vector2 Position)
        {
            position = Position;
            // An 8 by 8 hitbox that Update recentres on position every frame.
            rectangle = new Rectangle(0, 0, 8, 8);
            health = 1;

            type = 0;
        }
        
        public void LoadContent(ContentManager Content)
        {
            texture = Content.Load<Texture2D>("Slime");

            animations = new List<Animation>();
            animationIndex = 0;

            animations.Add(new Animation(texture, new Vector2(0, 0), new Vector2(8, 29), 16, 34, 16, 34, 0, true));
            animations.Add(new Animation(texture, new Vector2(0, 0), new Vector2(8, 29), 16, 34, 224, 34, 4, true));

            // With jumpTime 60 the first hop needs 70 to 79 idle frames, since the start ranges
            // from -10 to -19.
            jumpTimer = -Controller.random.Next(10, 20);
            jumpTime = 60;
        }

        public override void Update(List<Node> Nodes, Guy Guy, List<Projectile> Projectiles, Controller Control)
        {
            animations[animationIndex].Update(Control);

            // Only idle frames count toward the next hop; during the jump the timer stays at 0.
            if (animationIndex == 0)
            {
                jumpTimer++;
            }

            if (jumpTimer >= jumpTime)
            {
                animationIndex = 1;
                jumpTimer = 0;

                Controller.SoundDictionary["SlimeJump"].Play(Controller.sfxVolume, 0, 0);
            }

            // Frame 13 of the jump animation ends the hop, and rewinding it makes each hop replay
            // from frame 0.
            if (animations[1].ImageIndex == 13)
            {
                animationIndex = 0;
                animations[1].ImageIndex = 0;
            }

            // Half a unit per frame toward the player. On the player's exact position it stays, as
            // Normalize of a zero vector gives NaN.
            velocity = position == Guy.Position ? Vector2.Zero : Vector2.Normalize(Guy.Position - position) / 2;
            
                // Walls are read from the node at Controller.nodeIndex.
                Node Node = Nodes[Controller.nodeIndex];

                for (int i = 0; i < Node.Rectangles.Count; i++)
                {
                    // Each rectangle is tested on X when the slime overlaps it vertically, then on
                    // Y when it overlaps horizontally. A crossing move is cut to 0 and the slime
                    // placed flush, so it can slide along one axis while stopped on the other.
                    if (position.Y - rectangle.Height / 2 < Node.Rectangles[i].Y + Node.Rectangles[i].Height&& position.Y + rectangle.Height / 2 > Node.Rectangles[i].Y)
                    {
                        if (position.X - rectangle.Width / 2 < Node.Rectangles[i].X)
                        {
                            if (position.X + rectangle.Width / 2 + velocity.X > Node.Rectangles[i].X)
                            {
                                velocity.X = 0;
                                position.X = Node.Rectangles[i].X - rectangle.Width / 2;
                            }
                        }

                        if (position.X + rectangle.Width / 2 > Node.Rectangles[i].X + Node.Rectangles[i].Width)
                        {
                            if (position.X - rectangle.Width / 2 + velocity.X < Node.Rectangles[i].X + Node.Rectangles[i].Width)
                            {
                                velocity.X = 0;
                                position.X = Node.Rectangles[i].X + Node.Rectangles[i].Width + rectangle.Width / 2;
                            }
                        }
                    }

                    if (position.X - rectangle.Width / 2 < Node.Rectangles[i].X + Node.Rectangles[i].Width && position.X + rectangle.Width / 2 > Node.Rectangles[i].X)
                    {
                        if (position.Y - rectangle.Height / 2 < Node.Rectangles[i].Y)
                        {
                            if (position.Y + rectangle.Height / 2 + velocity.Y > Node.Rectangles[i].Y)
                            {
                                velocity.Y = 0;
                                position.Y =Node.Rectangles[i].Y - rectangle.Height / 2;
                            }
                        }

                        if (position.Y + rectangle.Height / 2 > Node.Rectangles[i].Y + Node.Rectangles[i].Height)
                        {
                            if (position.Y - rectangle.Height / 2 + velocity.Y < Node.Rectangles[i].Y + Node.Rectangles[i].Height)
                            {
                                velocity.Y = 0;
                                position.Y = Node.Rectangles[i].Y + Node.Rectangles[i].Height + rectangle.Height / 2;
                            }
                        }
                    }
                }

                // The clipped velocity moves the slime only during the jump animation.
                if (animationIndex == 1)
                {
                    position += velocity;
                }
                
            rectangle.X = (int)Math.Round(position.X - rectangle.Width/2);
            rectangle.Y = (int)Math.Round(position.Y - rectangle.Height / 2);
            
            // Guy.Damage is called every frame the hitboxes overlap.
            if (rectangle.Intersects(Guy.Rectangle))
            {
                Guy.Damage(attack);
            }

            // With no hurtTimer here, a hit depends only on Guy's state; HasAttacked stops the
            // same swing from landing twice.
            if (Vector2.Distance(position, Guy.Position) < Guy.AttackRadius && Guy.AttackTimer > 0 && Guy.HurtTimer == 0 && !Guy.HasAttacked)
            {
                if (Guy.Direction == 0 && position.Y < Guy.Position.Y || Guy.Direction == 1 && position.X > Guy.Position.X || Guy.Direction == 2 && position.Y > Guy.Position.Y || Guy.Direction == 3 && position.X < Guy.Position.X)
                {
                    health -= Guy.Attack;
                    // One swing hits at most one enemy that checks this flag, until the flag is
                    // cleared.
                    Guy.HasAttacked = true;
                }
            }

            for (int i = 0; i < Projectiles.Count; i++)
            {
                // Every overlapping friendly projectile lands. Each takes 1 health, is deactivated
                // and adds to enemiesHitWithWand.
                if (rectangle.Intersects(Projectiles[i].Rectangle) && Projectiles[i].IsActive && Projectiles[i].IsFriendly)
                {
                    health -= 1;
                    Projectiles[i].IsActive = false;
                    Controller.enemiesHitWithWand++;
                }
            }

            // With 1 health, any projectile hit brings this to 0.
            if (health <= 0)
            {
                isActive = false;
                Controller.SoundDictionary["SlimeDie"].Play(Controller.sfxVolume, 0, 0);
            }
        }

        public override void Draw(SpriteBatch SpriteBatch, Controller Controller)
        {
            // Drawn at the rounded position, with depth from the unrounded Y.
            Vector2 position = new Vector2((int)Math.Round(this.position.X), (int)Math.Round(this.position.Y));
            animations[animationIndex].Draw(SpriteBatch, position, Color.White, 0, 1, Controller.GetDepth(this.position.Y), false, Controller);
        }
    }
}
