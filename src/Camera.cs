/*
 * Keeps the view aligned to the 200-unit grid cell holding the Guy: Update eases the position a
 * quarter of the remaining gap per call, and Transform turns that position into a view matrix at
 * zoom 1.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace TTOG {
    public class Camera {
        Vector2 goalPosition = Vector2.Zero;
        Vector2 shift = Vector2.Zero;
        Vector2 u = Vector2.Zero;
        private List<Vector2> mapData;
        private Matrix transform;
        private Rectangle rectangle;
        private Vector2 position;
        private Random random;
        private float zoom;
        private float tremor;
        private Vector2 tremorDirection;
        private int timeSpan;
        private bool longTremor;

        public Camera(Vector2 Position) {
            mapData = new List<Vector2>();
            position = Position;
            zoom = 1f;
            rectangle = new Rectangle((int) position.X, (int) position.Y, 320, 160);
            random = new Random();
        }

        public Vector2 Position { get { return position; } set { position = value; } }

        public void SetTremor(float Violence, Vector2 Direction, int TimeSpan) {
            tremor = Violence;
            tremorDirection = Direction;
            timeSpan = TimeSpan;
            // A zero time span flips longTremor on each call, and any other span clears it.
            if (timeSpan == 0)
                longTremor = !longTremor;
            else
                longTremor = false;
        }

        public void Update(Guy Guy) {
            // Floor picks the cell's corner even for negatives: X=450 gives 400, X=-50 gives -200.
            goalPosition.X = (int) Math.Floor(Guy.Position.X / 200) * 200;
            goalPosition.Y = (int) Math.Floor(Guy.Position.Y / 200) * 200;

            // Within 2 units it snaps to the goal, because quarter steps alone never quite reach
            // it; a 100-unit gap first moves 25.
            if (Vector2.Distance(position, goalPosition) < 2)
                position = goalPosition;
            else
                position += (goalPosition - position) / 4;
        }

        public Matrix Transform(GraphicsDevice GraphicsDevice, Guy Guy) {
            float screenWidth = GraphicsDevice.Viewport.Width;
            float screenHeight = GraphicsDevice.Viewport.Height;
            zoom = 1f;
            // The position is rounded to whole pixels, and the translation is applied before the
            // scale.
            transform = Matrix.CreateTranslation(new Vector3(new Vector2((int) Math.Round(-position.X), (int) Math.Round(-position.Y)), 0f)) * Matrix.CreateScale(new Vector3(zoom, zoom, 0f));
            return transform;
        }
    }
}
