/*
 * Reads pixels from the drawn back buffer to check the message, map and compass overlays, and
 * scans the source files for sound names. Each check calls Look first, since only Look draws a
 * frame.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using Xunit;

namespace TTOG.Tests
{
    public class ScreenTests
    {
        static Color At(Play Play, int X, int Y)
        {
            return Play.Screen(new Rectangle(X, Y, 1, 1))[0];
        }

        /// <summary>
        /// Danger 0 leaves the next room empty, where the Map chest drops on the second room.
        /// </summary>
        static void OpenTheMapChest(Play Play)
        {
            Play.Step(1);
            Controller.danger = 0;
            Play.WalkTo(new Vector2(300, 100));
            Play.Look();
        }

        [Fact]
        public void MessagesShowForAWhileBesideTheHealth()
        {
            using (Play play = new Play(1))
            {
                OpenTheMapChest(play);
                Assert.Equal(new[] { "Found the Map!" }, play.Game.Messages);
                // With one message, Controller draws it at y 600 - 28 = 572; the health text
                // starts at (8, 4).
                Rectangle messageLine = new Rectangle(0, 572, 300, 28), healthLine = new Rectangle(0, 0, 150, 28);
                Assert.Contains(Color.White, play.Screen(messageLine));
                Assert.Contains(Color.White, play.Screen(healthLine));

                // 180 frames is the message lifetime, after which Update drops it.
                play.Step(180);
                play.Look();
                Assert.Empty(play.Game.Messages);
                Assert.DoesNotContain(Color.White, play.Screen(messageLine));
            }
        }

        [Fact]
        public void MapShowsExploredRoomsAndCompassPointsToTriumph()
        {
            using (Play play = new Play(1))
            {
                // Forty rooms due right, so the needle should lie along +x.
                Controller.triumph = new Vector2(40, 0);
                play.Look();
                Assert.NotEqual(Color.Yellow, At(play, 539, 67));

                // Eight pixels a room about (536, 64), the player's room yellow.
                OpenTheMapChest(play);
                Assert.Contains(5, Controller.collectedItems);
                // A square is 7 pixels, so the player's cell spans 536 to 542 and the start room's
                // cell, one to the left, spans 528 to 534. The unexplored cells right and above
                // stay unlit.
                Assert.Equal(Color.Yellow, At(play, 539, 67));
                Assert.Equal(Color.LightGray, At(play, 531, 67));
                Assert.NotEqual(Color.LightGray, At(play, 547, 67));
                Assert.NotEqual(Color.LightGray, At(play, 539, 59));

                // The needle reaches 30 pixels from (560, 560) toward the triumph room.
                Controller.collectedItems.Add(1);
                play.Look();
                // With the triumph room due right, (580, 560) is the needle's tip, past the white
                // square that reaches 4 pixels from the centre.
                Assert.Equal(Color.Red, At(play, 580, 560));
                Controller.triumph = new Vector2(1, 40);
                play.Look();
                // Triumph (1, 40) lies almost straight down, so the needle turns to (560, 580).
                Assert.Equal(Color.Red, At(play, 560, 580));
                Assert.NotEqual(Color.Red, At(play, 580, 560));
            }
        }

        [Fact]
        public void EverySoundTheCodeNamesPlaysAtTheEffectsVolume()
        {
            string src = AppContext.BaseDirectory;
            // Climbs from the test binary's folder until it finds the source tree.
            while (!File.Exists(Path.Combine(src, "src", "Controller.cs")))
                src = Path.GetDirectoryName(src);
            string[] names = Directory.GetFiles(Path.Combine(src, "src"), "*.cs")
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), "SoundDictionary\\[\"(\\w+)\"\\]").Select(m => m.Groups[1].Value))
                .Distinct().ToArray();
            Assert.Equal(19, names.Length);

            using (Play play = new Play(1))
            {
                play.Step(1);
                foreach (string name in names)
                    Assert.True(Controller.SoundDictionary[name].Play(Controller.sfxVolume, 0, 0), name);
            }
        }
    }
}
