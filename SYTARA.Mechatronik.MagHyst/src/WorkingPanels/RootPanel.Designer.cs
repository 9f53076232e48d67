namespace SYTARA.Mechatronik.MagHyst.WorkingPanels
{
    partial class RootPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RootPanel));
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser1
            // 
            resources.ApplyResources(this.webBrowser1, "webBrowser1");
            this.webBrowser1.AllowNavigation = false;
            this.webBrowser1.AllowWebBrowserDrop = false;
            this.webBrowser1.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser1.Name = "webBrowser1";
            // 
            // RootPanel
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.webBrowser1);
            this.Permissions.AllowAutoHide = false;
            this.Permissions.AllowDock = false;
            this.Permissions.AllowDrag = false;
            this.Permissions.AllowedDockAreas = Nevron.UI.WinForm.Docking.DockAreaMask.None;
            this.Permissions.AllowFloat = false;
            this.Permissions.AllowHide = false;
            this.Permissions.AllowMaximize = false;
            this.Permissions.Editable = false;
            this.SizeInfo.PrefferedSize = new System.Drawing.Size(620, 200);
            this.SizeInfo.SizeLogic = Nevron.UI.WinForm.Docking.SizeLogic.AutoDetect;
            this.ResumeLayout(false);

        }
        System.Windows.Forms.WebBrowser webBrowser1;

        #endregion
    }
}
