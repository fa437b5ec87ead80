/*
 * A scope view that hosts a docked web browser showing a fixed local HTML file. Print and export
 * do nothing, and the store and I/O accessors return null. The view's text mirrors the browser's
 * Text and cannot be set.
 */
namespace Velbebex.GarraRio
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    internal class WebBrowserView : ScopeViewBase
    {
        private IContainer components;
        private WebBrowser webBrowser1;

        public WebBrowserView()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            // base.OnLoad is not called from this override.
            webBrowser1.Navigate("C:\\temp\\alpha UnifiedAutoLibrary\\Automotive Library\\Velbebex\\auto\\hta\\en\\abs.html");
        }

        /// <summary>
        /// The title follows the browser's Text.
        /// </summary>
        public override string Text
        {
            get
            {
                return webBrowser1.Text;
            }
            set
            {
                // Every rename attempt throws, so callers must not assign Text on this view.
                throw new NotSupportedException("Renaming of web view not supported.");
            }
        }

        public override void Print(DisplaySettings printer)
        {
        }

        public override void Export(ImageRenderer image)
        {
        }

        public override ViewType ViewType
        {
            get
            {
                return ViewType.WebBrowser;
            }
        }

        /// <summary>
        /// Turning draw updates off disables the whole view, including the browser.
        /// </summary>
        public override bool EnableDrawUpdate
        {
            set
            {
                this.Enabled = value;
            }
        }

        /// <summary>
        /// Callers must handle a view that has no stores or I/O control.
        /// </summary>
        public override ChannelManager ViewChannelStore
        {
            get
            {
                return null;
            }
        }

        public override ChannelStore SerialDecodingStore
        {
            get
            {
                return null;
            }
        }

        public override MsoStore MSOStore
        {
            get
            {
                return null;
            }
        }

        public override IIoControl IoControl
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Only the container is disposed here. The browser sits in Controls and is disposed with
        /// the other child controls by the base.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The browser fills the view. AutoScaleMode None keeps the 420x297 size fixed regardless
        /// of the system font.
        /// </summary>
        private void InitializeComponent()
        {
            this.webBrowser1 = new WebBrowser();
            this.SuspendLayout();
            this.webBrowser1.Dock = DockStyle.Fill;
            this.webBrowser1.Location = new Point(0, 0);
            this.webBrowser1.MinimumSize = new Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new Size(420, 297);
            this.webBrowser1.TabIndex = 0;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.webBrowser1);
            this.Name = "WebBrowserView";
            this.Size = new Size(420, 297);
            this.ResumeLayout(false);
        }
    }
}
