/*
 * Drives a whole GameSession against its fake server and checks what the screens show: guest login
 * must land in the hall showing the role the server created, and a newer server version must lead
 * through the update prompt to a downloaded package.
 */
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
                // Assert.Single both returns the role and proves that login created exactly one.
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

        [Fact]
        public void UpdateNowDownloadsTheNewPackage()
        {
            // The server reports a version the client lacks, which makes the loading panel offer
            // an update.
            using (var game = new GameSession(s => s.Version = "9.0.0"))
            {
                game.WaitFor(() => game.Shown("LoadingPanel/DownBegin/ModelYN/ButtonYes"), "the update prompt");
                // The prompt shows the package size, here one megabyte.
                Assert.Contains("(1M)", game.TextAt("LoadingPanel/DownBegin/Text"));
                game.Do("click LoadingPanel/DownBegin/ModelYN/ButtonYes");
                game.WaitFor(() => game.Shown("NoticePanel/Button") && game.TextAt("NoticePanel/Text") == "立即安装", "the install notice");
                // The file saved under the data path must be exactly 1024 * 1024 bytes, the size
                // the prompt announced.
                Assert.Equal(1024 * 1024, new System.IO.FileInfo(LuaFramework.Util.DataPath + GameServer.Server.PackageName).Length);
            }
        }
    }
}
