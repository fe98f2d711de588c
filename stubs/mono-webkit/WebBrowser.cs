// Stand-in for the page engine of Mono's WebBrowser control (a renderer, not rebuilt): it fetches
// each page over HTTP, keeps its body's HTML for the control's Document, and draws nothing.
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text.RegularExpressions;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    public class WebBrowser : IWebBrowser
    {
        List<string> vsUrls = new List<string>();
        int iCurrent = -1;
        string sBody;

        public IDocument Document { get { return (IDocument)new Members(typeof(IDocument)) { wb = this }.GetTransparentProxy(); } }
        public INavigation Navigation { get { return (INavigation)new Members(typeof(INavigation)) { wb = this }.GetTransparentProxy(); } }
        public IWindow Window { get { return null; } }
        public bool Initialized { get { return true; } }
        public bool Offline { get; set; }
        public bool Load(IntPtr handle, int width, int height) { return true; }
        public void Activate() { }
        public void Deactivate() { }
        /// <summary>
        /// Scripts are ignored in this stub, whereas a real browser engine runs them in the page.
        /// </summary>
        public void ExecuteScript(string script) { }
        public void FocusIn(FocusOption focus) { }
        public void FocusOut() { }
        public void Render(byte[] data) { }
        /// <summary>
        /// Given HTML is discarded here, unlike a real engine, which renders it.
        /// </summary>
        public void Render(string html) { }
        public void Render(string html, string uri, string contentType) { }
        public void Resize(int width, int height) { }
        public void Shutdown() { }
        public event AlertEventHandler Alert;
        public event ContextMenuEventHandler ContextMenuShown;
        public event CreateNewWindowEventHandler CreateNewWindow;
        public event EventHandler Focus;
        public event NodeEventHandler KeyDown, KeyPress, KeyUp, MouseClick, MouseDoubleClick, MouseDown, MouseEnter, MouseLeave, MouseMove, MouseUp;
        public event LoadCommitedEventHandler LoadCommited;
        public event LoadFinishedEventHandler LoadFinished;
        public event LoadStartedEventHandler LoadStarted;
        public event NavigationRequestedEventHandler NavigationRequested;
        public event ProgressChangedEventHandler ProgressChanged;
        public event SecurityChangedEventHandler SecurityChanged;
        public event StatusChangedEventHandler StatusChanged;

        bool Move(int iTo)
        {
            if (iTo < 0 || iTo >= vsUrls.Count)
                return false;
            iCurrent = iTo;
            try
            {
                sBody = new WebClient().DownloadString(vsUrls[iCurrent]);
            }
            catch (System.Exception e)
            {
                sBody = "<body>" + e.Message + "</body>";
            }
            sBody = Regex.Match(sBody, "<body[^>]*>(.*)</body>", RegexOptions.Singleline | RegexOptions.IgnoreCase).Groups[1].Value;
            // LoadFinished fires synchronously, before Go, Back or Forward return, whereas a real
            // engine loads in the background and raises it later.
            LoadFinished(this, new LoadFinishedEventArgs(vsUrls[iCurrent]));
            return true;
        }

        // Answers by name the members of INavigation, IDocument and IElement that the control calls.
        class Members : RealProxy
        {
            internal WebBrowser wb;

            public Members(Type t) : base(t)
            {
            }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage mcm = (IMethodCallMessage)msg;
                object oResult = null;
                switch (mcm.MethodName)
                {
                    case "Go":
                        wb.vsUrls.RemoveRange(wb.iCurrent + 1, wb.vsUrls.Count - wb.iCurrent - 1);
                        wb.vsUrls.Add((string)mcm.InArgs[0]);
                        wb.Move(wb.iCurrent + 1);
                        break;
                    case "Back": oResult = wb.Move(wb.iCurrent - 1); break;
                    case "Forward": oResult = wb.Move(wb.iCurrent + 1); break;
                    case "get_CanGoBack": oResult = wb.iCurrent > 0; break;
                    case "get_CanGoForward": oResult = wb.iCurrent < wb.vsUrls.Count - 1; break;
                    case "get_Body": oResult = new Members(typeof(IElement)) { wb = wb }.GetTransparentProxy(); break;
                    case "get_InnerHTML": oResult = wb.sBody; break;
                }
                return new ReturnMessage(oResult, null, 0, mcm.LogicalCallContext, mcm);
            }
        }
    }
}
