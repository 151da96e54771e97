/*
 * An enemy that cycles through four timed states: hidden while shadowing the player at an 80-unit
 * offset, blinking in, fully present for 60 updates, then blinking out. While present it fires one
 * bolt at the player and can deal and take damage. teleportState and teleportTimer drive every
 * step. closestIndex, kept from the last hidden update, fixes its spot, its animation frame and
 * the bolt's direction for the rest of the cycle.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;

namespace TTOG
{
    class Wizard : Enemy
    {
        protected Texture2D texture;
        protected List<Animation> animations;
        protected Vector2 velocity;
        protected int animationIndex;
        protected int teleportTimer;
        /// <summary>
        /// Holds 0 while hidden and following, 1 while appearing, 2 while present and 3 while
        /// vanishing. The transitions are at the end of Update.
        /// </summary>
        protected int teleportState;
        protected int attack = 4;
        protected int hurtTimer = 0;
        /// <summary>
        /// Index into the four offsets chosen while hidden. It persists across states, so later
        /// states reuse the offset picked last.
        /// </summary>
        private int closestIndex = 0;

        public Wizard(Vector2 Position)
        {
            position = Position;
            rectangle = new Rectangle(0, 0, 10, 8);
            health = 3; //base = 3
            type = 8;

            teleportState = 0;
            // Random.Next excludes its upper bound, so the first hidden phase lasts 15 to 59
            // updates.
            teleportTimer = Controller.random.Next(15, 60);
        }

        public void LoadContent(ContentManager Content)
        {
            texture = Content.Load<Texture2D>("Wizard");
            animations = new List<Animation>();
            animationIndex = 0;

            animations.Add(new Animation(texture, new Vector2(0, 0), new Vector2(16, 32), 26, 36, 104, 36, 0, true));
            animations.Add(new Animation(texture, new Vector2(0, 36), new Vector2(16, 32), 26, 36, 104, 36, 0, true));
        }

        public void Update(List<Node> Nodes, Guy Guy, List<Projectile> Projectiles, ContentManager Content, Controller Control)
        {
            animations[animationIndex].Update(Control);
            Node tempNode = Nodes[Controller.nodeIndex];

            //Teleport
            velocity = Vector2.Zero;
            Vector2[] spots = new Vector2[] { new Vector2(80, 0), new Vector2(0, 80), new Vector2(-80, 0), new Vector2(0, -80) };
            // Each hidden update re-picks the offset whose point lies nearest the centre of the
            // 200-unit cell containing the player. For a player at (230, 150), the centre is (300,
            // 100): candidate (310, 150) is about 51 away and beats (230, 70) at about 76. Index 0
            // wins. Ties keep the earlier offset because the comparison is strict.
            if(teleportState == 0)
            {
                closestIndex = 0;
                float closestDist = Single.MaxValue;
                for (int i = 0; i < spots.Length; i++)
                {
                    if (Vector2.Distance(Guy.Position + spots[i], new Vector2((int)Math.Floor(Guy.Position.X / 200) * 200, (int)Math.Floor(Guy.Position.Y / 200) * 200) + new Vector2(100)) < closestDist)
                    {
                        closestIndex = i;
                        closestDist = Vector2.Distance(Guy.Position + spots[i], new Vector2((int)Math.Floor(Guy.Position.X / 200) * 200, (int)Math.Floor(Guy.Position.Y / 200) * 200) + new Vector2(100));
                    }
                }
                position = Guy.Position + spots[closestIndex];
            }

            rectangle.X = (int)Math.Round(position.X - rectangle.Width / 2);
            rectangle.Y = (int)Math.Round(position.Y - rectangle.Height / 2);

            // Both animations are set to a frame derived from the offset: index 0 gives frame 2
            // and index 2 gives frame 0. This runs every update, so the frame never advances on
            // its own.
            for (int i = 0; i < animations.Count; i++)
            {
                animations[i].ImageIndex = (2 + closestIndex) % 4;
            }

            // Contact damage and incoming hits are handled only while fully present. Hidden and
            // blinking states neither hurt nor can be hurt.
            if (teleportState == 2)
            {
                if (rectangle.Intersects(Guy.Rectangle)) { Guy.Damage(attack); }
                if (Vector2.Distance(position, Guy.Position) < Guy.AttackRadius && Guy.AttackTimer > 0 && Guy.HurtTimer == 0 && !Guy.HasAttacked && hurtTimer == 0)
                {
                    if ((Guy.Direction == 0 && position.Y < Guy.Position.Y) || (Guy.Direction == 1 && position.X > Guy.Position.X) || (Guy.Direction == 2 && position.Y > Guy.Position.Y) || (Guy.Direction == 3 && position.X < Guy.Position.X))
                    {
                        health -= Guy.Attack;
                        Guy.HasAttacked = true;
                        hurtTimer = 8;
                        Controller.SoundDictionary["Hurt"].Play(Controller.sfxVolume, 0, 0);
                    }
                }
                for (int i = 0; i < Projectiles.Count; i++)
                {
                    // hurtTimer is part of this test, so at most one projectile lands per hurt
                    // window. A value of 8 blocks further hits for eight updates.
                    if (rectangle.Intersects(Projectiles[i].Rectangle) && hurtTimer == 0 && Projectiles[i].IsActive && Projectiles[i].IsFriendly)
                    {
                        health -= 1;
                        hurtTimer = 8;
                        Projectiles[i].IsActive = false;
                        Controller.enemiesHitWithWand += 1;
                    }
                }
            }

            if (hurtTimer > 0) { hurtTimer--; }
            else { hurtTimer = 0; }

            if (health <= 0)
            {
                isActive = false;
                Controller.SoundDictionary["Die0"].Play(Controller.sfxVolume, 0, 0);
            }

            // The timer drops once per update in every state, after combat has been resolved.
            teleportTimer--;
            if(teleportState == 2)
            {
                // The timer reaches 45 fifteen updates into the 60-update present state, so the
                // wizard fires one bolt per cycle. For offset (80, 0), the unit vector is (1, 0):
                // the bolt starts 4 units to the left of the wizard and moves at (-4, 0), back
                // toward the player 80 units to the left.
                if(teleportTimer == 45)
                {
                    animationIndex = 1;
                    Projectile tempProjectile = new Projectile(position + Vector2.Normalize(spots[closestIndex]) * -2 + new Vector2(-2,0), Vector2.Normalize(spots[closestIndex]) * -4, false, attack);
                    tempProjectile.LoadContent(Content);
                    tempNode.AddProjectile(tempProjectile);
                    Controller.SoundDictionary["Cast"].Play(Controller.sfxVolume, 0, 0);
                }
            }
            // The states last 30, 60 and 30 updates, followed by a hidden phase of 30 to 159
            // updates. Leaving state 2 also resets the cast animation.
            if(teleportTimer <= 0)
            {
                if (teleportState == 0) { teleportState = 1; teleportTimer = 30; }
                else if (teleportState == 1) { teleportState = 2; teleportTimer = 60; }
                else if (teleportState == 2) { teleportState = 3; teleportTimer = 30; animationIndex = 0; }
                else if (teleportState == 3) { teleportState = 0; teleportTimer = Controller.random.Next(30,160); }
            }
        }

        public override void Draw(SpriteBatch SpriteBatch, Controller Controller)
        {
            if (teleportState == 2)
            {
                Vector2 newPosition = new Vector2((float)Math.Round(position.X), (float)Math.Round(position.Y));
                animations[animationIndex].Draw(SpriteBatch, newPosition, Color.White, 0, 1, Controller.GetDepth(position.Y), false, Controller);
            }
            else
            {
                // The blink draws only when teleportTimer / 2 is even. Timers 29 and 28 both give
                // 14 and are drawn, while 27 and 26 give 13 and are hidden, so the wizard shows
                // for two updates and hides for two. State 0 is never drawn.
                if((teleportState == 1 || teleportState == 3) && (teleportTimer / 2) % 2 == 0)
                {
                    Vector2 newPosition = new Vector2((float)Math.Round(position.X), (float)Math.Round(position.Y));
                    animations[animationIndex].Draw(SpriteBatch, newPosition, Color.White, 0, 1, Controller.GetDepth(position.Y), false, Controller);
                }
            }
        }
    }
}
