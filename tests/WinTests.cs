/*
 * Plays the triumph room through to its end. The triumph room is put one room right of the start,
 * the player is walked to a spot under its single enemy, and that enemy is checked to stay
 * harmless until item 19 has been held without a break. Then the test swings until the enemy is
 * inactive and checks that item 3 and the found message arrive.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace TTOG.Tests
{
    public class WinTests
    {
        [Fact]
        public void CrystalWakesTheHeartWhoseDeathDropsItsChest()
        {
            using (Play play = new Play(1))
            {
                // The triumph room goes one grid step right of the start room, which puts it at
                // world position (200, 0), so x 250 and x 300 lie inside it.
                Controller.triumph = new Vector2(1, 0);
                play.Step(1);
                // Below the Heart, out of its touch but in the sword's reach, facing up.
                play.WalkTo(new Vector2(250, 100));
                play.WalkTo(new Vector2(250, 116));
                play.WalkTo(new Vector2(300, 116));
                play.Step(1, Keys.Up);
                Enemy heart = Assert.IsType<HeartofDarkness>(Assert.Single(play.Room.Enemies));
                // A large health pool lets the player take hits for hundreds of frames, so any
                // later drop below 1000 shows he was attacked.
                play.Guy.Health = 1000;

                // It sleeps until the crystal has been held 150 frames in a row.
                play.Step(300);
                Controller.collectedItems.Add(19);
                play.Step(100);
                // Removing the item after 100 frames breaks the run, so the next 100 frames with
                // no item must leave health untouched.
                Controller.collectedItems.Remove(19);
                play.Step(100);
                Assert.Equal(1000, play.Guy.Health);
                Controller.collectedItems.Add(19);
                // 800 frames is well past the 150 needed, and a second enemy now shares the room.
                play.Step(800);
                Assert.True(play.Guy.Health < 1000);
                Assert.Equal(2, play.Room.Enemies.Count);

                // Z is pressed only on even frames, so each swing is a fresh press, and the
                // 3000-frame cap ends the loop even if the Heart never dies.
                for (int f = 0; f < 3000 && heart.IsActive; f++)
                    play.Step(1, f % 2 == 0 ? new[] { Keys.Z } : new Keys[0]);
                Assert.False(heart.IsActive);
                // Stepping up and then waiting gives the player time to reach and collect what the
                // Heart leaves.
                play.Step(8, Keys.Up);
                play.Step(60);
                Assert.Contains(3, Controller.collectedItems);
                Assert.Contains("Found the Heart of Darkness!", play.Game.Messages);
            }
        }
    }
}
