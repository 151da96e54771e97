/*
 * Runs a slime enemy that idles and hops toward the player in timed bursts. It stops at the
 * current room's wall rectangles and trades damage with the player's melee swings and friendly
 * projectiles. LoadContent must run before Update or Draw, since it builds the animation list that
 * both index. Each Update steps the animation and the idle/jump cycle, clips a chase velocity
 * against walls and moves only while jumping. It then settles hits and death, and runs a short
 * hurt state that blocks further damage.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TTOG
{
    class BlackSlime : Enemy
    {
        protected Texture2D texture;
        protected List<Animation> animations;

        protected Vector2 velocity;

        /// <summary>
        /// Which animation Update plays and Draw shows: 0 idle, 1 jump, 2 hurt.
        /// </summary>
        protected int animationIndex;

        /// <summary>
        /// Counts idle frames only, so jump and hurt frames don't bring the next hop closer.
        /// </summary>
        protected int jumpTimer;
        protected int jumpTime = 60;

        protected int attack = 1;

        protected int hurtTimer = 0;

        public BlackSlime(Vector2 Position)
        {
            position = Position;
            rectangle = new Rectangle(0, 0, 8, 8);
            health = 2;

            type = 1;
        }

        public void LoadContent(ContentManager Content)
        {
            texture = Content.Load<Texture2D>("BlackSlime");

            animations = new List<Animation>();
            animationIndex = 0;

            animations.Add(new Animation(texture, new Vector2(0, 0), new Vector2(8, 29), 16, 34, 16, 34, 0, true));
            animations.Add(new Animation(texture, new Vector2(0, 0), new Vector2(8, 29), 16, 34, 224, 34, 2, true));
            animations.Add(new Animation(texture, new Vector2(224, 0), new Vector2(8, 29), 16, 34, 16, 34, 2, true));

            // Next excludes its upper bound, so this starts at -10 to -19. With jumpTime 30, the
            // first hop comes after 40 to 49 idle frames.
            jumpTimer = -Controller.random.Next(10, 20);
            // Replaces the field's 60, so later hops wait 30 idle frames after each jump ends.
            jumpTime = 30;
        }

        public override void Update(List<Node> Nodes, Guy Guy, List<Projectile> Projectiles, Controller Control)
        {
            animations[animationIndex].Update(Control);

            if (animationIndex == 0)
            {
                jumpTimer++;
            }

            if (jumpTimer >= jumpTime)
            {
                Controller.SoundDictionary["BlackSlimeJump"].Play(Controller.sfxVolume, 0, 0);

                animationIndex = 1;
                jumpTimer = 0;
            }

            // The jump ends when its animation reaches frame 13. Rewinding it to frame 0 makes the
            // next hop start from its first frame.
            if (animations[1].ImageIndex == 13)
            {
                animationIndex = 0;
                animations[1].ImageIndex = 0;
            }

            // Half a unit per frame toward the player: a player 3 right and 4 down gives (0.6,
            // 0.8) / 2 = (0.3, 0.4).
            velocity = position == Guy.Position ? Vector2.Zero : Vector2.Normalize(Guy.Position - position) / 2;

            Node Node = Nodes[Controller.nodeIndex];

            for (int i = 0; i < Node.Rectangles.Count; i++)
            {
                // Velocity is clipped before it is applied. A slime that overlaps a rectangle
                // vertically and would cross its near X edge is set flush against it. The Y pass
                // below does the same using horizontal overlap.
                if (position.Y - rectangle.Height / 2 < Node.Rectangles[i].Y + Node.Rectangles[i].Height && position.Y + rectangle.Height / 2 > Node.Rectangles[i].Y)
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
                            position.Y = Node.Rectangles[i].Y - rectangle.Height / 2;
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

            // Only the jump animation moves the slime; the wall snapping above still runs on idle
            // and hurt frames.
            if (animationIndex == 1)
            {
                position += velocity;
            }

            rectangle.X = (int)Math.Round(position.X - rectangle.Width / 2);
            rectangle.Y = (int)Math.Round(position.Y - rectangle.Height / 2);

            if (rectangle.Intersects(Guy.Rectangle))
            {
                Guy.Damage(attack);
            }

            if (Vector2.Distance(position, Guy.Position) < Guy.AttackRadius && Guy.AttackTimer > 0 && Guy.HurtTimer == 0 && !Guy.HasAttacked && hurtTimer == 0)
            {
                // Directions 0 to 3 need the slime at smaller Y, larger X, larger Y or smaller X
                // than Guy respectively.
                if (Guy.Direction == 0 && position.Y < Guy.Position.Y || Guy.Direction == 1 && position.X > Guy.Position.X || Guy.Direction == 2 && position.Y > Guy.Position.Y || Guy.Direction == 3 && position.X < Guy.Position.X)
                {
                    health -= Guy.Attack;
                    Guy.HasAttacked = true;

                    hurtTimer = 4;

                    Controller.SoundDictionary["Hurt"].Play(Controller.sfxVolume, 0, 0);
                }
            }

            for (int i = 0; i < Projectiles.Count; i++)
            {
                // Because a hit sets hurtTimer, at most one projectile lands per frame.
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
                Controller.SoundDictionary["SlimeDie"].Play(Controller.sfxVolume, 0, 0);
                isActive = false;
            }

            // A hit sets the timer to 4 and it drops to 3 that same frame. The hurt animation then
            // shows for three frames and idle returns on the fourth.
            if (hurtTimer > 0)
            {
                hurtTimer--;
                animationIndex = 2;

                if (hurtTimer == 0)
                {
                    animationIndex = 0;
                }
            }
        }

        public override void Draw(SpriteBatch SpriteBatch, Controller Controller)
        {
            // Draws at whole pixels, while depth uses the unrounded Y.
            Vector2 position = new Vector2((int)Math.Round(this.position.X), (int)Math.Round(this.position.Y));
            animations[animationIndex].Draw(SpriteBatch, position, Color.White, 0, 1, Controller.GetDepth(this.position.Y), false, Controller);
        }
    }
}
