/*
 * An enemy that walks straight at the player until within 3 units, then stands still and plays a
 * strike animation, dealing and taking damage only during part of that swing.
 * animations[0].ImageIndex acts as its state: frame 0 means chasing and any higher frame means
 * striking. Update sets velocity from that frame, trims the velocity against the current node's
 * rectangles, moves and recentres the hit box. It then handles damage both ways, the hurt display
 * and death, in that order.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;

namespace TTOG
{
    class Damocles : Enemy
    {
        protected Texture2D texture;
        protected List<Animation> animations;
        /// <summary>
        /// Rebuilt every update, either zero while striking or 1.3 units toward the player while
        /// chasing. The collision loop may then zero one or both components before the move.
        /// </summary>
        protected Vector2 velocity;
        protected int animationIndex;
        /// <summary>
        /// Contact damage, rewritten every update: 5 while the strike frame is 7 to 12 and 2
        /// otherwise. The starting 5 is replaced on the first update, because the body begins on
        /// frame 0.
        /// </summary>
        protected int attack = 5;
        protected int hurtTimer = 0;

        public Damocles(Vector2 Position)
        {
            position = Position;
            rectangle = new Rectangle(0, 0, 8, 8);
            health = 20;
            type = 7;
        }

        public void LoadContent(ContentManager Content)
        {
            texture = Content.Load<Texture2D>("Damocles");
            animations = new List<Animation>();
            animationIndex = 0;

            animations.Add(new Animation(texture, new Vector2(0, 0), new Vector2(9, 80), 18, 84, 432, 84, 2, true));
            animations.Add(new Animation(texture, new Vector2(432, 0), new Vector2(9, 80), 18, 84, 18, 84, 2, true));
        }

        public override void Update(List<Node> Nodes, Guy Guy, List<Projectile> Projectiles, Controller Control)
        {
            animations[animationIndex].Update(Control);
            //Moving & Collision
            if (animations[0].ImageIndex > 0)
            {
                velocity = Vector2.Zero;
                animations[0].ImageSpeed = 4;
            }
            else
            {
                animations[0].ImageSpeed = 0;
                velocity = Vector2.Normalize(Guy.Position - position) * 1.3f;
                if(Vector2.Distance(position, Guy.Position) <= 3) { animations[0].ImageIndex = 1; }
            }

            if(animations[0].ImageIndex >=7 && animations[0].ImageIndex <= 12)
            {
                // The sound plays once per strike, on the update where attack switches from 2 to 5
                // as frame 7 is reached.
                if (attack == 2) { Controller.SoundDictionary["Claymore"].Play(Controller.sfxVolume, 0, 0); }
                attack = 5;
            }
            else { attack = 2; }

            Node tempNode = Nodes[Controller.nodeIndex];
            // Each rectangle is handled one axis at a time. If the body overlaps the rectangle
            // along the other axis, lies wholly on one side of it, and this update's velocity
            // would cross that edge, the velocity component is zeroed and the body is snapped
            // flush. Example: the half width is 4, so position.X 95 beside a rectangle at X 100
            // with velocity.X 1.3 would reach 100.3; position.X is set to 96 instead.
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
            // The move is applied only after every rectangle has trimmed velocity, so a component
            // zeroed by any wall stays zero for this step.
            position += velocity;

            rectangle.X = (int)Math.Round(position.X - rectangle.Width / 2);
            rectangle.Y = (int)Math.Round(position.Y - rectangle.Height / 2);

            //Attacking
            if(animations[0].ImageIndex >= 8 && animations[0].ImageIndex <= 22) { 
                if (rectangle.Intersects(Guy.Rectangle)) { Guy.Damage(attack); }


                if (Vector2.Distance(position, Guy.Position) < Guy.AttackRadius && Guy.AttackTimer > 0 && Guy.HurtTimer == 0 && !Guy.HasAttacked && hurtTimer == 0)
                {
                    // The same side test as the other enemies, comparing one coordinate of each
                    // position with the player's Direction. A landed sword hit plays no sound
                    // here, unlike a projectile hit.
                    if ((Guy.Direction == 0 && position.Y < Guy.Position.Y) || (Guy.Direction == 1 && position.X > Guy.Position.X) || (Guy.Direction == 2 && position.Y > Guy.Position.Y) || (Guy.Direction == 3 && position.X < Guy.Position.X))
                    {
                        health -= Guy.Attack;
                        Guy.HasAttacked = true;
                        hurtTimer = 2;
                    }
                }
                for (int i = 0; i < Projectiles.Count; i++)
                {
                    // This test does not check hurtTimer, so every overlapping friendly projectile
                    // in this update costs a point of health and is deactivated.
                    if (rectangle.Intersects(Projectiles[i].Rectangle) && Projectiles[i].IsActive && Projectiles[i].IsFriendly)
                    {
                        health -= 1;
                        Projectiles[i].IsActive = false;
                        Controller.enemiesHitWithWand += 1;
                        hurtTimer = 2;
                        Controller.SoundDictionary["Hurt2"].Play(Controller.sfxVolume, 0, 0);
                    }
                }
            }

            //Effects
            if (hurtTimer > 0) { hurtTimer--; animationIndex = 1; }
            else { hurtTimer = 0; animationIndex = 0; }

            //Death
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
