/*
 * Drives a stationary boss that stays dormant until item 19 has been held for 150 consecutive
 * ticks, then plays a lightning intro and enters a combat loop. LoadContent must run before Update
 * or Draw, since it builds the five-entry animation list both index into: entries 0 to 2 are boss
 * poses, 3 is the wake-up lightning at the boss and 4 is the summoning lightning. On each combat
 * tick Update fires bursts of aimed projectiles, summons a random enemy into the current node
 * every 600 ticks, and checks contact damage, sword hits and friendly projectiles. Draw shows the
 * current pose plus whichever lightning entries are playing.
 */
namespace TTOG
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using System;
    using System.Collections.Generic;

    internal class HeartofDarkness : Enemy
    {
        /// <summary>
        /// Index into animations of the pose drawn and advanced each tick: 1 while dormant, 0 once
        /// awake, 2 while hurt.
        /// </summary>
        protected int animationIndex;
        protected List<Animation> animations;
        /// <summary>
        /// Damage dealt both by touching the boss and by each projectile it fires.
        /// </summary>
        protected int attack = 4;
        /// <summary>
        /// Ticks left of the hurt pose; while it is above zero, sword hits are ignored.
        /// </summary>
        protected int hurtTimer = 0;
        /// <summary>
        /// Where the latest summon appeared; Draw places lightning entry 4 there.
        /// </summary>
        private Vector2 lightningPosition = Vector2.Zero;
        /// <summary>
        /// Ticks until the next summon; reset to 600 after each one.
        /// </summary>
        private int spawnTimer = 600;
        protected Texture2D texture;
        protected int timer = 300;
        /// <summary>
        /// Wake-up countdown; once it reaches 0 it is clamped there for good.
        /// </summary>
        private int startTimer = 150;

        public HeartofDarkness(Vector2 Position)
        {
            this.position = Position;
            // Hitbox is 54 by 24; Update recentres it on position every combat tick.
            this.rectangle = new Rectangle(0, 0, 54, 24);
            this.health = 100;
            this.type = 11;
        }

        public override void Draw(SpriteBatch SpriteBatch, Controller Controller)
        {
            // Draws at whole-pixel coordinates, rounded the same way as the hitbox in Update.
            Vector2 position = new Vector2((int) Math.Round(this.position.X), (int) Math.Round(this.position.Y));
            this.animations[this.animationIndex].Draw(SpriteBatch, position, Color.White, 0f, 1f, Controller.GetDepth(this.position.Y), false, Controller);
            // Lightning entries are drawn only while playing: Update sets ImageSpeed to 5 to start
            // one and back to 0 when it finishes, so a stopped entry stays hidden. Both are drawn
            // at a depth 0.1 less than the boss's.
            if (this.animations[3].ImageSpeed > 0)
            {
                this.animations[3].Draw(SpriteBatch, position, Color.White, 0f, 1f, Controller.GetDepth(this.position.Y) - 0.1f, false, Controller);
            }
            if (this.animations[4].ImageSpeed > 0)
            {
                // The summoning bolt is drawn where the summoned enemy appeared, not at the boss.
                this.animations[4].Draw(SpriteBatch, this.lightningPosition, Color.White, 0f, 1f, Controller.GetDepth(this.position.Y) - 0.1f, false, Controller);
            }
        }

        public void LoadContent(ContentManager Content)
        {
            this.texture = Content.Load<Texture2D>("HeartOfDarkness");
            this.animations = new List<Animation>();
            this.animationIndex = 0;
            this.animations.Add(new Animation(this.texture, new Vector2(0f, 0f), new Vector2(41f, 76f), 82, 92, 86, 92, 0, true));
            this.animations.Add(new Animation(this.texture, new Vector2(82f, 0f), new Vector2(41f, 76f), 82, 92, 86, 92, 0, true));
            this.animations.Add(new Animation(this.texture, new Vector2(164f, 0f), new Vector2(41f, 76f), 82, 92, 86, 92, 0, true));
            // Entries 3 and 4 share one lightning sheet but are separate Animation objects, so the
            // wake-up and summoning bolts play independently.
            this.animations.Add(new Animation(Content.Load<Texture2D>("Lightning"), new Vector2(16f, 116f), 32, 128, 352, 128, 0, false));
            this.animations.Add(new Animation(Content.Load<Texture2D>("Lightning"), new Vector2(16f, 116f), 32, 128, 352, 128, 0, false));
            this.position.Y -= 1f;
            // Starts in pose 1, the dormant pose that Update also restores while item 19 is
            // missing.
            this.animationIndex = 1;
        }

        public void Update(List<Node> Nodes, Guy Guy, List<Projectile> Projectiles, ContentManager Content, Controller Control)
        {
            // Wake-up phase. Thunder and lightning entry 3 start on the tick where startTimer
            // equals 1, just before it is decremented to 0.
            if (this.startTimer <= 0)
            {
                this.startTimer = 0;
            }
            else
            {
                if (this.startTimer == 1)
                {
                    Controller.SoundDictionary["Thunder"].Play(Controller.sfxVolume / 2f, 0f, 0f);
                    this.animations[3].ImageSpeed = 5;
                }
                // The countdown runs only while item 19 is collected. Without it the boss stays
                // dormant and the full 150 ticks restart, so the wake needs 150 consecutive ticks
                // with the item held.
                if (Controller.collectedItems.Contains(19))
                {
                    this.startTimer--;
                }
                else
                {
                    this.animationIndex = 1;
                    this.startTimer = 150;
                }  
            }
            // Switches to the awake pose partway through the wake-up bolt, once its frame index
            // reaches 5.
            if (this.animations[3].ImageIndex >= 5)
            {
                this.animationIndex = 0;
            }
            this.animations[this.animationIndex].Update(Control);
            this.animations[3].Update(Control);
            this.animations[4].Update(Control);
            // The summoning bolt is one-shot: after frame 10 it rewinds and stops, which also
            // hides it in Draw.
            if (this.animations[4].ImageIndex >= 10)
            {
                this.animations[4].ImageIndex = 0;
                this.animations[4].ImageSpeed = 0;
            }
            // Combat runs only after wake-up finishes and the wake-up bolt reaches frame 10.
            // Freezing it there with speed 0 keeps this condition true on every later tick, while
            // Draw no longer shows it.
            if (this.startTimer == 0 && this.animations[3].ImageIndex >= 10)
            {
                this.animations[3].ImageIndex = 10;
                this.animations[3].ImageSpeed = 0;
                Node node = Nodes[Controller.nodeIndex];
                // Attack cycle: timer counts from 300 down to 0 and fires whenever it is a
                // multiple of 10 at or below 80. That gives 9 shots, at 80, 70 and so on down to
                // 10 and 0. The next tick resets it to 300, so one cycle lasts 301 ticks.
                if (this.timer > 0)
                {
                    this.timer--;
                    if (this.timer <= 80 && this.timer % 10 == 0)
                    {
                        // Each shot travels along a unit vector from the boss toward Guy's
                        // position at the moment of firing.
                        Projectile projectile = new Projectile(this.position, Vector2.Normalize(Guy.Position - this.position), false, this.attack);
                        projectile.LoadContent(Content);
                        node.AddProjectile(projectile);
                        Controller.SoundDictionary["Fire"].Play(Controller.sfxVolume, 0f, 0f);
                    }
                }
                else if (this.timer == 0)
                {
                    this.timer = 300;
                }
                this.spawnTimer--;
                if (this.spawnTimer <= 0)
                {
                    this.spawnTimer = 600;
                    // The upper bound of Next is exclusive, so summon is 0..7 and always matches
                    // one of the eight branches.
                    int summon = Controller.random.Next(0, 8);
                    // The summon appears 32 to 99 pixels right of and below node.Position on each
                    // axis, since Next excludes its upper bound.
                    this.lightningPosition = new Vector2(Controller.random.Next(32, 100), Controller.random.Next(32, 100)) + node.Position;
                    Controller.SoundDictionary["Thunder"].Play(Controller.sfxVolume / 2f, 0f, 0f);
                    if (summon == 0)
                    {
                        Slime slime = new Slime(this.lightningPosition);
                        slime.LoadContent(Content);
                        node.Enemies.Add(slime);
                    }
                    else if (summon == 1)
                    {
                        BlackSlime blackSlime = new BlackSlime(this.lightningPosition);
                        blackSlime.LoadContent(Content);
                        node.Enemies.Add(blackSlime);
                    }
                    else if (summon == 2)
                    {
                        Eye eye = new Eye(this.lightningPosition);
                        eye.LoadContent(Content);
                        node.Enemies.Add(eye);
                    }
                    else if (summon == 3)
                    {
                        Skull skull = new Skull(this.lightningPosition);
                        skull.LoadContent(Content);
                        node.Enemies.Add(skull);
                    }
                    else if (summon == 4)
                    {
                        InvisibleSlime invisibleSlime = new InvisibleSlime(this.lightningPosition);
                        invisibleSlime.LoadContent(Content);
                        node.Enemies.Add(invisibleSlime);
                    }
                    else if (summon == 5)
                    {
                        Helmet helmet = new Helmet(this.lightningPosition);
                        helmet.LoadContent(Content);
                        node.Enemies.Add(helmet);
                    }
                    else if (summon == 6)
                    {
                        Damocles damocles = new Damocles(this.lightningPosition);
                        damocles.LoadContent(Content);
                        node.Enemies.Add(damocles);
                    }
                    else if (summon == 7)
                    {
                        Wisp wisp = new Wisp(this.lightningPosition);
                        wisp.LoadContent(Content);
                        node.Enemies.Add(wisp);
                    }
                    // Starts the summoning bolt at the new spawn point.
                    this.animations[4].ImageSpeed = 5;
                }
                // Centres the hitbox on position; for example, X 200 gives a rectangle starting at
                // 173.
                this.rectangle.X = (int) Math.Round(this.position.X - this.rectangle.Width / 2f);
                this.rectangle.Y = (int) Math.Round(this.position.Y - this.rectangle.Height / 2f);
                // Contact deals attack damage through Guy.Damage on every tick of overlap.
                if (this.rectangle.Intersects(Guy.Rectangle))
                {
                    Guy.Damage(this.attack);
                }
            
           // The sword tip is a 1 by 1 point AttackRadius away from Guy in his facing: direction 1
           // is right, 2 is down, 3 is left, and any other value is up (negative Y).
           Rectangle sword = new Rectangle(0, (int) -Guy.AttackRadius, 1, 1);
                if (Guy.Direction == 1)
                {
                    sword = new Rectangle((int) Guy.AttackRadius, 0, 1, 1);
                }
                if (Guy.Direction == 2)
                {
                    sword = new Rectangle(0, (int) Guy.AttackRadius, 1, 1);
                }
                if (Guy.Direction == 3)
                {
                    sword = new Rectangle((int) -Guy.AttackRadius, 0, 1, 1);
                }
                // Guy's position is truncated, not rounded, when moving the point into world
                // space.
                sword.X += (int) Guy.Position.X;
                sword.Y += (int) Guy.Position.Y;
                // A swing lands at most once: HasAttacked blocks repeats within that swing, and
                // the 4-tick hurtTimer blocks other swings meanwhile. Guy must also be mid-attack
                // and not hurt himself.
                if (this.rectangle.Intersects(sword) && Guy.AttackTimer > 0 && Guy.HurtTimer == 0 && !Guy.HasAttacked && this.hurtTimer == 0)
                {
                    this.health -= Guy.Attack;
                    Guy.HasAttacked = true;
                    this.hurtTimer = 4;
                    Controller.SoundDictionary["Deflect"].Play(Controller.sfxVolume, 0f, 0f);
                }
                // Each active friendly projectile overlapping the hitbox costs 1 health and is
                // deactivated so it counts only once; several can hit in the same tick.
                for (int i = 0; i < Projectiles.Count; i++)
                {
                    if (this.rectangle.Intersects(Projectiles[i].Rectangle) && Projectiles[i].IsActive && Projectiles[i].IsFriendly)
                    {
                        this.health--;
                        Projectiles[i].IsActive = false;
                        Controller.enemiesHitWithWand++;
                        // A projectile hit sets a one-tick hurt pose.
                        this.hurtTimer = 1;
                    }
                }
                // The timer is decremented in the same tick it was set, so a sword hit shows pose
                // 2 for 4 ticks and a projectile hit for 1.
                if (this.hurtTimer > 0)
                {
                    this.hurtTimer--;
                    this.animationIndex = 2;
                }
                else
                {
                    this.hurtTimer = 0;
                    this.animationIndex = 0;
                }
            }
            // Deactivates the boss once health is 0 or below; from 100 health that takes, for
            // example, 100 friendly projectile hits.
            if (this.health <= 0)
            {
                this.isActive = false;
                Controller.SoundDictionary["Die0"].Play(Controller.sfxVolume, 0f, 0f);
            }
        }
    }
}
