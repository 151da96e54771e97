/*
 * Runs a four-health slime that hops toward the player and stops at the current room's wall
 * rectangles. It takes hits from melee swings and friendly projectiles, like the other slimes, but
 * with its own sounds and jump delay range. Its Draw shows the real animation state only when item
 * 18 is among the collected items. Otherwise it draws one fixed animation, whatever the slime is
 * doing. LoadContent must run before Update or Draw, since it fills the animation list both use.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TTOG
{
    class InvisibleSlime : Enemy
    {
        protected Texture2D texture;
        protected List<Animation> animations;
        
        protected Vector2 velocity;

        /// <summary>
        /// Selects the animation: 0 idle, 1 jump, 2 hurt. Index 3 is only drawn by Draw's fallback
        /// branch.
        /// </summary>
        protected int animationIndex;
        
        protected int jumpTimer;
        protected int jumpTime = 60;

        protected int attack = 1;
        
        /// <summary>
        /// Frames left in the hurt state; while it is above zero, no melee or projectile damage is
        /// taken.
        /// </summary>
        protected int hurtTimer = 0;

        public InvisibleSlime(Vector2 Position)
        {
            position = Position;
            rectangle = new Rectangle(0, 0, 8, 8);
            health = 4;

            type = 6;
        }
        
        public void LoadContent(ContentManager Content)
        {
            texture = Content.Load<Texture2D>("InvisibleSlime");

            animations = new List<Animation>();
            animationIndex = 0;

            animations.Add(new Animation(texture, new Vector2(0, 0), new Vector2(8, 29), 16, 34, 16, 34, 0, true));
            animations.Add(new Animation(texture, new Vector2(0, 0), new Vector2(8, 29), 16, 34, 224, 34, 2, true));
            animations.Add(new Animation(texture, new Vector2(224, 0), new Vector2(8, 29), 16, 34, 16, 34, 2, true));
            // Taken from a different region of the same texture; Draw uses it when the slime is
            // not shown in full.
            animations.Add(new Animation(texture, new Vector2(51, 27), new Vector2(5, 3), 10, 5, 10, 5, 2, true));


            // Starts at -10 to -29, so with jumpTime 30 the first hop comes after 40 to 59 idle
            // frames.
            jumpTimer = -Controller.random.Next(10, 30);
            jumpTime = 30;
        }

        public override void Update(List<Node> Nodes, Guy Guy, List<Projectile> Projectiles, Controller Control)
        {
            animations[animationIndex].Update(Control);

            if (animationIndex == 0)
            {
                // The timer advances only on idle frames, so hurt and jump frames pause the
                // countdown.
                jumpTimer++;
            }

            if (jumpTimer >= jumpTime)
            {
                animationIndex = 1;
                jumpTimer = 0;

                Controller.SoundDictionary["SlimeJump"].Play(Controller.sfxVolume, 0, 0);
            }

            if (animations[1].ImageIndex == 13)
            {
                animationIndex = 0;
                animations[1].ImageIndex = 0;
            }

            velocity = position == Guy.Position ? Vector2.Zero : Vector2.Normalize(Guy.Position - position) / 2;
            
                // Only the rectangles of the node at Controller.nodeIndex block the slime.
                Node Node = Nodes[Controller.nodeIndex];

                for (int i = 0; i < Node.Rectangles.Count; i++)
                {
                    // Example of the X pass: rectangle X 100 and position X 95.8 give a right edge
                    // of 99.8. Adding 0.5 gives 100.3, past the edge, so velocity.X becomes 0 and
                    // X is set to 100 - 4 = 96.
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

                    // The Y pass uses the same test with horizontal overlap, clipping velocity.Y
                    // at a rectangle's top or bottom edge.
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

                // Movement is applied only in the jump animation, after the wall tests have
                // clipped it.
                if (animationIndex == 1)
                {
                    position += velocity;
                }
                
            rectangle.X = (int)Math.Round(position.X - rectangle.Width/2);
            rectangle.Y = (int)Math.Round(position.Y - rectangle.Height / 2);
            
            // Attacks guy if it hits him
            if (rectangle.Intersects(Guy.Rectangle))
            {
                Guy.Damage(attack);
            }

            // If the guy has hit the enemy
            if (Vector2.Distance(position, Guy.Position) < Guy.AttackRadius && Guy.AttackTimer > 0 && Guy.HurtTimer == 0 && !Guy.HasAttacked && hurtTimer == 0)
            {
                // Directions 0 to 3 count a hit only when the slime has smaller Y, larger X,
                // larger Y or smaller X than Guy respectively, so swings facing away miss.
                if (Guy.Direction == 0 && position.Y < Guy.Position.Y || Guy.Direction == 1 && position.X > Guy.Position.X || Guy.Direction == 2 && position.Y > Guy.Position.Y || Guy.Direction == 3 && position.X < Guy.Position.X)
                {
                    health -= Guy.Attack;
                    // Marks the swing as spent; any enemy checking this flag skips it until it is
                    // cleared.
                    Guy.HasAttacked = true;

                    // Cancels the player being able to hit multiple times
                    hurtTimer = 4;

                    Controller.SoundDictionary["Hurt3"].Play(Controller.sfxVolume, 0, 0);
                }
            }

            for (int i = 0; i < Projectiles.Count; i++)
            {
                // A projectile hit sets hurtTimer, so at most one lands per frame, and none in a
                // frame that already had a melee hit.
                if (rectangle.Intersects(Projectiles[i].Rectangle) && hurtTimer == 0 && Projectiles[i].IsActive && Projectiles[i].IsFriendly)
                {
                    health -= 1;
                    hurtTimer = 4;
                    Projectiles[i].IsActive = false;
                    Controller.enemiesHitWithWand++;

                }
            }

            if (health <= 0)
            {
                isActive = false;
                Controller.SoundDictionary["SlimeDie"].Play(Controller.sfxVolume, 0, 0);
            }

            if (hurtTimer > 0)
            {
                hurtTimer--;
                // A hit replaces jump or idle with the hurt animation, which also halts movement
                // and the jump timer. The slime drops back to idle when the timer reaches 0.
                animationIndex = 2;
                
                if (hurtTimer == 0)
                {
                    animationIndex = 0;
                }
            }
        }

        public override void Draw(SpriteBatch SpriteBatch, Controller Controller)
        {
            
            // Both branches round to whole pixels and take depth from the unrounded Y.
            if (Controller.collectedItems.Contains(18))
            {
                Vector2 position = new Vector2((int)Math.Round(this.position.X), (int)Math.Round(this.position.Y));
                animations[animationIndex].Draw(SpriteBatch, position, Color.White, 0, 1, Controller.GetDepth(this.position.Y), false, Controller);
            }
            else
            {
                Vector2 position = new Vector2((int)Math.Round(this.position.X), (int)Math.Round(this.position.Y));
                animations[3].Draw(SpriteBatch, position, Color.White, 0, 1, Controller.GetDepth(this.position.Y), false, Controller);

            }
        }
    }
}
