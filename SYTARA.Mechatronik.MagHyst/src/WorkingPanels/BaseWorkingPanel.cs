/*
 * Builds a docking panel that cannot be docked, dragged, floated, hidden, maximized or edited, and
 * that fills the remaining space. The constructor sets these options, then applies the designer
 * resources.
 */
using Nevron.UI.WinForm.Docking;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;
using Nevron.UI;
using System.Drawing;
using System.ComponentModel;

namespace SYTARA.Mechatronik.MagHyst.WorkingPanels
{
    public class BaseWorkingPanel : NDockingPanel
    {
        #region Constructors


        public BaseWorkingPanel()
        {
            #region Docking panel permissions

            this.Permissions.AllowAutoHide = false;
            this.Permissions.AllowDock = false;
            this.Permissions.AllowDrag = false;
            this.Permissions.AllowedDockAreas = DockAreaMask.None;
            this.Permissions.AllowFloat = false;
            this.Permissions.AllowHide = false;
            this.Permissions.AllowMaximize = false;
            this.Permissions.Editable = false;

            #endregion

            this.Size = new Size(603, 274);
            this.SizeInfo.PrefferedSize = new Size(620, 200);
            this.SizeInfo.SizeLogic = SizeLogic.FillRemainingSpace;
            this.TabIndex = 1;
            this.UseEmbeddedContextMenuCommands = false;
            // Runs after the settings above, so any matching values stored under "$this" in the
            // resources replace them.
            this.InitializeComponent();
        }

        #endregion

        #region Disposal

        private IContainer components;
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit dispose; the base call runs in
            // every case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(BaseWorkingPanel));
            this.SuspendLayout();
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }
    }
}
