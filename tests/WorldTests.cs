/*
 * Checks the world a fresh Play builds: the start room, movement and walls, room changes, spawning
 * on first entry, and the triumph room. The start room has four open doorways and no enemies.
 * Arrow keys move the player one way at a time, walls stop him, and a doorway moves him into the
 * neighbouring room while the camera slides after. Rooms sit 200 units apart, and colours sampled
 * from the drawn screen tell floor from rock.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace TTOG.Tests
{
    public class WorldTests
    {
        // The flat colours of the placeholder floors BG2 (start) and BG0 (triumph), and of the rocks.
        static readonly Color startFloor = new Color(0x28, 0x3a, 0x28), triumphFloor = new Color(0x40, 0x10, 0x10);
        static readonly Color rock = new Color(0x6e, 0x6a, 0x64);

        // No rock reaches below y 168 in a room, nor a wall above y 184.
        static readonly Vector2 bareFloor = new Vector2(60, 176);

        [Fact]
        public void StartsInTheOpenStartRoomWithNoEnemies()
        {
            using (Play play = new Play(1))
            {
                Assert.Equal(0, Controller.danger);
                play.Step(1);
                play.Look();

                Node start = play.Game.Nodes[0];
                Assert.Equal(Vector2.Zero, start.Position);
                Assert.True(start.UpOpen && start.RightOpen && start.DownOpen && start.LeftOpen);
                Assert.Empty(start.Enemies);
                Assert.Equal(new Vector2(100, 100), play.Guy.Position);
                // The start room sits at the origin, so bareFloor needs no room offset here.
                Assert.Equal(startFloor, play.ColourAt(bareFloor));
            }
        }

        [Fact]
        public void ArrowsWalkOneWayAtATimeWallsStopAndDoorwaysLead()
        {
            using (Play play = new Play(1))
            {
                play.Step(1);
                // With all four arrows held only Up moves him, one unit a frame, 100 to 90. The
                // later steps show the order Up, Right, Down, Left: Right then wins for x 110,
                // then Down for y back to 100.
                play.Step(10, Keys.Up, Keys.Right, Keys.Down, Keys.Left);
                Assert.Equal(new Vector2(100, 90), play.Guy.Position);
                play.Step(10, Keys.Right, Keys.Down, Keys.Left);
                Assert.Equal(new Vector2(110, 90), play.Guy.Position);
                play.Step(10, Keys.Down, Keys.Left);
                Assert.Equal(new Vector2(110, 100), play.Guy.Position);

                // Beside the top doorway the wall stops him, in the corner both walls do.
                play.Step(40, Keys.Left);
                play.Step(100, Keys.Up);
                // He starts from (70, 100), and the top wall halts him at y 19. Moving left, the
                // side wall then halts him at x 22.
                Assert.Equal(new Vector2(70, 19), play.Guy.Position);
                play.Step(100, Keys.Left);
                Assert.Equal(new Vector2(22, 19), play.Guy.Position);

                play.WalkTo(new Vector2(100, 19));
                // At x 100 the doorway lets him pass y 19, and 21 frames up carry him into the
                // room at (0, -200).
                play.Step(21, Keys.Up);
                Assert.Equal(new Vector2(0, -200), play.Room.Position);
                play.Step(1);
                // One frame after the switch the camera is still partway between the two rooms,
                // and it settles 20 frames later.
                Assert.InRange(play.Game.Camera.Position.Y, -199, -1);
                play.Step(20);
                Assert.Equal(new Vector2(0, -200), play.Game.Camera.Position);
            }
        }

        [Fact]
        public void FirstEntrySpawnsByDangerRaisesItAndBuildsMatchingRoomsBeyond()
        {
            using (Play play = new Play(1))
            {
                play.Step(1);
                Controller.danger = 15;
                // Danger is set just before first entry to the room right of the start. 110 frames
                // right from x 100 reach x 210, inside it.
                play.Step(110, Keys.Right);

                Node room = play.Room;
                Assert.Equal(new Vector2(200, 0), room.Position);
                Assert.IsType<Helmet>(Assert.Single(room.Enemies));
                Assert.Equal(16, Controller.danger);
                // Entry raises danger from 15 to 16, and the explored count covers the start room
                // plus this one.
                Assert.Equal(2, Controller.roomsExplored);
                play.Step(20);
                play.Look();
                Assert.Contains(rock, play.Screen(new Rectangle(0, 0, 600, 600)));

                // A room beyond each open doorway, and every pair of neighbours agrees on their wall.
                Assert.Equal(room.UpOpen, play.Game.Nodes.Exists(n => n.Position == room.Position + new Vector2(0, -200)));
                Assert.Equal(room.RightOpen, play.Game.Nodes.Exists(n => n.Position == room.Position + new Vector2(200, 0)));
                Assert.Equal(room.DownOpen, play.Game.Nodes.Exists(n => n.Position == room.Position + new Vector2(0, 200)));
                // Checking only right and down neighbours covers each adjacent pair once.
                foreach (Node a in play.Game.Nodes)
                    foreach (Node b in play.Game.Nodes)
                    {
                        if (b.Position == a.Position + new Vector2(200, 0))
                            Assert.Equal(a.RightOpen, b.LeftOpen);
                        if (b.Position == a.Position + new Vector2(0, 200))
                            Assert.Equal(a.DownOpen, b.UpOpen);
                    }
            }
        }

        [Fact]
        public void TriumphRoomHasTheDarkFloorAndOnlyTheHeart()
        {
            using (Play play = new Play(1))
            {
                Controller.triumph = new Vector2(1, 0);
                play.Step(1);
                Controller.danger = 15;
                play.Step(110, Keys.Right);
                play.Step(20);
                play.Look();

                Assert.IsType<HeartofDarkness>(Assert.Single(play.Room.Enemies));
                // ColourAt takes a world point, so bareFloor is offset by this room's position
                // (200, 0).
                Assert.Equal(triumphFloor, play.ColourAt(play.Room.Position + bareFloor));
            }
        }
    }
}
