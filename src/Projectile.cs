/*
 * Moves a small shot through a room and retires it near the room's edges. A hostile shot can be
 * deflected by a swing facing it; otherwise it damages the player on contact. Node supplies the
 * room origin and Guy the swing state. IsActive going false is the only sign the shot is done,
 * since Update keeps moving and animating it regardless.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace TTOG
{
    public class Projectile
    {
        Texture2D texture;
        List<Animation> animations;
        Rectangle rectangle;
        Vector2 position;
        Vector2 velocity;
        bool isFriendly;
        int power;

        public bool IsFriendly
        {
            get { return isFriendly; }
        }

        bool isActive = true;
        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }

        public int Power
        {
            get { return power; }
        }

        public Rectangle Rectangle
        {
            get { return rectangle; }
        }

        public Projectile(Vector2 Position, Vector2 Velocity, bool IsFriendly)
        {
            position = Position;
            velocity = Velocity;
            isFriendly = IsFriendly;
            // The 6 by 6 hitbox is recentred on position in each Update. This constructor leaves
            // power at 0, as used for the player's wand shots.
            rectangle = new Rectangle(0, 0, 6, 6);            
        }

        public Projectile(Vector2 Position, Vector2 Velocity, bool IsFriendly, int Power)
        {
            position = Position;
            velocity = Velocity;
            isFriendly = IsFriendly;
            rectangle = new Rectangle(0, 0, 6, 6);
            power = Power;
        }

        public void LoadContent(ContentManager Content)
        {
            texture = Content.Load<Texture2D>("Projectile");
            animations = new List<Animation>();
            animations.Add(new Animation(texture, new Vector2(4f, 20f), 8, 8, 16, 8, 2, true));
        }

        public void Update(Node Node, Guy Guy, Controller Control)
        {
            position += velocity;
            rectangle.X = (int)Math.Round(position.X - rectangle.Width / 2f);
            rectangle.Y = (int)Math.Round(position.Y - rectangle.Height / 2f);

            // Shots retire 24 pixels inside a 200 by 200 area from Node.Position, so on each axis
            // they stay live only strictly between Position + 24 and Position + 176.
            if (position.X <= Node.Position.X + 24f || position.X >= Node.Position.X + 200f - 24f)            
                isActive = false;
            if (position.Y >= Node.Position.Y + 200f - 24f || position.Y <= Node.Position.Y + 24f)
                isActive = false;

            // Deflection needs a hostile shot within half the reach (12, or 16 with item 9) while
            // a swing runs, the player is not hurt, and no shot has been deflected this swing. &&
            // binds tighter than ||, so each line pairs a facing with the side the shot must be
            // on.
            if (Vector2.Distance(position, Guy.Position) < Guy.AttackRadius / 2 && Guy.AttackTimer > 0 && Guy.HurtTimer == 0
                 && !Guy.HasAttacked && !isFriendly)
                if (Guy.Direction == 0 && position.Y < Guy.Position.Y ||
                    Guy.Direction == 1 && position.X > Guy.Position.X ||
                    Guy.Direction == 2 && position.Y > Guy.Position.Y ||
                    Guy.Direction == 3 && position.X < Guy.Position.X)
                {
                    isActive = false;
                    Guy.HasAttacked = true;
                    power = 0;
                    Controller.projectilesDeflected++;

                }   
            // Only a hostile shot that is still active hurts on touch, for Power before defense;
            // this isActive check keeps a deflected or retired shot from also hitting.
            if (rectangle.Intersects(Guy.Rectangle) && !isFriendly && isActive)
            {
                Guy.Damage(power);                
                isActive = false;
            }

            animations[0].Update(Control);
        }

        public void Draw(SpriteBatch SpriteBatch, Controller Controller)
        {
            animations[0].Draw(SpriteBatch, position, Color.White, 0f, 1f, Controller.GetDepth(position.Y), false, Controller);
        }
    }
}
