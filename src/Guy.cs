/*
 * Runs the player: keyboard movement, collision against the current Node's rectangles, sword
 * swings, wand shots, damage and a one-time revive. Each Update first rebuilds attack, defense and
 * reach from Controller.collectedItems. Input then sets velocity or starts a swing, the collision
 * pass trims velocity against each obstacle, and position, hitbox, facing and animation follow.
 * Projectile reads AttackTimer, HurtTimer, Direction, AttackRadius and HasAttacked to resolve
 * deflections. LoadContent must run before Update or Draw, because both index the animation list
 * it builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

namespace TTOG
{
    public class Guy
    {
        Texture2D texture;
        List<Animation> animations;
        Rectangle rectangle;
        Vector2 position;
        Vector2 velocity;
        /// <summary>
        /// Keyboard state from this and the previous Update, compared to find the call on which a
        /// key went down.
        /// </summary>
        KeyboardState keys;
        KeyboardState oldKeys;

        int health = 6;
        /// <summary>
        /// Calls left in the current swing: 4 when it starts, counted down in Input.
        /// </summary>
        int attackTimer = 0;
        /// <summary>
        /// Calls of invulnerability after a hit; Damage sets it to 60.
        /// </summary>
        int hurtTimer = 0;
        int attack = 1;
        int defense = 1;
        int animationIndex;
        /// <summary>
        /// Facing: 0 up, 1 right, 2 down, 3 left, matching walking animations 0-3 and swing poses
        /// 4-7.
        /// </summary>
        int direction;
        float attackRadius;
        /// <summary>
        /// Calls until a wand may fire again; set to 60 after each shot.
        /// </summary>
        int elysiumReload = 0;
        bool isActive = true;
        /// <summary>
        /// Set by a Projectile deflected during the current swing and cleared when the swing ends,
        /// so one swing deflects at most one shot.
        /// </summary>
        bool hasAttacked;
        bool oroUsed;

        public bool HasAttacked
        {
            get { return hasAttacked; }
            set { hasAttacked = value; }
        }

        public Vector2 Position
        {
            get { return position; }
        }

        public Rectangle Rectangle
        {
            get { return rectangle; }
        }

        public int Health
        {
            get { return health; }
            set { health = value; }
        }

        public int Attack
        {
            get { return attack; }
        }

        public int AttackTimer
        {
            get { return attackTimer; }
        }

        public int HurtTimer
        {
            get { return hurtTimer; }
        }

        public int Direction
        {
            get { return direction; }
        }

        public float AttackRadius
        {
            get { return attackRadius; }
        }

        public int Defense
        {
            get { return defense; }
        }

        public bool IsActive
        {
            get { return isActive; }
        }

        /// <summary>
        /// Unit vector of the facing, used to aim wand shots. It is recomputed after Input, so
        /// Input sees the value from the previous call.
        /// </summary>
        Vector2 direct = Vector2.Zero;

        public Guy()
        {
            direction = 2;
            position = new Vector2(100f, 100f);
            // The 12 by 7 hitbox stays centred on position, which is a centre point throughout.
            rectangle = new Rectangle(100, 100, 12, 7);
            attackRadius = 24f;
            hasAttacked = false;
            oroUsed = false;
        }

        public void LoadContent(ContentManager Content)
        {
            texture = Content.Load<Texture2D>("Player");
            animations = new List<Animation>();
            animationIndex = 2;

            // All strips come from one sheet, picked out by tilePosition. Their order matters: 0-3
            // walking (up, right, down, left), 4-7 single-frame swing poses in the same order, 8
            // the hurt strip, and 9 the frame shown once inactive.
            animations.Add(new Animation(texture, new Vector2(0f, 0f), new Vector2(8f, 21f), 17, 26, 34, 26, 15, true));
            animations.Add(new Animation(texture, new Vector2(0f, 26f), new Vector2(9f, 22f), 21, 26, 42, 26, 15, true));
            animations.Add(new Animation(texture, new Vector2(0f, 54f), new Vector2(8f, 22f), 17, 26, 34, 26, 15, true));
            animations.Add(new Animation(texture, new Vector2(0f, 81f), new Vector2(11f, 22f), 21, 26, 42, 26, 15, true));

            animations.Add(new Animation(texture, new Vector2(0f, 158f), new Vector2(13f, 23f), 27, 29, 27, 29, 0, true));
            animations.Add(new Animation(texture, new Vector2(0f, 108f), new Vector2(14f, 20f), 34, 25, 34, 25, 0, true));
            animations.Add(new Animation(texture, new Vector2(0f, 187f), new Vector2(14f, 21f), 28, 34, 28, 34, 0, true));
            animations.Add(new Animation(texture, new Vector2(0f, 133f), new Vector2(19f, 20f), 34, 25, 34, 25, 0, true));

            animations.Add(new Animation(texture, new Vector2(0f, 221f), new Vector2(12f, 23f), 20, 27, 40, 27, 5, true));

            animations.Add(new Animation(texture, new Vector2(0f, 248f), new Vector2(11f, 11f), 21, 15, 21, 15, 0, false));
        }
        
        public void Update(ContentManager Content, Node Node, Controller Control)
        {
            // Stats are rebuilt on every call, so a new item takes effect on the next update.
            // Attack is 1, +1 for item 4 and +1 for item 8. Defense is 1, +1 for item 11 and +1
            // for item 7. Reach is 32 with item 9, else 24.
            if (Controller.collectedItems.Contains(4))
                attack = 2;
            else
                attack = 1;
            if (Controller.collectedItems.Contains(8))            
                attack += 1;
            if (Controller.collectedItems.Contains(11))
                defense = 2;
            else
                defense = 1;
            if (Controller.collectedItems.Contains(7))
                defense += 1;
            if (Controller.collectedItems.Contains(9))
                attackRadius = 32f;
            else
                attackRadius = 24f;

            oldKeys = keys;
            keys = Keyboard.GetState();

            bool leftPressed = keys.IsKeyDown(Keys.Left) && !oldKeys.IsKeyDown(Keys.Left);
            bool rightPressed = keys.IsKeyDown(Keys.Right) && !oldKeys.IsKeyDown(Keys.Right);
            bool downPressed = keys.IsKeyDown(Keys.Down) && !oldKeys.IsKeyDown(Keys.Down);
            bool upPressed = keys.IsKeyDown(Keys.Up) && !oldKeys.IsKeyDown(Keys.Up);
            // Z counts only on the call it goes down, so holding it does not repeat swings; the
            // arrows are passed to Input as held.
            bool zPressed = keys.IsKeyDown(Keys.Z) && !oldKeys.IsKeyDown(Keys.Z);
            bool leftHeld = keys.IsKeyDown(Keys.Left);
            bool rightHeld = keys.IsKeyDown(Keys.Right);
            bool downHeld = keys.IsKeyDown(Keys.Down);
            bool upHeld = keys.IsKeyDown(Keys.Up);
            bool zHeld = keys.IsKeyDown(Keys.Z);

            // While inactive, movement, collision, timers and revive are all skipped, and the else
            // branch selects animation 9.
            if (isActive)
            {
                Input(Content, Node, leftHeld, rightHeld, downHeld, upHeld, zPressed);

                // Each obstacle is resolved in turn, along X and then Y. When the hitbox overlaps
                // the obstacle on the other axis and sits before one of its edges, a step that
                // would cross that edge is cancelled and the box is snapped against it.
                for (int i = 0; i < Node.Rectangles.Count; i ++)
                {

                    // Half sizes here use integer division (7 / 2 = 3), while the projected edges
                    // below use 2f (3.5), so the vertical tests differ by half a pixel.
                    if (position.Y - rectangle.Height / 2 < Node.Rectangles[i].Y + Node.Rectangles[i].Height && position.Y + rectangle.Height / 2 > Node.Rectangles[i].Y)
                    {
                        if (position.X - rectangle.Width / 2 < Node.Rectangles[i].X)
                        {
                            // With an obstacle at X = 100 and velocity.X = 1, the move from X = 93
                            // reaches 100 and is allowed. From 94 it would reach 101, so
                            // velocity.X becomes 0 and X is set to 100 - 6 = 94.
                            if (position.X + rectangle.Width / 2f + velocity.X > Node.Rectangles[i].X)
                            {
                                velocity.X = 0f;
                                position.X = Node.Rectangles[i].X - rectangle.Width / 2;

                            }
                        }

                        // Mirror case: the box is right of the obstacle and moving left into its
                        // right edge.
                        if (position.X + rectangle.Width / 2 > Node.Rectangles[i].X + Node.Rectangles[i].Width)
                        {
                            if (position.X - rectangle.Width / 2f + velocity.X < Node.Rectangles[i].X + Node.Rectangles[i].Width)
                            {
                                velocity.X = 0f;
                                position.X = Node.Rectangles[i].X + Node.Rectangles[i].Width + rectangle.Width / 2;

                            }
                        }

                    }



                    // Same test on the Y axis, using the velocity the X pass may already have
                    // zeroed.
                    if (position.X - rectangle.Width / 2 < Node.Rectangles[i].X + Node.Rectangles[i].Width && position.X + rectangle.Width / 2 > Node.Rectangles[i].X)
                    {
                        if (position.Y - rectangle.Height / 2 < Node.Rectangles[i].Y)
                        {
                            if (position.Y + rectangle.Height / 2f + velocity.Y > Node.Rectangles[i].Y)
                            {
                                velocity.Y = 0f;
                                position.Y = Node.Rectangles[i].Y - rectangle.Height / 2;

                            }
                        }

                        if (position.Y + rectangle.Height / 2 > Node.Rectangles[i].Y + Node.Rectangles[i].Height)
                        {
                            if (position.Y - rectangle.Height / 2f + velocity.Y < Node.Rectangles[i].Y + Node.Rectangles[i].Height)
                            {
                                velocity.Y = 0f;
                                position.Y = Node.Rectangles[i].Y + Node.Rectangles[i].Height + rectangle.Height / 2;

                            }
                        }   
                    }
                }

                // Position moves only after every obstacle has had a chance to zero velocity; the
                // hitbox is then recentred with rounding.
                position += velocity;
                rectangle.X = (int)Math.Round(position.X - rectangle.Width / 2f);
                rectangle.Y = (int)Math.Round(position.Y - rectangle.Height / 2f);

                // Facing selects walking set 0-3, or the matching swing pose 4-7 while attackTimer
                // runs.
                if (direction == 0)
                {
                    direct = new Vector2(0f, -1f);

                    animationIndex = 0;
                    if (attackTimer > 0)
                        animationIndex = 4;
                }
                else if (direction == 1)
                {
                    direct = new Vector2(1f, 0f);

                    animationIndex = 1;
                    if (attackTimer > 0)
                        animationIndex = 5;
                }
                else if (direction == 2)
                {
                    direct = new Vector2(0f, 1f);

                    animationIndex = 2;
                    if (attackTimer > 0)
                        animationIndex = 6;
                }
                else if (direction == 3)
                {
                    direct = new Vector2(-1f, 0f);

                    animationIndex = 3;
                    if (attackTimer > 0)
                        animationIndex = 7;
                }

                // Frame speed follows movement only when not hurt. Standing still resets every
                // animation to frame 0 with speed 0, and moving sets speed 10.
                if (hurtTimer == 0)
                {
                    if (velocity == Vector2.Zero)
                    {
                        for (int i = 0; i < animations.Count; i ++)
                        {
                            animations[i].ImageIndex = 0;
                            animations[i].ImageSpeed = 0;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < animations.Count; i++)                        
                            animations[i].ImageSpeed = 10; 
                            
                    }
                }

                // Every animation is updated on each call, not only the one drawn.
                for (int i = 0; i < animations.Count; i ++)
                    animations[i].Update(Control);

                if (hurtTimer > 0)
                    hurtTimer--;
                else
                    hurtTimer = 0;

                // At 0 health or less, item 13 refills health to 6 once; a second fall, or having
                // no item 13, deactivates the player.
                if (health <= 0)
                {
                    if (Controller.collectedItems.Contains(13) && !oroUsed)
                    {
                        health = 6;
                        oroUsed = true;
                    }
                    else
                        isActive = false;
                }

                if (hurtTimer > 0)
                {
                    animationIndex = 8;
                    animations[8].ImageSpeed = 2;
                }

                // The footstep plays on the call a walking animation has just stepped onto frame
                // 1, seen as Timer back at 0.
                if (animationIndex > -1 && animationIndex < 4)
                    if (animations[animationIndex].ImageIndex == 1 && animations[animationIndex].Timer == 0)
                        Controller.SoundDictionary["Step1"].Play(Controller.sfxVolume / 2f, 0f, 0f);
            }
            else
                animationIndex = 9;
        }

        /// <summary>
        /// Runs before collision and only while active. Counters tick down first, so a swing set to
        /// 4 keeps this block idle for the next three calls and frees it on the fourth.
        /// </summary>
        void Input(ContentManager Content, Node Node, bool Left, bool Right, bool Down, bool Up, bool Z)
        {
            if (elysiumReload > 0)
                elysiumReload--;

            if (attackTimer > 0)
                attackTimer--;

            // Velocity is only rewritten here, so during a swing the player keeps the velocity it
            // had when the swing began.
            if (attackTimer == 0)
            {
                hasAttacked = false;
                // Pressing Z while hurt falls through to movement instead of swinging.
                if (Z && hurtTimer == 0)
                {
                    attackTimer = 4;
                    Controller.roomsWithoutAttacking = 0;
                    Controller.SoundDictionary["Swing"].Play(Controller.sfxVolume , 0f, 0f);
                    // Only the best wand fires, checked in the order 17, 16, 12, and each shot
                    // starts the 60-call reload.
                    if (elysiumReload <= 0)
                    {
                        if (Controller.collectedItems.Contains(17))
                        {
                            // Shots start 4 pixels ahead and add the player's velocity. The side
                            // shots add the facing with its axes swapped, and its reflection, so
                            // facing right (1, 0) gives (2, 1) and (2, -1), a fork on either side.
                            // The third shot flies straight at 2.3.
                            Projectile projectile = new Projectile(position + direct * 4, direct * 2 + velocity
                                + new Vector2(direct.Y, direct.X), true);
                            projectile.LoadContent(Content);
                            Node.AddProjectile(projectile);
                            projectile = new Projectile(position + direct * 4, direct * 2 + velocity
                                + Vector2.Reflect(new Vector2(-direct.Y, -direct.X), direct), true);
                            projectile.LoadContent(Content);
                            Node.AddProjectile(projectile);
                            projectile = new Projectile(position + direct * 4, direct * 2.3f + velocity
                                , true);
                            projectile.LoadContent(Content);
                            Node.AddProjectile(projectile);
                            elysiumReload = 60;
                        }
                        else if (Controller.collectedItems.Contains(16))
                        {
                            Projectile projectile = new Projectile(position + direct * 4, direct * 2f + velocity
                                    + new Vector2(direct.Y, direct.X), true);
                            projectile.LoadContent(Content);
                            Node.AddProjectile(projectile);
                            projectile = new Projectile(position + direct * 4, direct * 2f + velocity
                                    + Vector2.Reflect(new Vector2(-direct.Y, -direct.X), direct), true);
                            projectile.LoadContent(Content);
                            Node.AddProjectile(projectile);
                            elysiumReload = 60;
                        }
                        else if (Controller.collectedItems.Contains(12))
                        {
                            Projectile projectile = new Projectile(position + direct * 4, direct * 2 + velocity, true);
                            projectile.LoadContent(Content);
                            Node.AddProjectile(projectile);
                            elysiumReload = 60;
                        }
                    }
                }
                else
                {
                    // Moves along one axis at a time, with Up over Right over Down over Left when
                    // several are held; with no arrow held, the player stops.
                    if (Up)
                    {
                        direction = 0;
                        velocity.X = 0f;
                        velocity.Y = -1f;
                    }
                    else if (Right)
                    {
                        direction = 1;
                        velocity.X = 1f;
                        velocity.Y = 0f;
                    }
                    else if (Down)
                    {
                        direction = 2;
                        velocity.X = 0f;
                        velocity.Y = 1f;
                    }
                    else if (Left)
                    {
                        direction = 3;
                        velocity.X = -1f;
                        velocity.Y = 0f;
                    }
                    else
                    {
                        velocity = Vector2.Zero;
                    }
                }
                 
                // Item 6 scales speed by 1.5 unless hurt. A swing that starts here keeps the
                // velocity already scaled, so it is not multiplied again.
                if (Controller.collectedItems.Contains(6) && hurtTimer == 0 && attackTimer == 0)
                    velocity *= 1.5f;
            }
        }

        /// <summary>
        /// A hit lands only when the player is not invulnerable. Damage is HitPoints divided by
        /// defense, rounded up: 3 against defense 2 costs 2, and 1 against defense 3 costs 1. Any
        /// landed hit, even of 0, starts the 60-call hurt window and plays the sound.
        /// </summary>
        public void Damage(int HitPoints)
        {
            if (hurtTimer == 0)
            {
                health -= (int)Math.Ceiling(HitPoints / (float)defense);
                hurtTimer = 60;
                Controller.SoundDictionary["Damage"].Play(Controller.sfxVolume , 0f, 0f);
            }
        }

        public void Draw(SpriteBatch SpriteBatch, Controller Controller)
        {
            // Drawn at the rounded position, while depth comes from the unrounded Y.
            Vector2 roundedPosition = new Vector2((int)Math.Round(position.X), (int)Math.Round(position.Y));

            animations[animationIndex].Draw(SpriteBatch, roundedPosition, Color.White, 0f, 1f, Controller.GetDepth(position.Y), false, Controller);
        }
    }
}
