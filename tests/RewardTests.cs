/*
 * Checks item rewards through the running game: which event drops which chest item, when a chest
 * pays out, and what held items do to stats, speed, health and sight. Counters such as
 * enemiesKilled or projectilesDeflected are set one short of a mark, so a single kill or
 * deflection triggers the drop.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace TTOG.Tests
{
    public class RewardTests
    {
        [Fact]
        public void ChestAtItsMarkStrikesThenGivesItsItem()
        {
            using (Play play = new Play(1))
            {
                play.Step(1);
                // The slime becomes the 20th kill, which drops item 12.
                Controller.enemiesKilled = 19;
                play.Spawn<Slime>(play.Guy.Position + new Vector2(0, 10));
                play.Swing();
                Assert.Contains(12, Controller.droppedItems);

                // The chest stands at the room's centre, under the player, but opens only once the
                // lightning has struck.
                play.Step(40);
                // 46 frames after the swing, the chest has not opened yet; by 66 it has.
                Assert.DoesNotContain(12, Controller.collectedItems);
                play.Step(20);
                Assert.Contains(12, Controller.collectedItems);
                Assert.Contains("Found the Wand of Elysium!", play.Game.Messages);
            }
        }

        [Fact]
        public void EachItemDropsOnlyOncePerGame()
        {
            using (Play play = new Play(1))
            {
                play.Step(1);
                play.Guy.Health = 1;
                play.Step(100);
                // Exactly one 6 in each list after 100 frames at 1 health, so the drop never
                // repeats.
                Assert.Single(Controller.droppedItems, 6);
                Assert.Single(Controller.collectedItems, 6);
                Assert.Contains("Found the Hermes Shoes!", play.Game.Messages);
            }
        }

        [Fact]
        public void HeldItemsSetAttackDefenceReachAndSpeed()
        {
            using (Play play = new Play(1))
            {
                play.Step(1);
                Assert.Equal((1, 1, 24f), (play.Guy.Attack, play.Guy.Defense, play.Guy.AttackRadius));
                play.Step(10, Keys.Right);
                // Ten frames of Right from x 100 reach 110, one pixel a frame.
                Assert.Equal(110, play.Guy.Position.X);

                Controller.collectedItems.AddRange(new[] { 4, 11, 9 });
                // One frame without keys lets the stats follow the added items.
                play.Step(1);
                Assert.Equal((2, 2, 32f), (play.Guy.Attack, play.Guy.Defense, play.Guy.AttackRadius));
                Controller.collectedItems.AddRange(new[] { 8, 7, 6 });
                play.Step(10, Keys.Left);
                Assert.Equal((3, 3), (play.Guy.Attack, play.Guy.Defense));
                // Ten frames of Left now cover 15 pixels, 110 to 95: 1.5 a frame.
                Assert.Equal(95, play.Guy.Position.X);
            }
        }

        [Fact]
        public void LanternAndGloomApplyWhenOpened()
        {
            using (Play play = new Play(1))
            {
                play.Step(1);
                // The deflection in the coming swing is the tenth.
                Controller.projectilesDeflected = 9;
                Controller.droppedItems.Add(14);
                play.Shoot(play.Guy.Position + new Vector2(0, 9), Vector2.Zero, 2);
                play.Swing();
                play.Step(60);
                Assert.Contains("Found the Lantern!", play.Game.Messages);
                // 8 health, above the starting 6, once the lantern is opened.
                Assert.Equal(8, play.Guy.Health);
            }

            using (Play play = new Play(1))
            {
                play.Step(1);
                Controller.danger = 0;
                // With danger 0 the next room is empty, so walking into it passes a room without
                // attacking.
                Controller.roomsWithoutAttacking = 9;
                play.WalkTo(new Vector2(300, 100));
                Assert.Contains("Found Gloom, the darkness approaches...", play.Game.Messages);
                Assert.Equal(11, Controller.danger);
            }
        }

        [Fact]
        public void SightShowsInvisibleSlimesAndBaneLetsWispsBeHurt()
        {
            using (Play play = new Play(1))
            {
                Color slime = new Color(0xa0, 0xe0, 0xe0);
                play.Step(1);
                play.Spawn<InvisibleSlime>(new Vector2(50, 150));
                play.Look();
                // Without item 18, at most 1000 pixels show the slime's colour; with it, at least
                // 3000 do.
                Assert.InRange(play.Screen(new Rectangle(0, 0, 600, 600)).Count(c => c == slime), 1, 1000);
                Controller.collectedItems.Add(18);
                play.Look();
                Assert.InRange(play.Screen(new Rectangle(0, 0, 600, 600)).Count(c => c == slime), 3000, 10000);

                Wisp wisp = play.Spawn<Wisp>(play.Guy.Position + new Vector2(0, 16));
                play.Swing();
                // Without item 14 the swing leaves the wisp at 6; with it, the next swing takes it
                // to 5.
                Assert.Equal(6, Play.HealthOf(wisp));
                Controller.collectedItems.Add(14);
                play.Swing();
                Assert.Equal(5, Play.HealthOf(wisp));
            }
        }
    }
}
