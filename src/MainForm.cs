/*
 * Builds the GooTorrent window: a toolbar with a keyword box and buttons at the top, the browser
 * filling the middle and a link list at the bottom. Each button hands its work to the
 * GoogleTorrentSearcher, so the form keeps no navigation state of its own. A search refreshes the
 * keyword dropdown from the searcher's history. Magnets and Torrents replace the list with the
 * links the searcher pulls from the current page.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace GooTorrent
{
    class MainForm : Form
    {
        internal WebBrowser wbbBrowser = new WebBrowser();
        internal ComboBox cmbKeyword = new ComboBox();
        internal ListBox lstLinks = new ListBox();
        internal Button btnSearch, btnBack, btnForward, btnHome, btnMagnets, btnTorrents;
        internal GoogleTorrentSearcher gtsSearcher;
        FlowLayoutPanel flpTools = new FlowLayoutPanel();

        public MainForm()
        {
            Text = "GooTorrent";
            Size = new System.Drawing.Size(900, 650);
            // The browser field is passed by ref, so the searcher may read or replace it. Field
            // initializers run before this body, so wbbBrowser already exists here.
            gtsSearcher = new GoogleTorrentSearcher(ref wbbBrowser);
            cmbKeyword.Width = 300;
            flpTools.Controls.Add(cmbKeyword);
            btnSearch = AddButton("Search", delegate { Search(); });
            btnBack = AddButton("Back", delegate { gtsSearcher.GoBack(); });
            btnForward = AddButton("Forward", delegate { gtsSearcher.GoForward(); });
            btnHome = AddButton("Home", delegate { gtsSearcher.GoHome(); });
            btnMagnets = AddButton("Magnets", delegate { ShowLinks(gtsSearcher.ExtractMagnetsFromPage()); });
            btnTorrents = AddButton("Torrents", delegate { ShowLinks(gtsSearcher.ExtractTorrentLinksFromPage()); });
            // Pressing Enter in the form runs Search through this button.
            AcceptButton = btnSearch;
            flpTools.AutoSize = true;
            flpTools.Dock = DockStyle.Top;
            lstLinks.Dock = DockStyle.Bottom;
            wbbBrowser.Dock = DockStyle.Fill;
            // The Fill control is added before the docked toolbar and list because WinForms lays
            // out docked controls from the last added to the first. That way the browser only gets
            // the space the other two leave.
            Controls.Add(wbbBrowser);
            Controls.Add(lstLinks);
            Controls.Add(flpTools);
            // Load fires when the form is first shown, so the home page is fetched then rather
            // than during construction.
            Load += delegate { gtsSearcher.GoHome(); };
        }

        /// <summary>
        /// Buttons join the toolbar after the keyword box in call order, so they read Search, Back,
        /// Forward, Home, Magnets, Torrents.
        /// </summary>
        Button AddButton(string sText, EventHandler ehClick)
        {
            Button btn = new Button();
            btn.Text = sText;
            btn.Click += ehClick;
            flpTools.Controls.Add(btn);
            return btn;
        }

        void Search()
        {
            gtsSearcher.Search(cmbKeyword.Text);
            // The dropdown is rebuilt from the whole history after every search, so its order
            // follows KeywordHistory. Null entries are skipped.
            cmbKeyword.Items.Clear();
            foreach (string sKeyword in gtsSearcher.KeywordHistory)
            {
                if (sKeyword != null)
                    cmbKeyword.Items.Add(sKeyword);
            }
        }

        void ShowLinks(ArrayList alLinks)
        {
            // A null list leaves the box empty rather than showing the previous links.
            lstLinks.Items.Clear();
            if (alLinks != null)
                lstLinks.Items.AddRange(alLinks.ToArray());
        }
    }
}
