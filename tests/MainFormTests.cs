/*
 * xUnit tests drive MainForm through its controls the way a user would: setting the keyword,
 * clicking buttons, then reading the page body or the link list. xUnit creates a new instance for
 * each test, so each test gets its own form, browser and history. Searches show the form first,
 * which raises Load and navigates home before the first query.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace GooTorrent
{
    public class MainFormTests
    {
        MainForm frmMain = new MainForm();

        void Search(string sKeyword)
        {
            // Only the first Show raises Load. Later calls on the visible form change nothing.
            frmMain.Show();
            frmMain.cmbKeyword.Text = sKeyword;
            frmMain.btnSearch.PerformClick();
        }

        string Page()
        {
            return frmMain.wbbBrowser.Document.Body.InnerHtml;
        }

        string[] Links(Button btn)
        {
            // Clicking replaces the list's contents, and the cast expects every entry to be a
            // string.
            btn.PerformClick();
            return frmMain.lstLinks.Items.Cast<string>().ToArray();
        }

        [Fact]
        public void SearchShowsTheMatchingTorrents()
        {
            Search("ubuntu desktop");
            Assert.StartsWith("<p>Ubuntu 24.04 Desktop <a", Page());
            Assert.DoesNotContain("Server", Page());
        }

        [Fact]
        public void HistoryListsEveryKeywordPastTheFirstTenSlots()
        {
            // Eleven keywords are used, one more than ten, and all of them are expected in the
            // dropdown in search order.
            string[] vsKeywords = "a b c d e f g h i j k".Split(' ');
            foreach (string sKeyword in vsKeywords)
                Search(sKeyword);
            Assert.Equal(vsKeywords, frmMain.cmbKeyword.Items.Cast<string>());
        }

        [Fact]
        public void BackForwardAndHomeWalkThePagesVisited()
        {
            Search("ubuntu");
            Search("debian");
            frmMain.btnBack.PerformClick();
            Assert.Contains("Ubuntu", Page());
            frmMain.btnForward.PerformClick();
            Assert.Contains("Debian", Page());
            // After moving forward to the newest page there is nothing ahead, so GoForward returns
            // false.
            Assert.False(frmMain.gtsSearcher.GoForward());
            frmMain.btnHome.PerformClick();
            Assert.Contains("<form", Page());
        }

        [Fact]
        public void MagnetsListsThePageMagnetLinks()
        {
            Search("ubuntu");
            Assert.Equal(new[] { "magnet:?xt=urn:btih:3b2455", "magnet:?xt=urn:btih:8a1957" }, Links(frmMain.btnMagnets));
            Search("nothing");
            Assert.Empty(Links(frmMain.btnMagnets));
            // The page holds one quoted magnet followed directly by an unquoted one, and only the
            // quoted one is expected.
            System.IO.File.WriteAllText("/tmp/p", "<body>\"magnet:?xt=urn:1\"magnet:?xt=urn:2</body>");
            // Navigating the browser directly bypasses the searcher, so extraction acts on
            // whatever page is current.
            frmMain.wbbBrowser.Navigate("/tmp/p");
            Assert.Equal(new[] { "magnet:?xt=urn:1" }, Links(frmMain.btnMagnets));
        }

        [Fact]
        public void TorrentsListsLinksEndingInTorrentInAnyCase()
        {
            Search("ubuntu");
            Assert.Equal(new[] { "http://example.org/ubuntu-desktop.torrent", "http://example.org/ubuntu-server.torrent" }, Links(frmMain.btnTorrents));
            Search("debian");
            // The debian results are expected to contain exactly one torrent link.
            Assert.Single(Links(frmMain.btnTorrents));
            Search("bunny");
            Assert.Empty(Links(frmMain.btnTorrents));
        }
    }
}
