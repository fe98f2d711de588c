/*
 * Drives a WinForms WebBrowser to run Google searches limited to torrent files, then scrapes the
 * loaded page for magnet URIs and .torrent links. Search builds the query URL and records each
 * non-empty keyword in a growable history array, while the navigation methods pass straight
 * through to the browser. Both extraction methods read the current document's body HTML, so they
 * return null until the browser holds a document.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Text.RegularExpressions;

namespace GooTorrent
{
    class GoogleTorrentSearcher
    {
        const string      sMagnetPattern = @"magnet:?xt=urn:";
        const string      sTorrentPattern = ".torrent";
        /// <summary>
        /// Matches scheme- or www-prefixed host names or dotted IPv4 addresses, with an optional
        /// path; the .torrent filter is applied after matching.
        /// </summary>
        const string      sLinksPattern = @"(((file|gopher|news|nntp|telnet|http|ftp|https|ftps|sftp)://)|(www\.))+(([a-zA-Z0-9\._-]+\.[a-zA-Z]{2,6})|([0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}))(/[a-zA-Z0-9\&amp;%_\./-~-]*)?";
        /// <summary>
        /// Filled from index 0; slots at or past uiKeywordIndex stay null.
        /// </summary>
        string[]          vsKeywordHistory;
        uint              uiKeywordIndex;
        uint              uiKeywordHistoryLength;
        WebBrowser        wbbBrowser;

        public GoogleTorrentSearcher(ref WebBrowser wbb)
        {
            this.wbbBrowser = wbb;
            this.uiKeywordIndex = 0;
            this.uiKeywordHistoryLength = 10;
            // History starts with room for 10 keywords.
            this.vsKeywordHistory = new string[this.uiKeywordHistoryLength];
        }
        
        private void Navigate(string sUrl)
        {
            this.wbbBrowser.Navigate(sUrl);
        }

        public void Search(string sCurrentKeyword)
        {
            if (sCurrentKeyword != string.Empty)
            {
                Navigate("http://www.google.com/search?q=" + sCurrentKeyword + "&as_filetype=torrent");
                // When the array is full it grows by 10. For example, the 11th search copies 10
                // entries into a new 20-slot array and stores the keyword at index 10.
                if (this.uiKeywordIndex < this.uiKeywordHistoryLength)
                {
                    vsKeywordHistory[this.uiKeywordIndex] = sCurrentKeyword;
                    this.uiKeywordIndex++;
                }
                else
                {
                    this.uiKeywordHistoryLength += 10;
                    string[] tmp = this.vsKeywordHistory;
                    this.vsKeywordHistory = new string[this.uiKeywordHistoryLength];
                    tmp.CopyTo(this.vsKeywordHistory, 0);
                    vsKeywordHistory[this.uiKeywordIndex] = sCurrentKeyword;
                    this.uiKeywordIndex++;
                }
            }
            else
                MessageBox.Show("You must enter at least a keyword to make a search.");
        }

        public bool GoBack()
        {
            return this.wbbBrowser.GoBack();
        }

        public bool GoForward()
        {
            return this.wbbBrowser.GoForward();
        }

        public void GoHome()
        {
            this.wbbBrowser.Navigate("http://www.google.com");
        }

        public ArrayList ExtractMagnetsFromPage()
        {
            ArrayList MagnetUrlList = null;

            if (this.wbbBrowser.Document != null)
            {
                MagnetUrlList = new ArrayList();
                string src = this.wbbBrowser.Document.Body.InnerHtml;

                int iStart = 0;

                // Each pass takes the first remaining magnet text up to the next double quote,
                // then removes that span from src so the following IndexOf finds the next magnet.
                // The loop stops when no magnet is left or no closing quote follows it.
                while (src.IndexOf(sMagnetPattern) > 0 && src.IndexOf("\"", src.IndexOf(sMagnetPattern)) > -1)
                {
                    iStart = src.IndexOf(sMagnetPattern);
                    MagnetUrlList.Add(src.Substring(iStart, src.IndexOf("\"", iStart) - iStart));
                    src = src.Remove(iStart, src.IndexOf("\"", iStart) - iStart);
                }
            }
            return MagnetUrlList;
        }

        public ArrayList ExtractTorrentLinksFromPage()
        {
            ArrayList TorrentUrlList = null;
            if (this.wbbBrowser.Document != null)
            {
                TorrentUrlList = new ArrayList();
                string sPage = this.wbbBrowser.Document.Body.InnerHtml;
                Regex LinkPattern = new Regex(sLinksPattern);
                MatchCollection mcMatches = LinkPattern.Matches(sPage);
                
                foreach (Match mMatch in mcMatches)
                {
                    // The suffix test ignores case, so ".TORRENT" also matches.
                    if(mMatch.ToString().EndsWith(sTorrentPattern, true, System.Globalization.CultureInfo.CurrentCulture))
                        TorrentUrlList.Add(mMatch.ToString());
                }
            }
            return TorrentUrlList;
            
        }

        private string ParseGoogleResponse(string sGooglePage)
        {
            int iStart = 0;
            int iEnd = sGooglePage.Length -1;
            string sResult = "";

            for (int i = iStart; i < iEnd; i++)
            {
                sResult += sGooglePage[i];
            }

            for (int i = 0; i < sResult.Length;)
            {
                int iIndex = sResult.IndexOf("img src=", i);
                if (iIndex > -1)
                {
                    sResult = sResult.Insert(iIndex + 8, "http://www.google.com");
                    // Restarting just after the match prevents the inserted text from causing the
                    // same "img src=" to be found again.
                    i = iIndex + 8;
                }
                else
                    i = sResult.Length;
            }

            sResult = sResult.Replace("ie=UTF-8&", "");
            
            return sResult;
        }

        public string[] KeywordHistory
        {
            get
            {
                // Returns the internal array itself rather than a copy, including any trailing
                // null slots.
                return vsKeywordHistory;
            }
        }
    }
}
