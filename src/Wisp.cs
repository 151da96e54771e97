/*
 * A slow floating enemy that drifts toward the player and is stopped by the current node's
 * rectangles. Its velocity is flipped near the edges of a 200-unit square starting at the node's
 * position. Update builds velocity, trims it against walls, flips it near edges, moves and
 * recentres the hit box. It then deals contact damage, takes hits with a knockback, sets the hurt
 * animation and checks death. Contact damage always applies, but the wisp can only be hurt while
 * item 14 is among Controller.collectedItems.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TTOG
{
    class Wisp : Enemy
    {
        protected Texture2D texture;
        protected List<Animation> animations;
        protected Vector2 velocity;
        protected int animationIndex;
        protected int attack = 4; //Base 4
        protected int hurtTimer = 0;
        protected int damagedTimer = 0;

        public Wisp(Vector2 Position)
        {
            position = Position;
            // A narrow 4 by 6 hit box. Integer division makes the half sizes used by collision 2
            // and 3.
            rectangle = new Rectangle(0, 0, 4, 6);
            health = 6;
            type = 10;
        }

        public void LoadContent(ContentManager Content)
        {
            texture = Content.Load<Texture2D>("Wisp");
            animations = new List<Animation>();
            animationIndex = 0;

            
            animations.Add(new Animation(texture, new Vector2(0, 0), new Vector2(12, 22), 24, 24, 336, 24, 5, true));
            animations.Add(new Animation(texture, new Vector2(336, 0), new Vector2(12, 22), 24, 24, 24, 24, 0, true));
        }

        public override void Update(List<Node> Nodes, Guy Guy, List<Projectile> Projectiles, Controller Control)
        {
            animations[animationIndex].Update(Control);
            //Movement
            Node tempNode = Nodes[Controller.nodeIndex];

            
            // Drift speed is a quarter unit per frame; on the player's exact position it stays, as
            // Normalize yields NaN there.
            velocity = position == Guy.Position ? Vector2.Zero : Vector2.Normalize(Guy.Position - position) / 4;
            // Each rectangle is handled one axis at a time. If the body overlaps the rectangle
            // along the other axis and this update's drift would cross the near edge, that
            // velocity component is zeroed and the body is snapped flush. With a half width of 2,
            // position.X 97.9 beside a rectangle at X 100 with velocity.X 0.25 would reach 100.15,
            // so position.X is set to 98.
            for (int i = 0; i < tempNode.Rectangles.Count; i++)
            {
                if (position.Y - rectangle.Height / 2 < tempNode.Rectangles[i].Y + tempNode.Rectangles[i].Height && position.Y + rectangle.Height / 2 > tempNode.Rectangles[i].Y)
                {
                    if (position.X - rectangle.Width / 2 < tempNode.Rectangles[i].X)
                    {
                        if (position.X + rectangle.Width / 2 + velocity.X > tempNode.Rectangles[i].X)
                        {
                            velocity.X = 0;
                            position.X = tempNode.Rectangles[i].X - rectangle.Width / 2;
                        }
                    }
                    if (position.X + rectangle.Width / 2 > tempNode.Rectangles[i].X + tempNode.Rectangles[i].Width)
                    {
                        if (position.X - rectangle.Width / 2 + velocity.X < tempNode.Rectangles[i].X + tempNode.Rectangles[i].Width)
                        {
                            velocity.X = 0;
                            position.X = tempNode.Rectangles[i].X + tempNode.Rectangles[i].Width + rectangle.Width / 2;
                        }
                    }
                }

                if (position.X - rectangle.Width / 2 < tempNode.Rectangles[i].X + tempNode.Rectangles[i].Width && position.X + rectangle.Width / 2 > tempNode.Rectangles[i].X)
                {
                    if (position.Y - rectangle.Height / 2 < tempNode.Rectangles[i].Y)
                    {
                        if (position.Y + rectangle.Height / 2 + velocity.Y > tempNode.Rectangles[i].Y)
                        {
                            velocity.Y = 0;
                            position.Y = tempNode.Rectangles[i].Y - rectangle.Height / 2;
                        }
                    }
                    if (position.Y + rectangle.Height / 2 > tempNode.Rectangles[i].Y + tempNode.Rectangles[i].Height)
                    {
                        if (position.Y - rectangle.Height / 2 + velocity.Y < tempNode.Rectangles[i].Y + tempNode.Rectangles[i].Height)
                        {
                            velocity.Y = 0;
                            position.Y = tempNode.Rectangles[i].Y + tempNode.Rectangles[i].Height + rectangle.Height / 2;
                        }
                    }
                }
            }

            // Within 8 units of either side of the square, the matching velocity component is
            // negated for this step. For node X 0, position.X 7.9 and velocity.X -0.25, the wisp
            // moves +0.25 instead. The flip lasts only one update, because velocity is rebuilt
            // toward the player each time.
            if (position.X <= tempNode.Position.X + 8 || position.X >= tempNode.Position.X + 200 - 8) { velocity.X = -velocity.X; }
            if (position.Y >= tempNode.Position.Y + 200 - 8 || position.Y <= tempNode.Position.Y + 8) { velocity.Y = -velocity.Y; }

            position += velocity;

            // The box is placed before any knockback below. The projectile checks later in this
            // update therefore still use the pre-knockback box.
            rectangle.X = (int)Math.Round(position.X - rectangle.Width / 2);
            rectangle.Y = (int)Math.Round(position.Y - rectangle.Height / 2);

            //Attacking
            if (rectangle.Intersects(Guy.Rectangle)) { Guy.Damage(attack); }

            // When the item is absent, both the sword and projectile checks are skipped, so the
            // wisp cannot lose health at all.
            if (Controller.collectedItems.Contains(14))
            {
                if (Vector2.Distance(position, Guy.Position) < Guy.AttackRadius && Guy.AttackTimer > 0 && Guy.HurtTimer == 0 && !Guy.HasAttacked && hurtTimer == 0)
                {
                    if ((Guy.Direction == 0 && position.Y < Guy.Position.Y) || (Guy.Direction == 1 && position.X > Guy.Position.X) || (Guy.Direction == 2 && position.Y > Guy.Position.Y) || (Guy.Direction == 3 && position.X < Guy.Position.X))
                    {
                        health -= Guy.Attack;
                        Guy.HasAttacked = true;
                        // A value of 8 is lowered once in the same update, so the hurt animation
                        // shows for eight updates. Further sword and projectile hits are refused
                        // until it reaches zero.
                        hurtTimer = 8;
                        // A sword hit pushes it 2 units away from the player at once, since velocity
                        // is rebuilt at the start of the next update.
                        velocity = Vector2.Normalize(Guy.Position - position) * -2;
                        position += velocity;
                        Controller.SoundDictionary["Hurt3"].Play(Controller.sfxVolume, 0, 0);
                    }
                }
                for (int i = 0; i < Projectiles.Count; i++)
                {
                    // Because hurtTimer is part of the test, only the first overlapping projectile
                    // in an update lands. The others stay active, since the first hit sets
                    // hurtTimer to 8.
                    if (rectangle.Intersects(Projectiles[i].Rectangle) && hurtTimer == 0 && Projectiles[i].IsActive && Projectiles[i].IsFriendly)
                    {
                        health -= 1;
                        hurtTimer = 8;
                        velocity = Vector2.Zero;
                        Projectiles[i].IsActive = false;
                        animationIndex = 1;
                        Controller.enemiesHitWithWand += 1;
                    }
                }
            }
            if (hurtTimer > 0) { hurtTimer--; animationIndex = 1; }
            else { hurtTimer = 0; animationIndex = 0; }

            // Death is checked outside the item test. With the item absent, health stays at its
            // starting 6 and this branch never runs.
            if (health <= 0)
            {
                isActive = false;
                Controller.SoundDictionary["Die0"].Play(Controller.sfxVolume, 0, 0);
            }
        }

        public override void Draw(SpriteBatch SpriteBatch, Controller Controller)
        {
            Vector2 newPosition = new Vector2((float)Math.Round(position.X), (float)Math.Round(position.Y));
            animations[animationIndex].Draw(SpriteBatch, newPosition, Color.White, 0, 1, Controller.GetDepth(position.Y), false, Controller);
        }
    }
}
