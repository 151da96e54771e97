/*
 * Base type for enemies. It holds the health, position, hitbox and active flag that subclasses
 * change, and its Update and Draw overloads do nothing until overridden.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TTOG
{
    public class Enemy
    {
        protected int type;

        protected int health;
        /// <summary>
        /// Subclasses clear this when health runs out; IsActive exposes it read-only.
        /// </summary>
        protected bool isActive = true;

        protected Vector2 position;
        protected Rectangle rectangle;

        public bool IsActive
        {
            get { return isActive; }
        }

        public virtual void Update()
        {
        }

        public virtual void Update(List<Node> Nodes, Guy Guy, List<Projectile> Projectiles, Controller Control)
        {
        }

        public virtual void Draw(SpriteBatch SpriteBatch, Controller Controller)
        {
        }
    }
}
