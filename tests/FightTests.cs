/*
 * Checks the fight rules against the running game: what one swing reaches, deflection of shots,
 * wand bolt counts and cooldown, contact grace, the damage formula and the revive. Targets are
 * placed just below the player, which counts as in front from the first frame. Results are read
 * from the shared Controller counters and from the player's Health, which the asserts here put at
 * 6 before any hit.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace TTOG.Tests
{
    public class FightTests
    {
        /// <summary>
        /// Ten pixels below is in front of the player and well inside the 24-pixel sword reach that
        /// RewardTests reads.
        /// </summary>
        static readonly Vector2 below = new Vector2(0, 10);

        /// <summary>
        /// An enemy shot of the given power, laid on the player, and the frames it takes to land.
        /// </summary>
        static void ShootThePlayer(Play Play, int Power)
        {
            Play.Shoot(Play.Guy.Position + new Vector2(0, 4), Vector2.Zero, Power);
            Play.Step(5);
        }

        [Fact]
        public void OneSwingHurtsOneEnemyInFrontWithinReach()
        {
            using (Play play = new Play(1))
            {
                play.Step(1);
                Vector2 at = play.Guy.Position;
                // Near is 10 pixels away and alsoNear about 16.5, at (4, 16). Both are in reach,
                // so the first swing taking only near shows that a swing hurts one enemy.
                Slime near = play.Spawn<Slime>(at + below), alsoNear = play.Spawn<Slime>(at + new Vector2(4, 16));
                Slime behind = play.Spawn<Slime>(at - new Vector2(0, 12)), far = play.Spawn<Slime>(at + new Vector2(0, 30));

                play.Swing();
                Assert.False(near.IsActive);
                Assert.True(alsoNear.IsActive);
                play.Swing();
                Assert.False(alsoNear.IsActive);
                play.Swing();
                // Behind is not in front, and far at 30 pixels is past the 24-pixel reach. The
                // third swing therefore hits nothing, and the kill count stays at 2.
                Assert.True(behind.IsActive && far.IsActive);
                Assert.Equal(2, Controller.enemiesKilled);
            }
        }

        [Theory]
        [InlineData(typeof(BlackSlime))]
        [InlineData(typeof(InvisibleSlime))]
        [InlineData(typeof(Eye))]
        [InlineData(typeof(Skull))]
        public void SwingHurtsEachKindInFront(Type Kind)
        {
            using (Play play = new Play(1))
            {
                play.Step(1);
                Enemy enemy = play.Spawn(Kind, play.Guy.Position + below);
                int health = Play.HealthOf(enemy);
                play.Swing();
                Assert.True(Play.HealthOf(enemy) < health);
            }
        }

        [Fact]
        public void OneSwingDeflectsOneEnemyShotInFront()
        {
            using (Play play = new Play(1))
            {
                play.Step(1);
                Projectile first = play.Shoot(play.Guy.Position + new Vector2(0, 9), Vector2.Zero, 2);
                Projectile second = play.Shoot(play.Guy.Position + new Vector2(2, 9), Vector2.Zero, 2);

                play.Swing();
                Assert.False(first.IsActive);
                Assert.True(second.IsActive);
                Assert.Equal(1, Controller.projectilesDeflected);
                play.Swing();
                Assert.Equal(2, Controller.projectilesDeflected);
                // Health still 6, so neither shot got through.
                Assert.Equal(6, play.Guy.Health);
            }
        }

        [Theory]
        [InlineData(12, 1)]
        [InlineData(16, 2)]
        [InlineData(17, 3)]
        public void WandsFireTheirBoltsAtMostOnceASecond(int Wand, int Bolts)
        {
            using (Play play = new Play(1))
            {
                play.Step(1);
                Controller.collectedItems.Add(Wand);
                // The side bolts spread one pixel for every two they fall.
                foreach (int x in new[] { -23, 0, 23 })
                    play.Spawn<Cactus>(play.Guy.Position + new Vector2(x, 50));

                play.Swing();
                play.Step(40);
                Assert.Equal(Bolts, Controller.enemiesHitWithWand);
                // A swing takes six frames, so this second swing starts 46 frames after the first
                // and fires nothing. The third starts at 92, past the cooldown, and doubles the
                // count.
                play.Swing();
                play.Step(40);
                Assert.Equal(Bolts, Controller.enemiesHitWithWand);
                play.Swing();
                play.Step(40);
                Assert.Equal(2 * Bolts, Controller.enemiesHitWithWand);
            }
        }

        [Fact]
        public void BoltsDieAtTheRoomsEdge()
        {
            using (Play play = new Play(1))
            {
                Color bolt = new Color(0xff, 0x80, 0x00);
                play.Step(1);
                Controller.collectedItems.Add(12);
                play.Step(1, Keys.Right);
                // One frame of Right turns the player toward the right doorway before Z fires.
                play.Step(1, Keys.Z);
                play.Step(9);
                play.Look();
                Assert.Contains(bolt, play.Screen(new Rectangle(0, 0, 600, 600)));
                // At three pixels a frame it would stand in the right doorway by now.
                play.Step(19);
                play.Look();
                Assert.DoesNotContain(bolt, play.Screen(new Rectangle(0, 0, 600, 600)));
            }
        }

        [Fact]
        public void ContactCostsHealthThenGivesSixtyFramesOfGrace()
        {
            using (Play play = new Play(1))
            {
                play.Step(1);
                play.Spawn<Cactus>(play.Guy.Position + new Vector2(0, 4));
                play.Step(1);
                // The first touching frame takes health from 6 to 5. The cactus stays in contact,
                // and the next loss comes only 60 frames later.
                Assert.Equal(5, play.Guy.Health);
                play.Step(58);
                Assert.Equal(5, play.Guy.Health);
                play.Step(2);
                Assert.Equal(4, play.Guy.Health);
            }
        }

        [Fact]
        public void DamageIsPowerOverDefenceRoundedUp()
        {
            using (Play play = new Play(1))
            {
                play.Step(1);
                Controller.collectedItems.Add(11);
                ShootThePlayer(play, 3);
                // Losing 2 of 6 is power 3 over a defence of 2, rounded up.
                Assert.Equal(4, play.Guy.Health);

                Controller.collectedItems.Add(7);
                // Waits out the grace frames from the first hit.
                play.Step(60);
                ShootThePlayer(play, 1);
                // Power 1 still costs a whole point, since any fraction rounds up.
                Assert.Equal(3, play.Guy.Health);
            }
        }

        [Fact]
        public void HaloRevivesOnceThenThePlayerFallsAndStops()
        {
            using (Play play = new Play(1))
            {
                play.Step(1);
                Controller.collectedItems.Add(13);
                // This shot would take all 6 health; instead the player comes back at 6 and stays
                // active.
                ShootThePlayer(play, 6);
                Assert.Equal(6, play.Guy.Health);
                Assert.True(play.Guy.IsActive);

                play.Step(60);
                ShootThePlayer(play, 6);
                Assert.False(play.Guy.IsActive);
                Vector2 fallen = play.Guy.Position;
                // Twenty frames of Left leave the fallen player where it lay.
                play.Step(20, Keys.Left);
                Assert.Equal(fallen, play.Guy.Position);
            }
        }
    }
}
