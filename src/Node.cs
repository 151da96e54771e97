/*
 * Models one 200-by-200 room of a map that grows as the player explores. Each room holds its wall
 * openings, collision boxes, rock sprites, enemies, projectiles and reward chests. The positional
 * constructor links a new room to rooms already in the shared Nodes list that sit 200 units away,
 * copies their shared wall state and randomises the rest. LoadContent then picks the room's
 * textures, which Draw uses. Each frame, Update advances chests, projectiles and enemies and hands
 * out milestone chests tracked by static Controller counters. On the player's first entry it
 * spawns enemies for the current danger level, raises danger and creates neighbouring rooms in
 * Nodes.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Collections.Generic;
#endregion

namespace TTOG
{
    /// <summary>
    /// Rooms sit on a grid with a 200-unit step. Every adjacency test in this class compares
    /// positions by exact Vector2 equality, so it only matches rooms placed by these same plus or
    /// minus 200 steps.
    /// </summary>
    public class Node
    {
        // DATA MEMBERS
        Texture2D wallOpen, wallClosed, roofOpen, roofClosed;
        /// <summary>
        /// Top-left corner of the room in world units. The room covers position to position + 200
        /// on both axes, which is the area the exploration test in Update checks.
        /// </summary>
        Vector2 position;
        /// <summary>
        /// Per-side passage flags. A side shared with a neighbour always matches that neighbour
        /// through the constructor. isExplored turns true on the first frame the player overlaps
        /// the room and gates the one-time spawning in Update.
        /// </summary>
        bool leftOpen, rightOpen, upOpen, downOpen, isExplored;

        /// <summary>
        /// Collision boxes built only by CreateRectangles from the open flags and isTriumph, so
        /// they reflect those flags as they were when it last ran.
        /// </summary>
        List<Rectangle> rectangles;
        /// <summary>
        /// Rooms found next to this one when it was built; only the positional constructor fills
        /// this list.
        /// </summary>
        List<Node> adjacentNodes;
        /// <summary>
        /// Enemies spawned by CreateEnemies; Update removes each one once it reports inactive.
        /// </summary>
        List<Enemy> enemies;
        /// <summary>
        /// Reward chests. Node only ever adds to this list, so once a room has a chest, every
        /// milestone check that needs an empty chest list fails in that room.
        /// </summary>
        List<Chest> chests;
        /// <summary>
        /// Rock decorations placed once by the positional constructor and drawn every frame.
        /// </summary>
        List<Sprite> sprites;
        /// <summary>
        /// Projectiles filled by enemy updates and AddProjectile, and pruned in Update once
        /// inactive.
        /// </summary>
        List<Projectile> projectiles;

        /// <summary>
        /// Background texture chosen in LoadContent: first room, ordinary room or triumph room.
        /// </summary>
        Texture2D bg;

        /// <summary>
        /// Marks the room at the Controller.triumph cell. It adds a centre collision box, spawns
        /// the HeartofDarkness instead of the normal group, swaps the background and blocks every
        /// milestone chest guarded by !isTriumph.
        /// </summary>
        bool isTriumph;

        public Vector2 Position { get { return position; } }
        /// <summary>
        /// Returns the live list itself, so callers see and can change the same boxes this room
        /// uses.
        /// </summary>
        public List<Rectangle> Rectangles { get { return rectangles; } }
        public List<Enemy> Enemies { get { return enemies; } }
        /// <summary>
        /// Returns the live list, which holds only the rooms that existed when this room was built.
        /// </summary>
        public List<Node> AdjacentNodes { get { return adjacentNodes; } }
        public bool LeftOpen { get { return leftOpen; } }
        public bool RightOpen { get { return rightOpen; } }
        public bool UpOpen { get { return upOpen; } }
        public bool DownOpen { get { return downOpen; } }
        public bool IsExplored { get { return isExplored; } }

        // METHODS 
        public Node()
        {
            // Parameterless room: position stays at the zero vector, all four sides are open, and
            // it gets no neighbours or rocks. isTriumph keeps its default of false.
            adjacentNodes = new List<Node>();
            enemies = new List<Enemy>();
            chests = new List<Chest>();
            sprites = new List<Sprite>();
            projectiles = new List<Projectile>();

            // All sides are open, so CreateRectangles below builds a doorway on every side.
            leftOpen = true;
            rightOpen = true;
            upOpen = true;
            downOpen = true;

            // Runs last so the boxes match the flags just set.
            CreateRectangles();
        }

        /// <summary>
        /// Builds a room at Position and wires it to the rooms already in Nodes, reading their
        /// positions and wall states. This constructor does not add the room to Nodes itself;
        /// GenerateAdjacentNodes does that after construction.
        /// </summary>
        public Node(List<Node> Nodes, ContentManager Content, Vector2 Position)
        {
            // Set first, because the rock placement, neighbour tests and collision boxes below all
            // offset from it.
            position = Position;

            adjacentNodes = new List<Node>();
            enemies = new List<Enemy>();
            chests = new List<Chest>();
            sprites = new List<Sprite>();
            projectiles = new List<Projectile>();

            #region Rock Sprites

            //Create sprites
            int random = Controller.random.Next(0, 8);
            // The rock texture holds 32-pixel-wide frames side by side, so Width / 32 frames exist
            // and each rock picks one of them.
            Texture2D rockTexture = Content.Load<Texture2D>("Rocks");

            // Walks a 4-by-4 grid of 42-unit cells that starts 32 units inside the room.
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    // A rock is placed with chance 1 in 4: Next(0, 4) gives 0 to 3 and only 1
                    // counts. Its offset in cell i lies in [32 + 42i, 42i + 42): for i = 0 that is
                    // 32 to 41, and for i = 3 it is 158 to 167. The frame x is a random frame
                    // index times 32, and position is added last to turn the local offset into
                    // world space.
                    if (Controller.random.Next(0, 4) == 1)
                        sprites.Add(new Sprite(new Animation(rockTexture, new Vector2(Controller.random.Next(0, rockTexture.Width / 32), 0) * 32, new Vector2(16, 32), 32, 32, rockTexture.Width, 32, 0, false),
                                                new Vector2(Controller.random.Next(32 + (42 * i), 32 + (42 * (i + 1)) - 32),
                                                            Controller.random.Next(32 + (42 * j), 32 + (42 * (j + 1)) - 32)) +
                                                position,
                                                0.1f));
                }
            }

            #endregion

            #region Adjacent Nodes

            // Scans every existing room. A given room matches at most one of the four offsets, so
            // each pass adds no more than one neighbour.
            for (int i = 0; i < Nodes.Count; i++)
            {
                //Is node above?
                if (Nodes[i].Position == position + new Vector2(0, -200))
                    adjacentNodes.Add(Nodes[i]);

                //Is node to the right?
                if (Nodes[i].Position == position + new Vector2(200, 0))
                    adjacentNodes.Add(Nodes[i]);
                
                //Is node below?
                if (Nodes[i].Position == position + new Vector2(0, 200))
                    adjacentNodes.Add(Nodes[i]);

                //Is node to the left?
                if (Nodes[i].Position == position + new Vector2(-200, 0))
                    adjacentNodes.Add(Nodes[i]);

                // Stops once four neighbours are found. Since each pass adds one at most, the
                // earliest break comes on the fourth pass, after the triumph test below has
                // already run on earlier passes.
                if (adjacentNodes.Count >= 4)
                    break;

                // Controller.triumph is scaled by the 200-unit step, so it is held in grid cells;
                // for example, (2, -1) marks the room at (400, -200). The test does not depend on
                // i, so it takes effect on any pass that reaches it and never runs when Nodes is
                // empty.
                if (Controller.triumph * 200 == position)
                    isTriumph = true;
            }

            #endregion

            #region Open State

            // Records which sides take their state from a neighbour, so that only the remaining
            // sides are randomised.
            bool setUp = false, setDown = false, setRight = false, setLeft = false;

            // Copies each neighbour's facing wall, so a shared boundary is open from both rooms or
            // closed from both. For example, if the room above has DownOpen false, this room's up
            // side is closed too.
            for (int i = 0; i < adjacentNodes.Count; i++)
            {
                //Set this node's up-wall open state to the adjacent node's down-wall open state
                if (adjacentNodes[i].Position == position + new Vector2(0, -200))
                {
                    upOpen = adjacentNodes[i].DownOpen;
                    setUp = true;
                }

                //Set this node's down-wall open state to the adjacent node's up-wall open state
                if (adjacentNodes[i].Position == position + new Vector2(0, 200))
                {
                    downOpen = adjacentNodes[i].UpOpen;
                    setDown = true;
                }

                //Set this node's right-wall open state to the adjacent node's left-wall open state
                if (adjacentNodes[i].Position == position + new Vector2(200, 0))
                {
                    rightOpen = adjacentNodes[i].LeftOpen;
                    setRight = true;
                }

                //Set this node's left-wall open state to the adjacent node's right-wall open state
                if (adjacentNodes[i].Position == position + new Vector2(-200, 0))
                {
                    leftOpen = adjacentNodes[i].RightOpen;
                    setLeft = true;
                }
            }

            // A side with no neighbour closes with chance 1 in 3, because Next(0, 3) gives 0, 1 or
            // 2 and only 0 closes it. Rooms built beside it later copy this choice.
            if (!setRight)
                rightOpen = Controller.random.Next(0, 3) == 0 ? false : true;

            if (!setUp)
                upOpen = Controller.random.Next(0, 3) == 0 ? false : true;

            if (!setLeft)
                leftOpen = Controller.random.Next(0, 3) == 0 ? false : true;

            if (!setDown)
                downOpen = Controller.random.Next(0, 3) == 0 ? false : true;

            // Must come after the open-state and triumph steps, because the boxes are built from
            // those flags.
            CreateRectangles();

            #endregion
        }

        /// <summary>
        /// Builds room-local collision boxes: four 16-by-16 corner blocks, then for each side
        /// either two 64-long pieces around a 40-unit doorway or one 168-long piece that spans
        /// between the corners.
        /// </summary>
        private void CreateRectangles()
        {
            // A new list on each call, so boxes from an earlier call are replaced rather than
            // added to.
            rectangles = new List<Rectangle>();

            // Corners sit at local (0,0), (184,0), (0,184) and (184,184); since 184 + 16 = 200,
            // the far blocks end flush with the room edge.
            rectangles.Add(new Rectangle((int)position.X, (int)position.Y, 16, 16));
            rectangles.Add(new Rectangle((int)position.X + 184, (int)position.Y, 16, 16));
            rectangles.Add(new Rectangle((int)position.X, (int)position.Y + 184, 16, 16));
            rectangles.Add(new Rectangle((int)position.X + 184, (int)position.Y + 184, 16, 16));

            // Top side. Open gives pieces over x 16 to 80 and 120 to 184, leaving the doorway from
            // 80 to 120. Closed gives one piece from 16 to 184 (16 + 168), so together with the
            // corners the edge is solid.
            if (upOpen)
            {
                rectangles.Add(new Rectangle((int)position.X + 16, (int)position.Y, 64, 16));
                rectangles.Add(new Rectangle((int)position.X + 120, (int)position.Y, 64, 16));
            }

            else
                rectangles.Add(new Rectangle((int)position.X + 16, (int)position.Y, 168, 16));

            // Right side: the same spans along y at x 184.
            if (rightOpen)
            {
                rectangles.Add(new Rectangle((int)position.X + 184, (int)position.Y + 16, 16, 64));
                rectangles.Add(new Rectangle((int)position.X + 184, (int)position.Y + 120, 16, 64));
            }

            else
                rectangles.Add(new Rectangle((int)position.X + 184, (int)position.Y + 16, 16, 168));

            // Bottom side: the same spans along x at y 184.
            if (downOpen)
            {
                rectangles.Add(new Rectangle((int)position.X + 16, (int)position.Y + 184, 64, 16));
                rectangles.Add(new Rectangle((int)position.X + 120, (int)position.Y + 184, 64, 16));
            }

            else
                rectangles.Add(new Rectangle((int)position.X + 16, (int)position.Y + 184, 168, 16));

            // Left side: the same spans along y at x 0.
            if (leftOpen)
            {
                rectangles.Add(new Rectangle((int)position.X, (int)position.Y + 16, 16, 64));
                rectangles.Add(new Rectangle((int)position.X, (int)position.Y + 120, 16, 64));
            }

            else
                rectangles.Add(new Rectangle((int)position.X, (int)position.Y + 16, 16, 168));

            // The triumph room gets a 20-by-20 block spanning 90 to 110 on both axes, centred on
            // local (100, 100), where CreateEnemies places the HeartofDarkness.
            if (isTriumph)
                rectangles.Add(new Rectangle((int)position.X + 90, (int)position.Y + 90, 20, 20));
        }

        /// <summary>
        /// Fills enemies once per room; Update calls it on the first entry. It picks a scripted
        /// group by the static Controller.danger. Every Next(a, b) here returns a to b - 1, and
        /// placements use Next(32, 168), so spawn offsets stay within 32 to 167 of the corner,
        /// clear of the 16-unit walls.
        /// </summary>
        private void CreateEnemies(ContentManager Content)
        {
            // A 1-in-6 roll, drawn before the triumph check, so it uses up a random number even in
            // the triumph room. Together with the test below, a hit can leave a room empty.
            bool nodeIsAtRiskOfFlyingEnemies = Controller.random.Next(0, 6) == 0;

            // The triumph room gets only the HeartofDarkness, at local (100, 100).
            if (isTriumph)
            {
                HeartofDarkness dark = new HeartofDarkness(new Vector2(100, 100) + position);
                dark.LoadContent(Content);
                enemies.Add(dark);
            }

            else
            {
                // Enemies spawn unless the roll hit and danger is not a multiple of 5. For
                // example, danger 7 with a hit gives 7 % 5 = 2, so the room stays empty, while
                // danger 15 with a hit gives 0, so the helmet still appears. Danger values below 1
                // match no branch and also leave the room empty.
                if (!(nodeIsAtRiskOfFlyingEnemies && Controller.danger % 5 != 0))
                {
                    // Danger 1: Next(1, 2) always returns 1, so there is exactly one slime.
                    if (Controller.danger == 1)
                    {
                        int number = Controller.random.Next(1, 2);
                        for (int i = 0; i < number; i++)
                        {
                            Slime slime = new Slime(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                            slime.LoadContent(Content);
                            enemies.Add(slime);
                        }
                    }

                    else if (Controller.danger == 2)
                    {
                        // Danger 2: 2 or 3 slimes.
                        int number = Controller.random.Next(2, 4);
                        for (int i = 0; i < number; i++)
                        {
                            Slime slime = new Slime(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                            slime.LoadContent(Content);
                            enemies.Add(slime);
                        }
                    }

                    else if (Controller.danger == 3 || Controller.danger == 4)
                    {
                        // Danger 3 and 4: 2 or 3 slimes, plus one black slime.
                        int number = Controller.random.Next(2, 4);
                        for (int i = 0; i < number; i++)
                        {
                            Slime slime = new Slime(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                            slime.LoadContent(Content);
                            enemies.Add(slime);
                        }

                        BlackSlime black = new BlackSlime(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                        black.LoadContent(Content);
                        enemies.Add(black);
                    }

                    else if (Controller.danger == 5)
                    {
                        // Danger 5: each pass adds a slime and a black slime, so 2 or 3 passes
                        // give 4 or 6 enemies.
                        int number = Controller.random.Next(2, 4);
                        for (int i = 0; i < number; i++)
                        {
                            Slime slime = new Slime(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                            slime.LoadContent(Content);
                            enemies.Add(slime);
                            BlackSlime black = new BlackSlime(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                            black.LoadContent(Content);
                            enemies.Add(black);
                        }
                    }

                    else if (Controller.danger == 6)
                    {
                        // Danger 6: 1 or 2 slimes, then 0 or 1 black slime (Next(0, 2) can skip
                        // that loop), and always one eye.
                        int number = Controller.random.Next(1, 3);
                        for (int i = 0; i < number; i++)
                        {
                            Slime slime = new Slime(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                            slime.LoadContent(Content);
                            enemies.Add(slime);
                        }

                        number = Controller.random.Next(0, 2);
                        for (int i = 0; i < number; i++)
                        {
                            BlackSlime black = new BlackSlime(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                            black.LoadContent(Content);
                            enemies.Add(black);
                        }

                        Eye eye = new Eye(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                        eye.LoadContent(Content);
                        enemies.Add(eye);
                    }

                    else if (Controller.danger == 7 || Controller.danger == 8)
                    {
                        // Danger 7 and 8: 3 or 4 black slimes, plus an eye on a 1-in-2 roll.
                        int number = Controller.random.Next(3, 5);
                        for (int i = 0; i < number; i++)
                        {
                            BlackSlime black = new BlackSlime(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                            black.LoadContent(Content);
                            enemies.Add(black);
                        }

                        if (Controller.random.Next(0, 2) == 0)
                        {
                            Eye eye = new Eye(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                            eye.LoadContent(Content);
                            enemies.Add(eye);
                        }
                    }

                    else if (Controller.danger == 9 || Controller.danger == 10)
                    {
                        // Danger 9 and 10: a coin flip between exactly two eyes and 6 or 7 slimes.
                        if (Controller.random.Next(0, 2) == 0)
                        {
                            for (int i = 0; i < 2; i++)
                            {
                                Eye eye = new Eye(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                                eye.LoadContent(Content);
                                enemies.Add(eye);
                            }
                        }

                        else
                        {
                            int number = Controller.random.Next(6, 8);
                            for (int i = 0; i < number; i++)
                            {
                                Slime slime = new Slime(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                                slime.LoadContent(Content);
                                enemies.Add(slime);
                            }
                        }
                    }

                    else if (Controller.danger == 11)
                    {
                        // Danger 11: one skull.
                        Skull skull = new Skull(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                        skull.LoadContent(Content);
                        enemies.Add(skull);
                    }

                    else if (Controller.danger == 12)
                    {
                        // Danger 12: a black slime on a coin flip, then three eyes every time.
                        if (Controller.random.Next(0, 2) == 0)
                        {
                            BlackSlime black = new BlackSlime(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                            black.LoadContent(Content);
                            enemies.Add(black);
                        }

                        for (int i = 0; i < 3; i++)
                        {
                            Eye eye = new Eye(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                            eye.LoadContent(Content);
                            enemies.Add(eye);
                        }
                    }

                    else if (Controller.danger == 13 || Controller.danger == 14)
                    {
                        // Danger 13 and 14: either 4 or 5 eyes with a cactus fixed at local (100,
                        // 100), or 2 or 3 skulls.
                        if (Controller.random.Next(0, 2) == 0)
                        {
                            int number = Controller.random.Next(4, 6);
                            for (int i = 0; i < number; i++)
                            {
                                Eye eye = new Eye(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                                eye.LoadContent(Content);
                                enemies.Add(eye);
                            }

                            Cactus cactus = new Cactus(new Vector2(100, 100) + position);
                            cactus.LoadContent(Content);
                            enemies.Add(cactus);
                        }

                        else
                        {
                            int number = Controller.random.Next(2, 4);
                            for (int i = 0; i < number; i++)
                            {
                                Skull skull = new Skull(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                                skull.LoadContent(Content);
                                enemies.Add(skull);
                            }
                        }

                        // This black-slime roll is independent of the choice above, so either
                        // group may gain one.
                        if (Controller.random.Next(0, 2) == 0)
                        {
                            BlackSlime black = new BlackSlime(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                            black.LoadContent(Content);
                            enemies.Add(black);
                        }
                    }

                    else if (Controller.danger == 15)
                    {
                        // Danger 15: one helmet at local (100, 100).
                        Helmet helmet = new Helmet(new Vector2(100, 100) + position);
                        helmet.LoadContent(Content);
                        enemies.Add(helmet);
                    }

                    else if (Controller.danger == 16)
                    {
                        // Danger 16: 6 to 8 black slimes.
                        int number = Controller.random.Next(6, 9);
                        for (int i = 0; i < number; i++)
                        {
                            BlackSlime black = new BlackSlime(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                            black.LoadContent(Content);
                            enemies.Add(black);
                        }
                    }

                    else if (Controller.danger >= 17 && Controller.danger <= 18)
                    {
                        // Danger 17 and 18 nest two coin flips. One outcome is 3 to 5 black slimes
                        // with either 2 skulls or 3 eyes; the other is no slimes with either 5
                        // skulls or 7 eyes.
                        if (Controller.random.Next(0, 2) == 1)
                        {
                            int number = Controller.random.Next(3, 6);
                            for (int i = 0; i < number; i++)
                            {
                                BlackSlime black = new BlackSlime(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                                black.LoadContent(Content);
                                enemies.Add(black);
                            }

                            if (Controller.random.Next(0, 2) == 1)
                            {
                                for (int i = 0; i < 2; i++)
                                {
                                    Skull skull = new Skull(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                                    skull.LoadContent(Content);
                                    enemies.Add(skull);
                                }
                            }

                            else
                            {
                                for (int i = 0; i < 3; i++)
                                {
                                    Eye eye = new Eye(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                                    eye.LoadContent(Content);
                                    enemies.Add(eye);
                                }
                            }
                        }

                        else
                        {
                            if (Controller.random.Next(0, 2) == 1)
                            {
                                for (int i = 0; i < 5; i++)
                                {
                                    Skull skull = new Skull(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                                    skull.LoadContent(Content);
                                    enemies.Add(skull);
                                }
                            }

                            else
                            {
                                for (int i = 0; i < 7; i++)
                                {
                                    Eye eye = new Eye(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                                    eye.LoadContent(Content);
                                    enemies.Add(eye);
                                }
                            }
                        }
                    }

                    else if (Controller.danger == 19)
                    {
                        // Danger 19: one invisible slime at local (100, 100).
                        InvisibleSlime invis = new InvisibleSlime(new Vector2(100, 100) + position);
                        invis.LoadContent(Content);
                        enemies.Add(invis);
                    }

                    else if (Controller.danger == 20)
                    {
                        // Danger 20: three invisible slimes and one slime, four enemies in all.
                        for (int i = 0; i < 3; i++)
                        {
                            InvisibleSlime invis = new InvisibleSlime(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                            invis.LoadContent(Content);
                            enemies.Add(invis);
                        }

                        Slime slime = new Slime(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                        slime.LoadContent(Content);
                        enemies.Add(slime);
                    }

                    else if (Controller.danger == 21)
                    {
                        // Danger 21: 3 to 5 invisible slimes.
                        int number = Controller.random.Next(3, 6);
                        for (int i = 0; i < number; i++)
                        {
                            InvisibleSlime invis = new InvisibleSlime(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                            invis.LoadContent(Content);
                            enemies.Add(invis);
                        }

                        // Runs 6 - number times, so the room always totals six; for example, 4
                        // invisible slimes plus 2 slimes.
                        for (int i = 0; i < 6 - number; i++)
                        {
                            Slime slime = new Slime(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                            slime.LoadContent(Content);
                            enemies.Add(slime);
                        }
                    }

                    else if (Controller.danger == 22)
                    {
                        // Danger 22: 10 to 14 invisible slimes.
                        int number = Controller.random.Next(10, 15);
                        for (int i = 0; i < number; i++)
                        {
                            InvisibleSlime invis = new InvisibleSlime(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                            invis.LoadContent(Content);
                            enemies.Add(invis);
                        }
                    }

                    else if (Controller.danger == 23)
                    {
                        // Danger 23: two helmets at fixed interior points, (40, 40) and (160,
                        // 160).
                        Helmet helmet = new Helmet(new Vector2(40, 40) + position);
                        helmet.LoadContent(Content);
                        enemies.Add(helmet);

                        helmet = new Helmet(new Vector2(160, 160) + position);
                        helmet.LoadContent(Content);
                        enemies.Add(helmet);
                    }

                    else if (Controller.danger == 24)
                    {
                        // Danger 24: 6 to 9 invisible slimes, then three skulls.
                        int number = Controller.random.Next(6, 10);
                        for (int i = 0; i < number; i++)
                        {
                            InvisibleSlime invis = new InvisibleSlime(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                            invis.LoadContent(Content);
                            enemies.Add(invis);
                        }

                        for (int i = 0; i < 3; i++)
                        {
                            Skull skull = new Skull(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                            skull.LoadContent(Content);
                            enemies.Add(skull);
                        }
                    }

                    else if (Controller.danger == 25)
                    {
                        // Danger 25: a helmet at local (120, 60) and a damocles at (100, 100).
                        Helmet helmet = new Helmet(new Vector2(120, 60) + position);
                        helmet.LoadContent(Content);
                        enemies.Add(helmet);
                        Damocles damocles = new Damocles(new Vector2(100, 100) + position);
                        damocles.LoadContent(Content);
                        enemies.Add(damocles);
                    }

                    else if (Controller.danger >= 26 && Controller.danger < 30)
                    {
                        // Danger 26 to 29: 2 to 9 invisible slimes, then four independent rolls:
                        // three skulls at 1 in 5, a damocles at 1 in 3, a wizard at 1 in 11 and a
                        // cactus at 1 in 2.
                        int number = Controller.random.Next(2, 10);
                        for (int i = 0; i < number; i++)
                        {
                            InvisibleSlime invis = new InvisibleSlime(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                            invis.LoadContent(Content);
                            enemies.Add(invis);
                        }

                        if (Controller.random.Next(0, 5) == 0)
                        {
                            for (int i = 0; i < 3; i++)
                            {
                                Skull skull = new Skull(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                                skull.LoadContent(Content);
                                enemies.Add(skull);
                            }
                        }

                        if (Controller.random.Next(0, 3) == 0)
                        {
                            Damocles damocles = new Damocles(new Vector2(100, 100) + position);
                            damocles.LoadContent(Content);
                            enemies.Add(damocles);
                        }

                        if (Controller.random.Next(0, 11) == 0)
                        {
                            // new Vector2(140) sets both components, so the wizard sits at local
                            // (140, 140).
                            Wizard wizard = new Wizard(position + new Vector2(140));
                            wizard.LoadContent(Content);
                            enemies.Add(wizard);
                        }

                        if (Controller.random.Next(0, 2) == 0)
                        {
                            Cactus cactus = new Cactus(new Vector2(100, 100) + position);
                            cactus.LoadContent(Content);
                            enemies.Add(cactus);
                        }
                    }

                    else if (Controller.danger == 30)
                    {
                        // Danger 30: one wizard at local (100, 100).
                        Wizard wizard = new Wizard(position + new Vector2(100));
                        wizard.LoadContent(Content);
                        enemies.Add(wizard);
                    }

                    else if (Controller.danger == 31)
                    {
                        // Danger 31: two cacti at random interior points.
                        for (int i = 0; i < 2; i++)
                        {
                            Cactus cactus = new Cactus(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                            cactus.LoadContent(Content);
                            enemies.Add(cactus);
                        }
                    }

                    else if (Controller.danger == 32)
                    {
                        // Danger 32: one cactus at a random interior point and a wizard at local
                        // (140, 140).
                        Cactus cactus = new Cactus(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                        cactus.LoadContent(Content);
                        enemies.Add(cactus);

                        Wizard wizard = new Wizard(position + new Vector2(140));
                        wizard.LoadContent(Content);
                        enemies.Add(wizard);
                    }

                    else if (Controller.danger == 33)
                    {
                        // Danger 33: one damocles at local (100, 100).
                        Damocles damocles = new Damocles(new Vector2(100, 100) + position);
                        damocles.LoadContent(Content);
                        enemies.Add(damocles);
                    }

                    else if (Controller.danger == 34)
                    {
                        // Danger 34: one cactus, then 7 to 9 invisible slimes.
                        Cactus cactus = new Cactus(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                        cactus.LoadContent(Content);
                        enemies.Add(cactus);

                        int number = Controller.random.Next(7, 10);
                        for (int i = 0; i < number; i++)
                        {
                            InvisibleSlime invis = new InvisibleSlime(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                            invis.LoadContent(Content);
                            enemies.Add(invis);
                        }
                    }

                    else if (Controller.danger == 35)
                    {
                        // Danger 35: a wizard and a damocles, both at local (100, 100).
                        Wizard wizard = new Wizard(position + new Vector2(100));
                        wizard.LoadContent(Content);
                        enemies.Add(wizard);

                        Damocles damocles = new Damocles(new Vector2(100, 100) + position);
                        damocles.LoadContent(Content);
                        enemies.Add(damocles);
                    }

                    else if (Controller.danger == 36)
                    {
                        // Danger 36: three cacti.
                        for (int i = 0; i < 3; i++)
                        {
                            Cactus cactus = new Cactus(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                            cactus.LoadContent(Content);
                            enemies.Add(cactus);
                        }
                    }

                    else if (Controller.danger >= 37 && Controller.danger < 45)
                    {
                        // Danger 37 to 44: three independent 1-in-3 rolls (each needs a 1 from 0
                        // to 2) give 1 to 3 cacti, 2 to 6 skulls and 6 to 12 invisible slimes, so
                        // a room may get none of these.
                        if (Controller.random.Next(0, 3) == 1)
                        {
                            int number = Controller.random.Next(1, 4);
                            for (int i = 0; i < number; i++)
                            {
                                Cactus cactus = new Cactus(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                                cactus.LoadContent(Content);
                                enemies.Add(cactus);
                            }
                        }

                        if (Controller.random.Next(0, 3) == 1)
                        {
                            int number = Controller.random.Next(2, 7);
                            for (int i = 0; i < number; i++)
                            {
                                Skull skull = new Skull(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                                skull.LoadContent(Content);
                                enemies.Add(skull);
                            }
                        }

                        if (Controller.random.Next(0, 3) == 1)
                        {
                            int number = Controller.random.Next(6, 13);
                            for (int i = 0; i < number; i++)
                            {
                                InvisibleSlime invis = new InvisibleSlime(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                                invis.LoadContent(Content);
                                enemies.Add(invis);
                            }
                        }

                        // At most one of these three. Each else-if draws a new number, so a wizard
                        // has chance 1/4, a damocles 3/16, a helmet 9/64, and none of them 27/64.
                        if (Controller.random.Next(0, 4) == 0)
                        {
                            Wizard wizard = new Wizard(position + new Vector2(100));
                            wizard.LoadContent(Content);
                            enemies.Add(wizard);
                        }

                        else if(Controller.random.Next(0, 4) == 0)
                        {
                            Damocles damocles = new Damocles(new Vector2(100, 100) + position);
                            damocles.LoadContent(Content);
                            enemies.Add(damocles);
                        }

                        else if (Controller.random.Next(0, 4) == 0)
                        {
                            Helmet helmet = new Helmet(new Vector2(100, 100) + position);
                            helmet.LoadContent(Content);
                            enemies.Add(helmet);
                        }
                    }

                    // Starts a new if chain instead of an else-if. It tests only 45 to 50, which
                    // the chain above never matches, so at most one scripted branch fires for a
                    // given danger.
                    if (Controller.danger == 45)
                    {
                        // Danger 45: one wisp at local (100, 100).
                        Wisp wisp = new Wisp(new Vector2(100, 100) + position);
                        wisp.LoadContent(Content);
                        enemies.Add(wisp);
                    }

                    else if (Controller.danger == 46)
                    {
                        // Danger 46: a wisp plus 2 to 4 invisible slimes.
                        Wisp wisp = new Wisp(new Vector2(100, 100) + position);
                        wisp.LoadContent(Content);
                        enemies.Add(wisp);

                        int number = Controller.random.Next(2, 5);
                        for (int i = 0; i < number; i++)
                        {
                            InvisibleSlime invis = new InvisibleSlime(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                            invis.LoadContent(Content);
                            enemies.Add(invis);
                        }
                    }

                    else if (Controller.danger == 47)
                    {
                        // Danger 47: a wisp plus 2 to 4 cacti.
                        Wisp wisp = new Wisp(new Vector2(100, 100) + position);
                        wisp.LoadContent(Content);
                        enemies.Add(wisp);

                        int number = Controller.random.Next(2, 5);
                        for (int i = 0; i < number; i++)
                        {
                            Cactus cactus = new Cactus(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                            cactus.LoadContent(Content);
                            enemies.Add(cactus);
                        }
                    }

                    else if (Controller.danger == 48)
                    {
                        // Danger 48: a wisp plus 2 to 4 skulls.
                        Wisp wisp = new Wisp(new Vector2(100, 100) + position);
                        wisp.LoadContent(Content);
                        enemies.Add(wisp);

                        int number = Controller.random.Next(2, 5);
                        for (int i = 0; i < number; i++)
                        {
                            Skull skull = new Skull(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                            skull.LoadContent(Content);
                            enemies.Add(skull);
                        }
                    }

                    else if (Controller.danger == 49)
                    {
                        // Danger 49: a wisp plus 10 to 14 black slimes.
                        Wisp wisp = new Wisp(new Vector2(100, 100) + position);
                        wisp.LoadContent(Content);
                        enemies.Add(wisp);

                        int number = Controller.random.Next(10, 15);
                        for (int i = 0; i < number; i++)
                        {
                            BlackSlime black = new BlackSlime(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                            black.LoadContent(Content);
                            enemies.Add(black);
                        }
                    }

                    else if (Controller.danger == 50)
                    {
                        // Danger 50: a wisp, a wizard and a damocles, all placed at the same local
                        // point (100, 100).
                        Wisp wisp = new Wisp(new Vector2(100, 100) + position);
                        wisp.LoadContent(Content);
                        enemies.Add(wisp);

                        Wizard wizard = new Wizard(new Vector2(100, 100) + position);
                        wizard.LoadContent(Content);
                        enemies.Add(wizard);

                        Damocles damocles = new Damocles(new Vector2(100, 100) + position);
                        damocles.LoadContent(Content);
                        enemies.Add(damocles);
                    }

                    // Above 50 the group is generated instead of scripted. It uses danger / 25
                    // picks: 51 to 74 give 2 picks, 75 to 99 give 3, and so on.
                    if (Controller.danger > 50)
                    {
                        //Randomly choose enemy
                        int[] enemyTypes = new int[Controller.danger / 25];
                        for (int i = 0; i < enemyTypes.Length; i++)
                        {
                            // Each pick is 0 to 9. Only 0 to 7 map to an enemy below, so 8 and 9
                            // add nothing, and repeated picks each add their own batch.
                            enemyTypes[i] = Controller.random.Next(0, 10);
                        }

                        //Build enemies from the list of enemy types
                        int factor = (Controller.danger - enemyTypes.Length * 25) % 5;

                        // factor widens the batch sizes. danger - length × 25 equals danger % 25,
                        // so factor comes out as danger % 5, from 0 to 4. For example, danger 63
                        // gives 2 picks and 63 - 50 = 13, so factor is 13 % 5 = 3, and a
                        // black-slime batch draws Next(6, 16), which is 6 to 15.
                        for (int i = 0; i < enemyTypes.Length; i++)
                        {
                            if (enemyTypes[i] == 0)
                            {
                                int number = Controller.random.Next(6, 13 + factor);
                                for (int j = 0; j < number; j++)
                                {
                                    BlackSlime black = new BlackSlime(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                                    black.LoadContent(Content);
                                    enemies.Add(black);
                                }
                            }

                            if (enemyTypes[i] == 1)
                            {
                                int number = Controller.random.Next(5, 11 + factor);
                                for (int j = 0; j < number; j++)
                                {
                                    InvisibleSlime invis = new InvisibleSlime(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                                    invis.LoadContent(Content);
                                    enemies.Add(invis);
                                }
                            }

                            if (enemyTypes[i] == 2)
                            {
                                int number = Controller.random.Next(4, 9 + factor);
                                for (int j = 0; j < number; j++)
                                {
                                    Skull skull = new Skull(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                                    skull.LoadContent(Content);
                                    enemies.Add(skull);
                                }
                            }

                            if (enemyTypes[i] == 3)
                            {
                                int number = Controller.random.Next(2, 6 + factor);
                                for (int j = 0; j < number; j++)
                                {
                                    Cactus cactus = new Cactus(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                                    cactus.LoadContent(Content);
                                    enemies.Add(cactus);
                                }
                            }

                            // Wizard and damocles picks add exactly one enemy each, at a random
                            // interior point.
                            if (enemyTypes[i] == 4)
                            {
                                Wizard wizard = new Wizard(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                                wizard.LoadContent(Content);
                                enemies.Add(wizard);
                            }

                            if (enemyTypes[i] == 5)
                            {
                                // Wisps: 1 to 7 + factor.
                                int number = Controller.random.Next(1, 8 + factor);
                                for (int j = 0; j < number; j++)
                                {
                                    Wisp wisp = new Wisp(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                                    wisp.LoadContent(Content);
                                    enemies.Add(wisp);
                                }
                            }

                            if (enemyTypes[i] == 6)
                            {
                                Damocles damocles = new Damocles(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                                damocles.LoadContent(Content);
                                enemies.Add(damocles);
                            }

                            if (enemyTypes[i] == 7)
                            {
                                // Helmets: 1 to 3 + factor.
                                int number = Controller.random.Next(1, 4 + factor);
                                for (int j = 0; j < number; j++)
                                {
                                    Helmet helmet = new Helmet(new Vector2(Controller.random.Next(32, 168), Controller.random.Next(32, 168)) + position);
                                    helmet.LoadContent(Content);
                                    enemies.Add(helmet);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the wall, roof and background textures. It must run after construction, because
        /// the triumph background depends on isTriumph set there. The triumph test comes last so
        /// that it overrides the first-room choice.
        /// </summary>
        public void LoadContent(ContentManager Content, bool IsFirstNode)
        {
            wallOpen = Content.Load<Texture2D>("WallOpen");
            wallClosed = Content.Load<Texture2D>("WallClosed");
            roofOpen = Content.Load<Texture2D>("RoofOpen");
            roofClosed = Content.Load<Texture2D>("RoofClosed");

            if (IsFirstNode)
                bg = Content.Load<Texture2D>("BG2");

            else
                bg = Content.Load<Texture2D>("BG1");

            if (isTriumph)
                bg = Content.Load<Texture2D>("BG0");
        }

        public void Update(List<Node> Nodes, ContentManager Content, Guy Guy, Controller Control)
        {
            #region Update Chests

            // Chests are updated every frame with the player and controller.
            for (int i = 0; i < chests.Count; i++)
            {
                chests[i].Update(Guy, Control);
            }

            // Adds an item 6 chest once health is 1 or below. Controller.droppedItems then holds
            // 6, so no room offers it again while the list keeps that entry. Unlike the milestone
            // chests, this one does not need an empty chest list.
            if (Guy.Health <= 1 && !Controller.droppedItems.Contains(6) && !isTriumph)
            {
                Chest chest = new Chest(position + new Vector2(100, 100), 6);
                chest.LoadContent(Content);
                chests.Add(chest);
                Controller.droppedItems.Add(6);
            }

            #endregion

            #region Update Projectiles

            // Each projectile is updated against Nodes[Controller.nodeIndex] rather than this
            // room, so Nodes needs an entry at that index.
            for (int i = 0; i < projectiles.Count; i++)
            {
                projectiles[i].Update(Nodes[Controller.nodeIndex], Guy, Control);

                if (!projectiles[i].IsActive)
                {
                    // Removal shifts later items down, so i-- makes the loop revisit this index
                    // and the next projectile is not skipped.
                    projectiles.RemoveAt(i);
                    i--;
                    // The projectile sound plays once for each projectile removed.
                    Controller.SoundDictionary["Projectile"].Play(Controller.sfxVolume, 0, 0);

                    // Deflection milestones are checked only when a projectile is removed. Each
                    // needs an empty chest list, so the first one added blocks the second. For
                    // example, with 10 deflections and neither item dropped, item 14 comes now and
                    // item 10 waits for a later removal in a room with no chest.
                    if (Controller.projectilesDeflected >= 1 && !Controller.droppedItems.Contains(14) && !isTriumph && chests.Count == 0)
                    {
                        Chest chest = new Chest(position + new Vector2(100, 100), 14);
                        chest.LoadContent(Content);
                        chests.Add(chest);
                        Controller.droppedItems.Add(14);
                    }

                    if (Controller.projectilesDeflected >= 10 && !Controller.droppedItems.Contains(10) && !isTriumph && chests.Count == 0)
                    {
                        Chest chest = new Chest(position + new Vector2(100, 100), 10);
                        chest.LoadContent(Content);
                        chests.Add(chest);
                        Controller.droppedItems.Add(10);
                    }
                }
            }

            #endregion

            #region Update Enemies

            // Wizard, Cactus and HeartofDarkness use an Update overload that also takes the
            // ContentManager; every other enemy uses the four-argument call. The tests run in
            // order, so an enemy matching an earlier test never reaches a later one.
            for (int i = 0; i < enemies.Count; i++)
            {
                if (enemies[i] is Wizard)
                    ((Wizard)enemies[i]).Update(Nodes, Guy, projectiles, Content, Control);

                else if (enemies[i] is Cactus)
                    ((Cactus)enemies[i]).Update(Nodes, Guy, projectiles, Content, Control);

                else if (enemies[i] is HeartofDarkness)
                {
                    ((HeartofDarkness)enemies[i]).Update(Nodes, Guy, projectiles, Content, Control);
                    // Set on every frame a HeartofDarkness is updated, so a room holding one
                    // counts as the triumph room for the chest guards below.
                    isTriumph = true;
                }

                else
                    enemies[i].Update(Nodes, Guy, projectiles, Control);

                // The death bookkeeping runs before RemoveAt because its type tests still read
                // enemies[i].
                if (!enemies[i].IsActive)
                {
                    Controller.enemiesKilled++;

                    if (enemies[i] is Helmet)
                        Controller.helmetsKilled++;

                    if (enemies[i] is InvisibleSlime)
                        Controller.invisiblesKilled++;

                    if (enemies[i] is Damocles)
                        Controller.damoclesKilled++;

                    if (enemies[i] is Wizard)
                        Controller.wizardsKilled++;

                    if (enemies[i] is Wisp)
                        Controller.wispsKilled++;

                    // The item 3 drop skips the droppedItems, empty-chest and triumph guards, so
                    // it appears even though this is the triumph room.
                    if (enemies[i] is HeartofDarkness)
                    {
                        Chest chest = new Chest(position + new Vector2(100, 100), 3);
                        chest.LoadContent(Content);
                        chests.Add(chest);
                        Controller.droppedItems.Add(3);
                    }

                    // Removes the dead enemy; i-- revisits this index so the next enemy is still
                    // updated this frame.
                    enemies.RemoveAt(i);
                    i--;

                    // The kill milestones run in fixed order and each needs an empty chest list,
                    // so the order sets their priority and at most one is added per death. For
                    // example, at 20 kills with a helmet also killed and nothing dropped yet, item
                    // 12 is added and item 4 waits for a later kill in a room with no chest.
                    if (Controller.enemiesKilled >= 20 && !Controller.droppedItems.Contains(12) && !isTriumph && chests.Count == 0)
                    {
                        Chest chest = new Chest(position + new Vector2(100, 100), 12);
                        chest.LoadContent(Content);
                        chests.Add(chest);
                        Controller.droppedItems.Add(12);
                    }

                    if (Controller.enemiesKilled >= 75 && !Controller.droppedItems.Contains(16) && !isTriumph && chests.Count == 0)
                    {
                        Chest chest = new Chest(position + new Vector2(100, 100), 16);
                        chest.LoadContent(Content);
                        chests.Add(chest);
                        Controller.droppedItems.Add(16);
                    }

                    if (Controller.enemiesKilled >= 150 && !Controller.droppedItems.Contains(17) && !isTriumph && chests.Count == 0)
                    {
                        Chest chest = new Chest(position + new Vector2(100, 100), 17);
                        chest.LoadContent(Content);
                        chests.Add(chest);
                        Controller.droppedItems.Add(17);
                    }

                    // enemiesHitWithWand is read from Controller; Node never raises it.
                    if (Controller.enemiesHitWithWand >= 100 && !Controller.droppedItems.Contains(9) && !isTriumph && chests.Count == 0)
                    {
                        Chest chest = new Chest(position + new Vector2(100, 100), 9);
                        chest.LoadContent(Content);
                        chests.Add(chest);
                        Controller.droppedItems.Add(9);
                    }

                    // Item 10 is also granted by the deflection check in the projectile loop.
                    // Whichever condition is met first adds it, and the droppedItems test then
                    // stops the other.
                    if (Controller.wispsKilled >= 5 && !Controller.droppedItems.Contains(10) && !isTriumph && chests.Count == 0)
                    {
                        Chest chest = new Chest(position + new Vector2(100, 100), 10);
                        chest.LoadContent(Content);
                        chests.Add(chest);
                        Controller.droppedItems.Add(10);
                    }

                    if (Controller.wizardsKilled >= 5 && !Controller.droppedItems.Contains(19) && !isTriumph && chests.Count == 0)
                    {
                        Chest chest = new Chest(position + new Vector2(100, 100), 19);
                        chest.LoadContent(Content);
                        chests.Add(chest);
                        Controller.droppedItems.Add(19);
                    }

                    // Kill thresholds of 1 mean these chests become due with the first helmet or
                    // damocles killed, as soon as a room has no chest.
                    if (Controller.helmetsKilled >= 1 && !Controller.droppedItems.Contains(4) && !isTriumph && chests.Count == 0)
                    {
                        Chest chest = new Chest(position + new Vector2(100, 100), 4);
                        chest.LoadContent(Content);
                        chests.Add(chest);
                        Controller.droppedItems.Add(4);
                    }

                    if (Controller.damoclesKilled >= 1 && !Controller.droppedItems.Contains(11) && !isTriumph && chests.Count == 0)
                    {
                        Chest chest = new Chest(position + new Vector2(100, 100), 11);
                        chest.LoadContent(Content);
                        chests.Add(chest);
                        Controller.droppedItems.Add(11);
                    }

                    if (Controller.damoclesKilled >= 10 && !Controller.droppedItems.Contains(8) && !isTriumph && chests.Count == 0)
                    {
                        Chest chest = new Chest(position + new Vector2(100, 100), 8);
                        chest.LoadContent(Content);
                        chests.Add(chest);
                        Controller.droppedItems.Add(8);
                    }

                    if (Controller.invisiblesKilled >= 5 && !Controller.droppedItems.Contains(18) && !isTriumph && chests.Count == 0)
                    {
                        Chest chest = new Chest(position + new Vector2(100, 100), 18);
                        chest.LoadContent(Content);
                        chests.Add(chest);
                        Controller.droppedItems.Add(18);
                    }
                }
            }

            #endregion

            #region Explore Node

            // The room counts as entered once the player's rectangle overlaps its 200-by-200 area,
            // including the wall band.
            if (Guy.Rectangle.Intersects(new Rectangle((int)position.X, (int)position.Y, 200, 200)))
            {
                // Runs only on the first entry, because isExplored is set below on the same frame.
                if (!isExplored)
                {
                    // Enemies are built before danger++, so this room uses the current level. For
                    // example, at danger 6 it gets the danger-6 group and the next new room uses
                    // 7.
                    CreateEnemies(Content);
                    Controller.danger++;
                    // Neighbours are created only here, so rooms appear only beside rooms the
                    // player has entered. New rooms are appended to the Nodes list passed in.
                    GenerateAdjacentNodes(Nodes, Content);
                    Controller.roomsExplored++;
                    Controller.roomsWithoutAttacking++;

                    // Counts consecutive first entries made at exactly 1 health; any entry at
                    // other health resets the count to 0.
                    if (Guy.Health == 1)
                        Controller.roomsWithOneHealth++;

                    else
                        Controller.roomsWithOneHealth = 0;

                    // The room milestones again run in priority order and add a chest only to a
                    // room that has none.
                    if (Controller.roomsWithoutAttacking >= 10 && !Controller.droppedItems.Contains(15) && !isTriumph && chests.Count == 0)
                    {
                        Chest chest = new Chest(position + new Vector2(100, 100), 15);
                        chest.LoadContent(Content);
                        chests.Add(chest);
                        Controller.droppedItems.Add(15);
                    }

                    // roomsExplored rises by one per new room, so item 5 is due from the second
                    // explored room on and goes to the first such room without a chest.
                    if (Controller.roomsExplored >= 2 && !Controller.droppedItems.Contains(5) && !isTriumph && chests.Count == 0)
                    {
                        Chest chest = new Chest(position + new Vector2(100, 100), 5);
                        chest.LoadContent(Content);
                        chests.Add(chest);
                        Controller.droppedItems.Add(5);
                    }

                    if (Controller.roomsExplored >= 71 && !Controller.droppedItems.Contains(7) && !isTriumph && chests.Count == 0)
                    {
                        Chest chest = new Chest(position + new Vector2(100, 100), 7);
                        chest.LoadContent(Content);
                        chests.Add(chest);
                        Controller.droppedItems.Add(7);
                    }

                    // Needs 13 consecutive entries at 1 health, because the reset above clears any
                    // shorter run.
                    if (Controller.roomsWithOneHealth >= 13 && !Controller.droppedItems.Contains(13) && !isTriumph && chests.Count == 0)
                    {
                        Chest chest = new Chest(position + new Vector2(100, 100), 13);
                        chest.LoadContent(Content);
                        this.chests.Add(chest);
                        Controller.droppedItems.Add(13);
                    }

                    // distanceFromTriumph is read from Controller; Node never sets it.
                    if (Controller.distanceFromTriumph >= 66 && !Controller.droppedItems.Contains(1) && !isTriumph && chests.Count == 0)
                    {
                        Chest chest = new Chest(position + new Vector2(100, 100), 1);
                        chest.LoadContent(Content);
                        this.chests.Add(chest);
                        Controller.droppedItems.Add(1);
                    }
                }

                // Set on every frame of overlap, though only the first one matters.
                isExplored = true;
            }

            #endregion
        }

        /// <summary>
        /// Creates a room on each open side whose cell is still empty; closed sides and occupied
        /// cells are skipped. Each new room is added to Nodes before the next one is built, so
        /// later constructors in this call see it.
        /// </summary>
        public void GenerateAdjacentNodes(List<Node> Nodes, ContentManager Content)
        {
            // A flag stays true while its cell holds no room.
            bool _up = true, _down = true, _right = true, _left = true;

            for (int i = 0; i < Nodes.Count; i++)
            {
                if (Nodes[i].Position == position + new Vector2(0, -200))
                    _up = false;

                if (Nodes[i].Position == position + new Vector2(200, 0))
                    _right = false;

                if (Nodes[i].Position == position + new Vector2(0, 200))
                    _down = false;

                if (Nodes[i].Position == position + new Vector2(-200, 0))
                    _left = false;
            }

            // When this room is in Nodes, the new room finds it below and copies upOpen (true
            // here) into its down side, so the doorway is open from both rooms. Only the new room
            // records the link; this room's adjacentNodes list is not changed.
            if (upOpen && _up)
            {
                Node newNode = new Node(Nodes, Content, position + new Vector2(0, -200));
                // LoadContent runs right after construction, when isTriumph is already settled,
                // and never as the first room.
                newNode.LoadContent(Content, false);
                Nodes.Add(newNode);
            }

            if (rightOpen && _right)
            {
                Node newNode = new Node(Nodes, Content, position + new Vector2(200, 0));
                newNode.LoadContent(Content, false);
                Nodes.Add(newNode);
            }

            if (downOpen && _down)
            {
                Node newNode = new Node(Nodes, Content, position + new Vector2(0, 200));
                newNode.LoadContent(Content, false);
                Nodes.Add(newNode);
            }

            if (leftOpen && _left)
            {
                Node newNode = new Node(Nodes, Content, position + new Vector2(-200, 0));
                newNode.LoadContent(Content, false);
                Nodes.Add(newNode);
            }
        }

        /// <summary>
        /// Draws the background, chests, projectiles, enemies if asked, rocks, and then the four
        /// wall and roof pieces.
        /// </summary>
        public void Draw(SpriteBatch SpriteBatch, bool DrawEnemies, Controller Controller)
        {
            // Both the placement offset and the texture origin are (100, 100), so every rotation
            // below turns around the room's centre.
            Vector2 origin = new Vector2(100);

            // The background is drawn unrotated from the room corner at layer depth 0.2; the walls
            // below use 0.1 and the roofs -0.1.
            Controller.Draw(SpriteBatch, bg, position, null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0.2f);

            for (int i = 0; i < chests.Count; i++)
            {
                chests[i].Draw(SpriteBatch, Controller);
            }

            for (int i = 0; i < projectiles.Count; i++)
            {
                projectiles[i].Draw(SpriteBatch, Controller);
            }

            // Lets the caller draw the room while leaving its enemies out.
            if (DrawEnemies)
            {
                for (int i = 0; i < enemies.Count; i++)
                {
                    enemies[i].Draw(SpriteBatch, Controller);
                }
            }

            for (int i = 0; i < sprites.Count; i++)
            {
                sprites[i].Draw(SpriteBatch);
            }

            // Rotation 0 is the up side, so the unrotated textures form the top edge and the later
            // rotations carry that edge around to the other sides.
            if (upOpen)
            {
                Controller.Draw(SpriteBatch, wallOpen, position + origin, null, Color.White, 0, new Vector2(100, 100), 1f, SpriteEffects.None, .1f);
                Controller.Draw(SpriteBatch, roofOpen, position + origin, null, Color.White, 0, new Vector2(100, 100), 1f, SpriteEffects.None, -.1f);
            }

            else
            {
                Controller.Draw(SpriteBatch, wallClosed, position + origin, null, Color.White, 0, new Vector2(100, 100), 1f, SpriteEffects.None, .1f);
                Controller.Draw(SpriteBatch, roofClosed, position + origin, null, Color.White, 0, new Vector2(100, 100), 1f, SpriteEffects.None, -.1f);
            }

            // A positive rotation turns clockwise on a y-down screen, so 90 degrees moves the
            // top-edge art onto the right edge.
            if (rightOpen)
            {
                Controller.Draw(SpriteBatch, wallOpen, position + origin, null, Color.White, MathHelper.ToRadians(90), new Vector2(100, 100), 1f, SpriteEffects.None, .1f);
                Controller.Draw(SpriteBatch, roofOpen, position + origin, null, Color.White, MathHelper.ToRadians(90), new Vector2(100, 100), 1f, SpriteEffects.None, -.1f);
            }

            else
            {
                Controller.Draw(SpriteBatch, wallClosed, position + origin, null, Color.White, MathHelper.ToRadians(90), new Vector2(100, 100), 1f, SpriteEffects.None, .1f);
                Controller.Draw(SpriteBatch, roofClosed, position + origin, null, Color.White, MathHelper.ToRadians(90), new Vector2(100, 100), 1f, SpriteEffects.None, -.1f);
            }

            // 180 degrees puts the top-edge art on the bottom edge.
            if (downOpen)
            {
                Controller.Draw(SpriteBatch, wallOpen, position + origin, null, Color.White, MathHelper.ToRadians(180), new Vector2(100, 100), 1f, SpriteEffects.None, .1f);
                Controller.Draw(SpriteBatch, roofOpen, position + origin, null, Color.White, MathHelper.ToRadians(180), new Vector2(100, 100), 1f, SpriteEffects.None, -.1f);
            }

            else
            {
                Controller.Draw(SpriteBatch, wallClosed, position + origin, null, Color.White, MathHelper.ToRadians(180), new Vector2(100, 100), 1f, SpriteEffects.None, .1f);
                Controller.Draw(SpriteBatch, roofClosed, position + origin, null, Color.White, MathHelper.ToRadians(180), new Vector2(100, 100), 1f, SpriteEffects.None, -.1f);
            }

            // 270 degrees puts the top-edge art on the left edge.
            if (leftOpen)
            {
                Controller.Draw(SpriteBatch, wallOpen, position + origin, null, Color.White, MathHelper.ToRadians(270), new Vector2(100, 100), 1f, SpriteEffects.None, .1f);
                Controller.Draw(SpriteBatch, roofOpen, position + origin, null, Color.White, MathHelper.ToRadians(270), new Vector2(100, 100), 1f, SpriteEffects.None, -.1f);
            }

            else
            {
                Controller.Draw(SpriteBatch, wallClosed, position + origin, null, Color.White, MathHelper.ToRadians(270), new Vector2(100, 100), 1f, SpriteEffects.None, .1f);
                Controller.Draw(SpriteBatch, roofClosed, position + origin, null, Color.White, MathHelper.ToRadians(270), new Vector2(100, 100), 1f, SpriteEffects.None, -.1f);
            }
        }

        /// <summary>
        /// Lets code outside the room add a projectile, which Update then updates each frame and
        /// removes once inactive.
        /// </summary>
        public void AddProjectile(Projectile Projectile)
        {
            projectiles.Add(Projectile);
        }
    }
}
