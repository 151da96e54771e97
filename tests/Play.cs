using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace TTOG.Tests
{
    /// <summary>
    /// Runs the real Controller one frame at a time in its window, with the keys a test holds
    /// handed to MonoGame's keyboard as its SDL event loop would.
    /// </summary>
    sealed class Play : IDisposable
    {
        static readonly MethodInfo setKeys = typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static);
        static readonly FieldInfo soundSystemState = typeof(SoundEffect).GetField("_systemState", BindingFlags.NonPublic | BindingFlags.Static);

        public readonly Controller Game;
        bool looked;

        public Play(int Seed)
        {
            Controller.random = new Random(Seed);
            Game = new Controller();
            Game.IsFixedTimeStep = false;
            Game.InactiveSleepTime = TimeSpan.Zero;
        }

        public Guy Guy { get { return Game.Guy; } }
        public Node Room { get { return Game.Nodes[Controller.nodeIndex]; } }

        public void Step(int Frames, params Keys[] Held)
        {
            for (int i = 0; i < Frames; i++)
            {
                setKeys.Invoke(null, new object[] { new List<Keys>(Held) });
                // Drawing is slow in software, so only Look draws.
                Game.SuppressDraw();
                Game.RunOneFrame();
            }
            setKeys.Invoke(null, new object[] { new List<Keys>() });
        }

        /// <summary>
        /// Presses Z and waits till the swing is over.
        /// </summary>
        public void Swing()
        {
            Step(1, Keys.Z);
            Step(5);
        }

        /// <summary>
        /// Holds the arrow keys that lead to Goal, one axis at a time, until the player stands
        /// there or the frames run out.
        /// </summary>
        public void WalkTo(Vector2 Goal, int Frames = 600)
        {
            for (int i = 0; i < Frames && Vector2.Distance(Guy.Position, Goal) >= 1; i++)
            {
                Vector2 way = Goal - Guy.Position;
                if (Math.Abs(way.X) >= 1)
                    Step(1, way.X > 0 ? Keys.Right : Keys.Left);
                else
                    Step(1, way.Y > 0 ? Keys.Down : Keys.Up);
            }
        }

        /// <summary>
        /// Puts an enemy into the player's room, as the Heart of Darkness summons one.
        /// </summary>
        public T Spawn<T>(Vector2 At) where T : Enemy
        {
            return (T)Spawn(typeof(T), At);
        }

        public Enemy Spawn(Type Kind, Vector2 At)
        {
            Enemy enemy = (Enemy)Activator.CreateInstance(Kind, At);
            Kind.GetMethod("LoadContent").Invoke(enemy, new object[] { Game.Content });
            Room.Enemies.Add(enemy);
            return enemy;
        }

        /// <summary>
        /// An enemy's shot in the player's room.
        /// </summary>
        public Projectile Shoot(Vector2 At, Vector2 Velocity, int Power)
        {
            Projectile shot = new Projectile(At, Velocity, false, Power);
            shot.LoadContent(Game.Content);
            Room.AddProjectile(shot);
            return shot;
        }

        public static int HealthOf(Enemy Enemy)
        {
            return (int)typeof(Enemy).GetField("health", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Enemy);
        }

        public static Vector2 Where(Enemy Enemy)
        {
            return (Vector2)typeof(Enemy).GetField("position", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Enemy);
        }

        /// <summary>
        /// Runs a frame that is drawn, for ColourAt and Screen to read; a game's first draw shows
        /// nothing, so the first look runs two.
        /// </summary>
        public void Look()
        {
            if (!looked)
                Game.RunOneFrame();
            looked = true;
            Game.RunOneFrame();
        }

        /// <summary>
        /// The colour on screen at a world position, as Look drew it.
        /// </summary>
        public Color ColourAt(Vector2 World)
        {
            Vector2 screen = (World - Game.Camera.Position) * 3;
            return Screen(new Rectangle((int)screen.X, (int)screen.Y, 1, 1))[0];
        }

        public Color[] Screen(Rectangle Area)
        {
            Color[] colours = new Color[Area.Width * Area.Height];
            Game.GraphicsDevice.GetBackBufferData(Area, colours, 0, colours.Length);
            return colours;
        }

        /// <summary>
        /// Disposing a Game shuts OpenAL down for good; marking the sound system as not started
        /// lets the next game start it again.
        /// </summary>
        public void Dispose()
        {
            Game.Dispose();
            soundSystemState.SetValue(null, Enum.ToObject(soundSystemState.FieldType, 0));
        }
    }
}
