namespace SYTARA.Mechatronik.Controls
{
    partial class MessageControl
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessageControl));
            this.listView = new Nevron.UI.WinForm.Controls.NListView();
            this.iconHeader = new System.Windows.Forms.ColumnHeader();
            this.messageNumberHeader = new System.Windows.Forms.ColumnHeader();
            this.descriptionHeader = new System.Windows.Forms.ColumnHeader();
            this.additionalInfoHeader = new System.Windows.Forms.ColumnHeader();
            this.sourceHeader = new System.Windows.Forms.ColumnHeader();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.contextMenu = new Nevron.UI.WinForm.Controls.NContextMenu();
            this.copyCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.deleteCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.clearCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.viewColumnsCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.viewCodeCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.viewAdditionalInformationCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.viewSourceCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.viewRestoreCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.enableMessageTypeCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.enableTypeMessageCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.enableTypeWarningCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.enableTypeErrorCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.enableTypeDebugCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.SuspendLayout();
            // 
            // listView
            // 
            resources.ApplyResources(this.listView, "listView");
            this.listView.AlternateRowColorBackColor = System.Drawing.Color.Empty;
            this.listView.BackColor = System.Drawing.Color.FromArgb(245, 245, 245);
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.iconHeader,
            this.messageNumberHeader,
            this.descriptionHeader,
            this.additionalInfoHeader,
            this.sourceHeader});
            this.listView.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.listView.FullRowSelect = true;
            this.listView.GridLines = true;
            this.listView.LargeImageList = this.imageList;
            this.listView.Name = "listView";
            this.listView.SmallImageList = this.imageList;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.SizeChanged += new System.EventHandler(this.listView_SizeChanged);
            this.listView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listView_MouseUp);
            // 
            // iconHeader
            // 
            resources.ApplyResources(this.iconHeader, "iconHeader");
            // 
            // messageNumberHeader
            // 
            resources.ApplyResources(this.messageNumberHeader, "messageNumberHeader");
            // 
            // descriptionHeader
            // 
            resources.ApplyResources(this.descriptionHeader, "descriptionHeader");
            // 
            // additionalInfoHeader
            // 
            resources.ApplyResources(this.additionalInfoHeader, "additionalInfoHeader");
            // 
            // sourceHeader
            // 
            resources.ApplyResources(this.sourceHeader, "sourceHeader");
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Magenta;
            this.imageList.Images.SetKeyName(0, "UserMessage_ErrorsIcon.bmp");
            this.imageList.Images.SetKeyName(1, "UserMessage_InfosIcon.bmp");
            this.imageList.Images.SetKeyName(2, "UserMessage_WarningsIcon.bmp");
            this.imageList.Images.SetKeyName(3, "UserMessage_DebuggerIcon.bmp");
            this.imageList.Images.SetKeyName(4, "Edit_CopyIcon.bmp");
            this.imageList.Images.SetKeyName(5, "Edit_DeleteIcon.bmp");
            // 
            // contextMenu
            // 
            this.contextMenu.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.copyCommand,
            this.deleteCommand,
            this.clearCommand,
            this.viewColumnsCommand,
            this.enableMessageTypeCommand});
            this.contextMenu.ImageList = this.imageList;
            // 
            // copyCommand
            // 
            this.copyCommand.Properties.ImageIndex = 4;
            this.copyCommand.Properties.SelectedImageIndex = 4;
            this.copyCommand.Properties.Text = resources.GetString("resource.Text");
            this.copyCommand.Properties.TooltipText = resources.GetString("resource.TooltipText");
            this.copyCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.copyCommand_Click);
            // 
            // deleteCommand
            // 
            this.deleteCommand.Properties.ImageIndex = 5;
            this.deleteCommand.Properties.SelectedImageIndex = 5;
            this.deleteCommand.Properties.Text = resources.GetString("resource.Text1");
            this.deleteCommand.Properties.TooltipText = resources.GetString("resource.TooltipText1");
            this.deleteCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.deleteCommand_Click);
            // 
            // clearCommand
            // 
            this.clearCommand.Properties.BeginGroup = true;
            this.clearCommand.Properties.Text = resources.GetString("resource.Text2");
            this.clearCommand.Properties.TooltipText = resources.GetString("resource.TooltipText2");
            this.clearCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.clearCommand_Click);
            // 
            // viewColumnsCommand
            // 
            this.viewColumnsCommand.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.viewCodeCommand,
            this.viewAdditionalInformationCommand,
            this.viewSourceCommand,
            this.viewRestoreCommand});
            this.viewColumnsCommand.Properties.Text = resources.GetString("resource.Text7");
            this.viewColumnsCommand.Properties.TooltipText = resources.GetString("resource.TooltipText7");
            // 
            // viewCodeCommand
            // 
            this.viewCodeCommand.Properties.Text = resources.GetString("resource.Text3");
            this.viewCodeCommand.Properties.TooltipText = resources.GetString("resource.TooltipText3");
            this.viewCodeCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.viewCodeCommand_Click);
            // 
            // viewAdditionalInformationCommand
            // 
            this.viewAdditionalInformationCommand.Properties.Text = resources.GetString("resource.Text4");
            this.viewAdditionalInformationCommand.Properties.TooltipText = resources.GetString("resource.TooltipText4");
            this.viewAdditionalInformationCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.viewAdditionalInformationCommand_Click);
            // 
            // viewSourceCommand
            // 
            this.viewSourceCommand.Properties.Text = resources.GetString("resource.Text5");
            this.viewSourceCommand.Properties.TooltipText = resources.GetString("resource.TooltipText5");
            this.viewSourceCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.viewSourceCommand_Click);
            // 
            // viewRestoreCommand
            // 
            this.viewRestoreCommand.Properties.Text = resources.GetString("resource.Text6");
            this.viewRestoreCommand.Properties.TooltipText = resources.GetString("resource.TooltipText6");
            this.viewRestoreCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.viewRestoreCommand_Click);
            // 
            // enableMessageTypeCommand
            // 
            this.enableMessageTypeCommand.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.enableTypeMessageCommand,
            this.enableTypeWarningCommand,
            this.enableTypeErrorCommand,
            this.enableTypeDebugCommand});
            this.enableMessageTypeCommand.Properties.Text = resources.GetString("resource.Text12");
            this.enableMessageTypeCommand.Properties.TooltipText = resources.GetString("resource.TooltipText12");
            // 
            // enableTypeMessageCommand
            // 
            this.enableTypeMessageCommand.Properties.Text = resources.GetString("resource.Text8");
            this.enableTypeMessageCommand.Properties.TooltipText = resources.GetString("resource.TooltipText8");
            this.enableTypeMessageCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.enableTypeMessageCommand_Click);
            // 
            // enableTypeWarningCommand
            // 
            this.enableTypeWarningCommand.Properties.Text = resources.GetString("resource.Text9");
            this.enableTypeWarningCommand.Properties.TooltipText = resources.GetString("resource.TooltipText9");
            this.enableTypeWarningCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.enableTypeWarningCommand_Click);
            // 
            // enableTypeErrorCommand
            // 
            this.enableTypeErrorCommand.Properties.Text = resources.GetString("resource.Text10");
            this.enableTypeErrorCommand.Properties.TooltipText = resources.GetString("resource.TooltipText10");
            this.enableTypeErrorCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.enableTypeErrorCommand_Click);
            // 
            // enableTypeDebugCommand
            // 
            this.enableTypeDebugCommand.Properties.Text = resources.GetString("resource.Text11");
            this.enableTypeDebugCommand.Properties.TooltipText = resources.GetString("resource.TooltipText11");
            this.enableTypeDebugCommand.Properties.Visible = false;
            this.enableTypeDebugCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.enableTypeDebugCommand_Click);
            // 
            // MessageControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listView);
            this.Name = "MessageControl";
            this.ResumeLayout(false);

        }

        #endregion

        private Nevron.UI.WinForm.Controls.NListView listView;
        private System.Windows.Forms.ColumnHeader iconHeader;
        private System.Windows.Forms.ColumnHeader descriptionHeader;
        private System.Windows.Forms.ColumnHeader additionalInfoHeader;
        private System.Windows.Forms.ImageList imageList;
        private Nevron.UI.WinForm.Controls.NContextMenu contextMenu;
        private Nevron.UI.WinForm.Controls.NCommand copyCommand;
        private Nevron.UI.WinForm.Controls.NCommand deleteCommand;
        private Nevron.UI.WinForm.Controls.NCommand clearCommand;
        private System.Windows.Forms.ColumnHeader sourceHeader;
        private Nevron.UI.WinForm.Controls.NCommand viewColumnsCommand;
        private Nevron.UI.WinForm.Controls.NCommand viewCodeCommand;
        private Nevron.UI.WinForm.Controls.NCommand viewAdditionalInformationCommand;
        private Nevron.UI.WinForm.Controls.NCommand viewSourceCommand;
        private Nevron.UI.WinForm.Controls.NCommand viewRestoreCommand;
        private Nevron.UI.WinForm.Controls.NCommand enableMessageTypeCommand;
        private Nevron.UI.WinForm.Controls.NCommand enableTypeMessageCommand;
        private Nevron.UI.WinForm.Controls.NCommand enableTypeWarningCommand;
        private Nevron.UI.WinForm.Controls.NCommand enableTypeErrorCommand;
        private Nevron.UI.WinForm.Controls.NCommand enableTypeDebugCommand;
        private System.Windows.Forms.ColumnHeader messageNumberHeader;
    }
}
