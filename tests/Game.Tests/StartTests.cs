using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void GuestLoginOpensTheHallWithTheRoleTheServerMade()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                var role = Assert.Single(game.Server.Roles);
                Assert.Equal(role.Name, game.TextAt("MainPanel/ButtonInfo/Text"));
                Assert.Equal(role.Gold.ToString(), game.TextAt("MainPanel/MoneyInfo/Gold/Text"));
                Assert.Equal(role.Money.ToString(), game.TextAt("MainPanel/MoneyInfo/Money/Text"));

                // A second start logs in as the same guest.
                game.Boot();
                game.GuestLogin();
                Assert.Single(game.Server.Roles);
                Assert.Equal(role.Name, game.TextAt("MainPanel/ButtonInfo/Text"));
            }
        }
    }
}
