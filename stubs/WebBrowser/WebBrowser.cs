// Stand-in for the Mono.WebKit browser engine (Mono.WebKit.WebBrowser in assembly mono-webkit), which Mono's
// System.Windows.Forms.WebBrowser creates through Mono.WebBrowser.Manager when MONO_BROWSER_ENGINE=webkit.
// The page is drawn by Debian's wkhtmltoimage (package wkhtmltopdf) into a PNG at the control's width and shown
// in a scrolling picture inside the control's window; it is drawn again when the control is resized.
// A page load (DocumentText, Refresh, Navigate) ends with LoadFinished, which the control raises as DocumentCompleted.
// Only the members the control calls for these jobs do work; the others throw NotImplementedException.
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    public class WebBrowser : IWebBrowser, INavigation
    {
        private readonly Page page;
        private Control host;
        private Panel view;
        private PictureBox picture;
        private string url = "";
        private bool renderPending;
        private bool loadPending;
        private int renderedWidth;

        public WebBrowser()
        {
            page = new Page(this);
        }

        internal string Html { get; private set; } = "";
        internal Size PageSize => picture?.Image?.Size ?? Size.Empty;

        // Called by the control (from its constructor) with its own window.
        public bool Load(IntPtr handle, int width, int height)
        {
            host = Control.FromHandle(handle);
            picture = new PictureBox { SizeMode = PictureBoxSizeMode.AutoSize, Location = Point.Empty };
            view = new Panel { Dock = DockStyle.Fill, BackColor = Color.White };
            view.Controls.Add(picture);
            host.Controls.Add(view);
            return true;
        }

        // A new page: drawn once the control's window is free (after the caller's layout), then LoadFinished.
        internal void LoadHtml(string html, string address)
        {
            Html = html ?? "";
            url = address;
            loadPending = true;
            ScheduleRender();
        }

        private void ScheduleRender()
        {
            if (host == null || renderPending)
                return;
            renderPending = true;
            host.BeginInvoke(new MethodInvoker(RenderPage));
        }

        private void RenderPage()
        {
            renderPending = false;
            if (host.IsDisposed)
                return;
            // With scroll bars the vertical one takes its width from the page, as in the Windows control.
            bool scrollBars = !(host is System.Windows.Forms.WebBrowser browser) || browser.ScrollBarsEnabled;
            view.AutoScroll = scrollBars;
            int width = Math.Max(1, host.ClientSize.Width - (scrollBars ? SystemInformation.VerticalScrollBarWidth : 0));
            if (!loadPending && width == renderedWidth)
                return;
            renderedWidth = width;
            Image old = picture.Image;
            picture.Image = Html.Length == 0 && url.Length == 0 ? null : RenderImage(width);
            old?.Dispose();
            if (loadPending)
            {
                loadPending = false;
                LoadFinished?.Invoke(this, new LoadFinishedEventArgs(url.Length == 0 ? "about:blank" : url));
            }
        }

        private Image RenderImage(int width)
        {
            string input = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".html");
            string output = Path.ChangeExtension(input, ".png");
            if (url.Length == 0)
                File.WriteAllText(input, Html, Encoding.UTF8);
            try
            {
                string args = "-q --enable-local-file-access --encoding utf-8 --width " + width + " \"" + (url.Length == 0 ? input : url) + "\" \"" + output + "\"";
                ProcessStartInfo start = new ProcessStartInfo("wkhtmltoimage", args)
                {
                    UseShellExecute = false,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                };
                using (Process process = Process.Start(start))
                {
                    string error = process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    if (process.ExitCode != 0 || !File.Exists(output))
                        throw new System.Exception("wkhtmltoimage failed (" + process.ExitCode + "): " + error.Trim());
                }
                return new Bitmap(new MemoryStream(File.ReadAllBytes(output)));
            }
            finally
            {
                File.Delete(input);
                File.Delete(output);
            }
        }

        public void Resize(int width, int height)
        {
            if (picture?.Image != null)
                ScheduleRender();
        }

        public void Render(string html) => LoadHtml(html, "");

        public void Shutdown() => picture?.Image?.Dispose();

        public void Activate() { }
        public void Deactivate() { }
        public void FocusIn(FocusOption focus) { }
        public void FocusOut() { }

        public IDocument Document => page;
        public INavigation Navigation => this;
        public bool Initialized => host != null;
        public bool Offline { get; set; }
        public IWindow Window => throw new NotImplementedException();
        public void Render(byte[] data) => throw new NotImplementedException();
        public void Render(string html, string uri, string contentType) => throw new NotImplementedException();
        public void ExecuteScript(string script) => throw new NotImplementedException();

        public event LoadFinishedEventHandler LoadFinished;
        public event AlertEventHandler Alert;
        public event ContextMenuEventHandler ContextMenuShown;
        public event CreateNewWindowEventHandler CreateNewWindow;
        public event EventHandler Focus;
        public event NodeEventHandler KeyDown, KeyPress, KeyUp;
        public event NodeEventHandler MouseClick, MouseDoubleClick, MouseDown, MouseEnter, MouseLeave, MouseMove, MouseUp;
        public event LoadCommitedEventHandler LoadCommited;
        public event LoadStartedEventHandler LoadStarted;
        public event NavigationRequestedEventHandler NavigationRequested;
        public event ProgressChangedEventHandler ProgressChanged;
        public event SecurityChangedEventHandler SecurityChanged;
        public event StatusChangedEventHandler StatusChanged;

        // INavigation: Navigate/Url go here (an empty address or about:blank gives an empty page), Refresh reloads.
        public void Go(string url) => LoadHtml("", url == "about:blank" ? "" : url ?? "");
        public void Go(string url, LoadFlags flags) => Go(url);
        public void Reload() => LoadHtml(Html, url);
        public void Reload(ReloadOption option) => Reload();
        public void Stop() { }
        public bool Back() => false;
        public bool Forward() => false;
        public bool CanGoBack => false;
        public bool CanGoForward => false;
        public int HistoryCount => 0;
        public void Home() => throw new NotImplementedException();
        public void Go(int index) => throw new NotImplementedException();
        public void Go(int index, bool relative) => throw new NotImplementedException();
    }
}
