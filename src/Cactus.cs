/*
 * A stationary enemy that shoots a projectile every 48 updates, aimed by its current idle
 * animation frame, and takes sword and friendly-projectile hits while dealing contact damage.
 * LoadContent must run before Update or Draw, because both index the animation list it builds.
 * Update runs in a fixed order: it fires, recentres the hit box, resolves damage both ways, picks
 * the animation from hurtTimer and then flags death.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;

namespace TTOG
{
    class Cactus : Enemy
    {
        protected Texture2D texture;
        protected List<Animation> animations;
        protected int animationIndex;
        /// <summary>
        /// Counts down by one per update while above zero. At zero or below, the cactus fires as
        /// soon as hurtTimer is zero, so a hurt cactus holds its shot rather than skipping it.
        /// </summary>
        protected int timer;
        protected int attack = 1;
        /// <summary>
        /// A hit sets this to 2, and the effects step lowers it in the same update. The hurt
        /// animation (index 1) therefore shows for two updates, and firing and sword hits are
        /// blocked until it is back to zero.
        /// </summary>
        protected int hurtTimer = 0;

        public Cactus(Vector2 Position)
        {
            position = Position;
            rectangle = new Rectangle(0, 0, 8, 8);
            health = 10;
            type = 9;
        }

        public void LoadContent(ContentManager Content)
        {
            texture = Content.Load<Texture2D>("Cactus");
            animations = new List<Animation>();
            animationIndex = 0;

            animations.Add(new Animation(texture, new Vector2(0, 0), new Vector2(5, 36), 10, 40, 80, 40, 15, true));
            animations.Add(new Animation(texture, new Vector2(80, 0), new Vector2(5, 36), 10, 40, 10, 40, 0, true));
        }

        public void Update(List<Node> Nodes, Guy Guy, List<Projectile> Projectiles, ContentManager Content, Controller Control)
        {
            animations[animationIndex].Update(Control);
            Node tempNode = Nodes[Controller.nodeIndex];

            //Attacks
            if (timer <= 0)
            {
                if(hurtTimer == 0)
                {
                    // The idle frame number times 45 degrees becomes the direction (-sin, cos) at
                    // speed 2. Frame 0 shoots along +Y as (0, 2), and frame 2 gives (-2, 0).
                    Projectile tempProjectile = new Projectile(position, new Vector2(-(float)Math.Sin(MathHelper.ToRadians(animations[0].ImageIndex * 45)), (float)Math.Cos(MathHelper.ToRadians(animations[0].ImageIndex * 45))) * 2, false, attack);
                    tempProjectile.LoadContent(Content);
                    tempNode.AddProjectile(tempProjectile);

                    timer = 48;
                    Controller.SoundDictionary["Fire"].Play(Controller.sfxVolume, 0, 0);
                }
            }
            else { timer--; }

            // The hit box is centred on position, and the width is halved in integer arithmetic.
            // With width 8 and position.X 10.6, the box X is round(6.6) = 7.
            rectangle.X = (int)Math.Round(position.X - rectangle.Width / 2);
            rectangle.Y = (int)Math.Round(position.Y - rectangle.Height / 2);

            //Attacking
            if (rectangle.Intersects(Guy.Rectangle)) { Guy.Damage(attack); }
            if (Vector2.Distance(position, Guy.Position) < Guy.AttackRadius && Guy.AttackTimer > 0 && Guy.HurtTimer == 0 && !Guy.HasAttacked && hurtTimer == 0)
            {
                // The sword hit lands only when the cactus lies on the side matching the player's
                // Direction (0 to 3), judged by comparing one coordinate of the two positions.
                if ((Guy.Direction == 0 && position.Y < Guy.Position.Y) || (Guy.Direction == 1 && position.X > Guy.Position.X) || (Guy.Direction == 2 && position.Y > Guy.Position.Y) || (Guy.Direction == 3 && position.X < Guy.Position.X))
                {
                    health -= Guy.Attack;
                    Guy.HasAttacked = true;
                    hurtTimer = 2;
                    Controller.SoundDictionary["Hurt3"].Play(Controller.sfxVolume, 0, 0);
                }
            }
            for (int i = 0; i < Projectiles.Count; i++)
            {
                // This test ignores hurtTimer, so several overlapping friendly projectiles in one
                // update each cost a point of health. Each one is deactivated so it cannot hit
                // again.
                if (rectangle.Intersects(Projectiles[i].Rectangle) && Projectiles[i].IsActive && Projectiles[i].IsFriendly)
                {
                    health -= 1;
                    Projectiles[i].IsActive = false;
                    Controller.enemiesHitWithWand += 1;
                    hurtTimer = 2;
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
