using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace TTOG.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsInTheOpenStartRoomWithNoEnemies()
        {
            using (Play play = new Play(1))
            {
                Assert.Equal(0, Controller.danger);
                play.Step(1);

                Node start = play.Game.Nodes[0];
                Assert.Equal(Vector2.Zero, start.Position);
                Assert.True(start.UpOpen && start.RightOpen && start.DownOpen && start.LeftOpen);
                Assert.Empty(start.Enemies);
                Assert.Equal(new Vector2(100, 100), play.Guy.Position);
                Assert.Equal(0, Controller.nodeIndex);
                Assert.Equal(1, Controller.danger);
                Assert.Equal(5, play.Game.Nodes.Count);
            }
        }
    }
}
