using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using TTOG;

namespace TTOG.Tests
{
    /// <summary>
    /// Runs the real Controller one frame at a time in its window, with the keys a test holds
    /// handed to MonoGame's keyboard as its SDL event loop would.
    /// </summary>
    sealed class Play : IDisposable
    {
        static readonly MethodInfo setKeys = typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static);

        public readonly Controller Game;

        public Play(int Seed)
        {
            Controller.random = new Random(Seed);
            Game = new Controller();
            Game.IsFixedTimeStep = false;
        }

        public Guy Guy { get { return Game.Guy; } }
        public Node Room { get { return Game.Nodes[Controller.nodeIndex]; } }

        public void Step(int Frames, params Keys[] Held)
        {
            for (int i = 0; i < Frames; i++)
            {
                setKeys.Invoke(null, new object[] { new List<Keys>(Held) });
                Game.RunOneFrame();
            }
            setKeys.Invoke(null, new object[] { new List<Keys>() });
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

        public void Dispose()
        {
            Game.Dispose();
        }
    }
}
