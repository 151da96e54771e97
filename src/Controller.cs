using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace TTOG
{
    /// <summary>
    /// Starts and runs the game. The statics hold the run's shared state that the rooms, the
    /// player, the chests and the enemies read and write.
    /// </summary>
    public class Controller : Game
    {
        public static Random random = new Random();

        public static int danger, nodeIndex, enemiesKilled, enemiesHitWithWand, roomsExplored, roomsWithoutAttacking,
            roomsWithOneHealth, projectilesDeflected, helmetsKilled, invisiblesKilled, damoclesKilled, wizardsKilled,
            wispsKilled, distanceFromTriumph;

        public static float sfxVolume = 1f;

        public static Dictionary<string, SoundEffect> SoundDictionary = new Dictionary<string, SoundEffect>();

        public static List<int> collectedItems = new List<int>();
        public static List<int> droppedItems = new List<int>();

        /// <summary>
        /// The triumph room's position in room-grid units.
        /// </summary>
        public static Vector2 triumph;

        static readonly string[] soundNames = { "BlackSlimeJump", "Bump", "Cast", "Claymore", "Damage", "Deflect", "Die0", "Fire",
            "Hurt", "Hurt1", "Hurt2", "Hurt3", "Pickup", "Projectile", "SlimeDie", "SlimeJump", "Step1", "Swing", "Thunder" };

        // One room fills the 600 by 600 window at three screen pixels a game pixel.
        const int scale = 3;
        const int messageFrames = 180;

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        SpriteFont font;
        Texture2D pixel;

        List<Node> nodes;
        Guy guy;
        Camera camera;

        List<(string Text, int Until)> messages = new List<(string Text, int Until)>();
        int frame;

        public List<Node> Nodes { get { return nodes; } }
        public Guy Guy { get { return guy; } }
        public Camera Camera { get { return camera; } }
        public List<string> Messages { get { return messages.ConvertAll(m => m.Text); } }

        /// <summary>
        /// A new game: counters cleared, and the triumph room placed 30 to 59 rooms away on each
        /// axis.
        /// </summary>
        public Controller()
        {
            danger = nodeIndex = enemiesKilled = enemiesHitWithWand = roomsExplored = roomsWithoutAttacking = roomsWithOneHealth = 0;
            projectilesDeflected = helmetsKilled = invisiblesKilled = damoclesKilled = wizardsKilled = wispsKilled = distanceFromTriumph = 0;
            collectedItems = new List<int>();
            droppedItems = new List<int>();
            triumph = new Vector2(random.Next(30, 60) * (random.Next(0, 2) * 2 - 1), random.Next(30, 60) * (random.Next(0, 2) * 2 - 1));

            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 200 * scale;
            graphics.PreferredBackBufferHeight = 200 * scale;
            Content.RootDirectory = "Content";
            Window.Title = "TTOG";
        }

        /// <summary>
        /// Nearer the viewer, lower on the screen, draws in front. Depths stay between the walls
        /// at 0.1 and the roofs at -0.1.
        /// </summary>
        public static float GetDepth(float Y)
        {
            float inRoom = Y - (float)Math.Floor(Y / 200) * 200;
            return 0.09f - inRoom / 200f * 0.18f;
        }

        public static void Draw(SpriteBatch SpriteBatch, Texture2D Texture, Vector2 Position, Rectangle? Source, Color Colour,
            float Rotation, Vector2 Origin, float Scale, SpriteEffects Effects, float Depth)
        {
            SpriteBatch.Draw(Texture, Position, Source, Colour, Rotation, Origin, Scale, Effects, Depth);
        }

        public static void Draw(SpriteBatch SpriteBatch, Texture2D Texture, Vector2 Position, Rectangle? Source, Color Colour,
            float Rotation, Vector2 Origin, Vector2 Scale, SpriteEffects Effects, float Depth)
        {
            SpriteBatch.Draw(Texture, Position, Source, Colour, Rotation, Origin, Scale, Effects, Depth);
        }

        public void AddMessage(string Message)
        {
            messages.Add((Message, frame + messageFrames));
        }

        /// <summary>
        /// The open start room, with the player in its centre.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = Content.Load<SpriteFont>("Font");
            pixel = new Texture2D(GraphicsDevice, 1, 1);
            pixel.SetData(new[] { Color.White });

            SoundDictionary = new Dictionary<string, SoundEffect>();
            foreach (string name in soundNames)
                SoundDictionary[name] = SoundEffect.FromFile(Path.Combine(AppContext.BaseDirectory, Content.RootDirectory, "Sounds", name + ".wav"));

            Node start = new Node();
            start.LoadContent(Content, true);
            nodes = new List<Node> { start };

            guy = new Guy();
            guy.LoadContent(Content);
            camera = new Camera(Vector2.Zero);
        }

        protected override void Update(GameTime gameTime)
        {
            frame++;
            messages.RemoveAll(m => m.Until <= frame);

            Vector2 room = RoomOf(guy.Position);
            nodeIndex = nodes.FindIndex(n => n.Position == room);

            guy.Update(Content, nodes[nodeIndex], this);
            nodes[nodeIndex].Update(nodes, Content, guy, this);
            camera.Update(guy);

            // Rooms are walked one doorway at a time, so the distance counts rooms along each axis.
            Vector2 offset = RoomOf(guy.Position) / 200 - triumph;
            distanceFromTriumph = (int)(Math.Abs(offset.X) + Math.Abs(offset.Y));

            base.Update(gameTime);
        }

        static Vector2 RoomOf(Vector2 Position)
        {
            return new Vector2((float)Math.Floor(Position.X / 200), (float)Math.Floor(Position.Y / 200)) * 200;
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, SamplerState.PointClamp, null, null, null,
                camera.Transform(GraphicsDevice, guy) * Matrix.CreateScale(scale));
            // Enemies only move in the player's room, so the other rooms are drawn without them.
            for (int i = 0; i < nodes.Count; i++)
                nodes[i].Draw(spriteBatch, i == nodeIndex, this);
            guy.Draw(spriteBatch, this);
            spriteBatch.End();

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp);
            spriteBatch.DrawString(font, "Health: " + guy.Health, new Vector2(8, 4), Color.White);
            for (int i = 0; i < messages.Count; i++)
                spriteBatch.DrawString(font, messages[i].Text, new Vector2(8, 200 * scale - 28 * (messages.Count - i)), Color.White);

            if (collectedItems.Contains(5))
                DrawMap();
            if (collectedItems.Contains(1))
                DrawCompass();
            spriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// The explored rooms around the player's room, one small square a room, in the top right
        /// corner; the player's room is yellow.
        /// </summary>
        void DrawMap()
        {
            const int cell = 8, reach = 7;
            Vector2 centre = new Vector2(200 * scale - cell * (reach + 1), cell * (reach + 1));
            Vector2 here = nodes[nodeIndex].Position / 200;
            foreach (Node node in nodes)
            {
                Vector2 offset = node.Position / 200 - here;
                if (node.IsExplored && Math.Abs(offset.X) <= reach && Math.Abs(offset.Y) <= reach)
                    spriteBatch.Draw(pixel, new Rectangle((int)(centre.X + offset.X * cell), (int)(centre.Y + offset.Y * cell), cell - 1, cell - 1),
                        offset == Vector2.Zero ? Color.Yellow : Color.LightGray);
            }
        }

        /// <summary>
        /// A red needle in the bottom right corner points from the player to the triumph room's
        /// centre.
        /// </summary>
        void DrawCompass()
        {
            Vector2 centre = new Vector2(200 * scale - 40, 200 * scale - 40);
            Vector2 way = triumph * 200 + new Vector2(100) - guy.Position;
            spriteBatch.Draw(pixel, centre, null, Color.White, 0, new Vector2(0.5f), 8, SpriteEffects.None, 0);
            spriteBatch.Draw(pixel, centre, null, Color.Red, (float)Math.Atan2(way.Y, way.X), new Vector2(0, 0.5f), new Vector2(30, 3), SpriteEffects.None, 0);
        }
    }
}
