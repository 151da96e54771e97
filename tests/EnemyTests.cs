/*
 * Drives each enemy kind through the running game with scripted key presses. Results are read from
 * the kill counters and from the enemies' private health and position, fetched by reflection. Hunt
 * is a small per-frame autopilot that turns toward the target, closes in, swings and backs off.
 * Every case builds its own Play, whose Controller constructor clears the static counters. Each
 * first steps one frame, which loads the start room and player before anything is spawned.
 */
using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace TTOG.Tests
{
    public class EnemyTests
    {
        /// <summary>
        /// Indexed by the player's Direction: 0 up, 1 right, 2 down, 3 left. Hunt's facing uses the
        /// same numbering.
        /// </summary>
        static readonly Keys[] arrows = { Keys.Up, Keys.Right, Keys.Down, Keys.Left };

        /// <summary>
        /// Swings when the enemy is in front, near or in line, backs off while hurt, and else
        /// walks at it.
        /// </summary>
        static void Hunt(Play Play, Enemy Target, int Frames)
        {
            for (int f = 0; f < Frames && Target.IsActive; f++)
            {
                Vector2 way = Play.Where(Target) - Play.Guy.Position;
                int facing = Math.Abs(way.X) > Math.Abs(way.Y) ? (way.X > 0 ? 1 : 3) : (way.Y > 0 ? 2 : 0);
                int direction = Play.Guy.Direction;
                // Ahead is the target's distance along the facing: way.Y for down, -way.Y for up,
                // way.X for right and -way.X for left. Facing down with way (3, 10) gives ahead 10
                // and aside 3, so the swing branch is taken.
                float ahead = direction % 2 == 0 ? way.Y * (direction - 1) : way.X * (2 - direction);
                float aside = Math.Abs(direction % 2 == 0 ? way.X : way.Y);
                // While hurt, the player steps directly away from the target. Z is held only on
                // even frames, so it is let go between presses.
                if (Play.Guy.HurtTimer > 0)
                    Play.Step(1, arrows[(facing + 2) % 4]);
                else if (ahead > 0 && (way.Length() < 22 || aside < 4))
                    Play.Step(1, f % 2 == 0 ? new[] { Keys.Z } : new Keys[0]);
                else
                    Play.Step(1, arrows[facing]);
            }
        }

        [Theory]
        [InlineData(typeof(Slime))]
        [InlineData(typeof(BlackSlime))]
        [InlineData(typeof(InvisibleSlime))]
        [InlineData(typeof(Eye))]
        [InlineData(typeof(Skull))]
        [InlineData(typeof(Helmet))]
        [InlineData(typeof(Cactus))]
        [InlineData(typeof(Damocles))]
        [InlineData(typeof(Wizard))]
        [InlineData(typeof(Wisp))]
        public void EachKindFallsToSwordAndWandAndIsCountedByKind(Type Kind)
        {
            using (Play play = new Play(1))
            {
                play.Step(1);
                play.Guy.Health = 1000;
                // Item 17 is the three-bolt wand from FightTests, and 14 is what a wisp needs
                // before a swing hurts it in RewardTests. Health 1000 keeps contact hits over 3000
                // frames from ending the run first.
                Controller.collectedItems.AddRange(new[] { 17, 14 });
                Enemy enemy = play.Spawn(Kind, new Vector2(150, 60));

                Hunt(play, enemy, 3000);
                Assert.False(enemy.IsActive);
                Assert.DoesNotContain(enemy, play.Room.Enemies);
                // Exactly one kill, and only the counter for the spawned kind may move.
                Assert.Equal(1, Controller.enemiesKilled);
                Assert.Equal(Kind == typeof(Helmet) ? 1 : 0, Controller.helmetsKilled);
                Assert.Equal(Kind == typeof(InvisibleSlime) ? 1 : 0, Controller.invisiblesKilled);
                Assert.Equal(Kind == typeof(Damocles) ? 1 : 0, Controller.damoclesKilled);
                Assert.Equal(Kind == typeof(Wizard) ? 1 : 0, Controller.wizardsKilled);
                Assert.Equal(Kind == typeof(Wisp) ? 1 : 0, Controller.wispsKilled);
            }
        }

        [Fact]
        public void HelmetIsKnockedBackUnhurtBySword()
        {
            using (Play play = new Play(1))
            {
                play.Step(1);
                Helmet helmet = play.Spawn<Helmet>(play.Guy.Position + new Vector2(0, 14));
                play.Swing();
                // Still 5 health after the swing, yet pushed from 14 to more than 20 pixels below
                // the player.
                Assert.Equal(5, Play.HealthOf(helmet));
                Assert.True(Play.Where(helmet).Y > play.Guy.Position.Y + 20);
            }
        }

        [Fact]
        public void EyeStopsWhenThePlayerIsInItsSight()
        {
            using (Play play = new Play(1))
            {
                play.Step(1);
                // It faces right, at the player, and sees from its second frame on.
                Eye eye = play.Spawn<Eye>(play.Guy.Position - new Vector2(40, 0));
                play.Step(1);
                Vector2 at = Play.Where(eye);
                play.Step(1);
                Assert.Equal(at, Play.Where(eye));
            }
        }

        [Fact]
        public void SkullBouncesOffTheBlockInTheTriumphRoomOnBothAxes()
        {
            using (Play play = new Play(1))
            {
                // Set after new Play, because the Controller constructor picks a random triumph.
                // (1, 0) is the room right of the start room, where the block stands.
                Controller.triumph = new Vector2(1, 0);
                play.Step(1);
                play.WalkTo(new Vector2(250, 100));
                // Heading down and right, into the left face of the block at x 290 to 310.
                Skull skull = play.Spawn<Skull>(new Vector2(270, 80));
                // The private velocity is forced to (1, 1) so the heading is known.
                typeof(Skull).GetField("velocity", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(skull, new Vector2(1, 1));
                play.Step(100);
                Vector2 before = Play.Where(skull);
                play.Step(10);
                Vector2 after = Play.Where(skull);
                // After 100 frames of bouncing, it must still move on both axes rather than
                // sticking to the block.
                Assert.True(after.X != before.X && after.Y != before.Y);
            }
        }

        [Theory]
        [InlineData(typeof(Slime))]
        [InlineData(typeof(BlackSlime))]
        [InlineData(typeof(InvisibleSlime))]
        [InlineData(typeof(Wisp))]
        public void ChasersComeToRestOnAStillPlayer(Type Kind)
        {
            using (Play play = new Play(1))
            {
                play.Step(1);
                play.Guy.Health = 1000;
                Enemy enemy = play.Spawn(Kind, play.Guy.Position + new Vector2(0, 16));
                play.Step(200);
                // Spawned 16 below, each chaser must sit exactly on the idle player within 200
                // frames.
                Assert.Equal(play.Guy.Position, Play.Where(enemy));
            }
        }
    }
}
