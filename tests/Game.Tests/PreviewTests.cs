/*
 * Drives the game UI from the main panel into the skin shop, then through the second skin's page
 * to its preview, and checks that a horizontal drag on the preview pages to the next evolution
 * level. The name label, the page dots and the panel's closing are checked at each step, against a
 * skin that has two levels.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class PreviewTests
    {
        [Fact]
        public void SkinPreviewPagesThroughTheEvolutionLevels()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                game.Do("click MainPanel/ButtonShop");
                // The shop is ready only once its first cloned tile is shown, so the tile click
                // below does not hit an empty list.
                game.WaitFor(() => game.Shown("PiFuPanel/Scroll View/Viewport/Content/PiFuContainer(Clone)"), "the skin shop");
                // The second tile is the Ocean Ball: a tap on its name reaches the tile.
                game.Do("click PiFuPanel/Scroll View/Viewport/Content/PiFuContainer(Clone)#2/Name");
                game.WaitFor(() => game.Shown("ChildPifuPanel/RawImagebg/Image"), "the skin's page");
                game.Do("click ChildPifuPanel/RawImagebg/Image");
                game.WaitFor(() => game.Shown("ImageShowPanel/Name"), "the preview");

                Assert.Equal("Ocean Ball", game.TextAt("ImageShowPanel/Name"));
                // Counts the lines of the "show" dump whose trimmed text starts with the item
                // clone's name; two pages mean this skin has two levels, which is why Dot2 must be
                // absent later.
                Assert.Equal(2, game.Player.Execute("show ImageShowPanel/ScrollCamera/Scroll/Content").Split('\n').Count(l => l.Trim().StartsWith("ImageItemContainer(Clone)")));
                Assert.True(game.Shown("ImageShowPanel/PagNum/Dot0/Check"));

                game.Do("drag ImageShowPanel/ScrollCamera/Scroll -300 0");
                // The name label is hidden while the drag is in progress, before paging settles.
                Assert.False(game.Shown("ImageShowPanel/Name"));
                game.Do("wait 1");
                // After the wait the label is back and names the second level, so the drag moved
                // exactly one page.
                Assert.Equal("Deep Ocean Ball", game.TextAt("ImageShowPanel/Name"));
                Assert.True(game.Shown("ImageShowPanel/PagNum/Dot1/Check"));
                Assert.False(game.Shown("ImageShowPanel/PagNum/Dot0/Check"));
                Assert.False(game.Shown("ImageShowPanel/PagNum/Dot2"));

                game.Do("click ImageShowPanel/ButtonClose");
                Assert.False(game.Shown("ImageShowPanel"));
            }
        }
    }
}
