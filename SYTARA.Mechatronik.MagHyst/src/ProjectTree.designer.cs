using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using RaldeVel.RAM;
using SYTARA.Mechatronik.MagHyst.TreeNodes;
using SYTARA.Mechatronik.Interfaces;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;
using SYTARA.Mechatronik.Functions;
using Nevron.Chart;
using SYTARA.Mechatronik.MagHyst.MM;
using SYTARA.Mechatronik.MagHyst.PM;

namespace SYTARA.Mechatronik.MagHyst
{
    /// <summary>
    /// Zeigt die Projektbaumstruktur an. 
    /// </summary>
    /// <remarks>
    /// Die einzelnen Messungen und anderen Datensätze inklusive Charakteristiken sind in einem hierarchischen Baum abgebildet. Der ProjectTree ermöglicht 
    /// die Manipulation der Messungen inkl. der Parameter und deren Speicherung in die Datenbank.
    ///</remarks>
    public partial class ProjectTree : NTreeView, ITreeViewService
    {
        /// <summary>
        /// Bereinigt alle verwendeten Ressourcen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen.</param>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Diese Methode ist für die Unterstützung des Designers erforderlich.
        /// Der Inhalt der Methode muss nicht mit dem Code-Editor ge#ndert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectTree));
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.contextMenu = new Nevron.UI.WinForm.Controls.NContextMenu();
            this.hystersisCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.stepResponseCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.newCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.copyCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.pasteCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.saveDatasheetCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.calcPsiByUind2Command = new Nevron.UI.WinForm.Controls.NCommand();
            this.calcUindWithDynRCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.calcRCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.calcLiCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.calcPhiThetaCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.exportDataCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.exportXMLFileCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.copyParametersCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.changeProjectCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.changeProject1Command = new Nevron.UI.WinForm.Controls.NCommand();
            this.changeProject2Command = new Nevron.UI.WinForm.Controls.NCommand();
            this.changeProject3Command = new Nevron.UI.WinForm.Controls.NCommand();
            this.changeProject4Command = new Nevron.UI.WinForm.Controls.NCommand();
            this.changeProject5Command = new Nevron.UI.WinForm.Controls.NCommand();
            this.pasteParametersCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.deleteCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.renameCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.insertDBCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.printCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.pageSetupCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.printPreviewCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.expandCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.collapseCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.importDataCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.calcPsiWithDynRCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.exportASCIICommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.exportXMLCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.labelTreeRoot = new System.Windows.Forms.Label();
            this.labelActualMeasurement = new System.Windows.Forms.Label();
            this.labelSavedMeasurement = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Magenta;
            this.imageList.Images.SetKeyName(0, "TreeNodeLevel0.bmp");
            this.imageList.Images.SetKeyName(1, "TreeNodeLevel1.bmp");
            this.imageList.Images.SetKeyName(2, "TreeNodeLevel2.bmp");
            this.imageList.Images.SetKeyName(3, "TreeNodeLevel3.bmp");
            this.imageList.Images.SetKeyName(4, "TreeNodeLevel4.bmp");
            this.imageList.Images.SetKeyName(5, "TreeNodeLevel5.bmp");
            this.imageList.Images.SetKeyName(6, "TreeNodeLevel6.bmp");
            this.imageList.Images.SetKeyName(7, "TreeNodeLevel7.bmp");
            this.imageList.Images.SetKeyName(8, "Edit_CutIcon.bmp");
            this.imageList.Images.SetKeyName(9, "Edit_CopyIcon.bmp");
            this.imageList.Images.SetKeyName(10, "Edit_PasteIcon.bmp");
            this.imageList.Images.SetKeyName(11, "Edit_DeleteIcon.bmp");
            this.imageList.Images.SetKeyName(12, "MagHyst_Logo.bmp");
            this.imageList.Images.SetKeyName(13, "sprung.bmp");
            this.imageList.Images.SetKeyName(14, "sprung_multi.bmp");
            // 
            // contextMenu
            // 
            this.contextMenu.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.hystersisCommand,
            this.stepResponseCommand,
            this.newCommand,
            this.copyCommand,
            this.pasteCommand,
            this.saveDatasheetCommand,
            this.calcPsiByUind2Command,
            this.calcUindWithDynRCommand,
            this.calcRCommand,
            this.calcLiCommand,
            this.calcPhiThetaCommand,
            this.exportDataCommand,
            this.exportXMLFileCommand,
            this.copyParametersCommand,
            this.changeProjectCommand,
            this.pasteParametersCommand,
            this.deleteCommand,
            this.renameCommand,
            this.insertDBCommand,
            this.printCommand,
            this.pageSetupCommand,
            this.printPreviewCommand,
            this.expandCommand,
            this.collapseCommand,
            this.importDataCommand,
            this.calcPsiWithDynRCommand});
            this.contextMenu.ImageList = this.imageList;
            // 
            // hystersisCommand
            // 
            this.hystersisCommand.Properties.Text = resources.GetString("resource.Text");
            this.hystersisCommand.Properties.TooltipText = resources.GetString("resource.TooltipText");
            this.hystersisCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.HystersisCommand_Click);
            // 
            // stepResponseCommand
            // 
            this.stepResponseCommand.Properties.Text = resources.GetString("resource.Text1");
            this.stepResponseCommand.Properties.TooltipText = resources.GetString("resource.TooltipText1");
            this.stepResponseCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.StepResponseCommand_Click);
            // 
            // newCommand
            // 
            this.newCommand.Properties.Text = resources.GetString("resource.Text2");
            this.newCommand.Properties.TooltipText = resources.GetString("resource.TooltipText2");
            // 
            // copyCommand
            // 
            this.copyCommand.Properties.ImageIndex = 9;
            this.copyCommand.Properties.SelectedImageIndex = 9;
            this.copyCommand.Properties.Text = resources.GetString("resource.Text3");
            this.copyCommand.Properties.TooltipText = resources.GetString("resource.TooltipText3");
            this.copyCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.CopyCommand_Click);
            // 
            // pasteCommand
            // 
            this.pasteCommand.Properties.ImageIndex = 10;
            this.pasteCommand.Properties.SelectedImageIndex = 10;
            this.pasteCommand.Properties.Text = resources.GetString("resource.Text4");
            this.pasteCommand.Properties.TooltipText = resources.GetString("resource.TooltipText4");
            this.pasteCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.PasteCommand_Click);
            // 
            // saveDatasheetCommand
            // 
            this.saveDatasheetCommand.Properties.ImageIndex = 10;
            this.saveDatasheetCommand.Properties.SelectedImageIndex = 10;
            this.saveDatasheetCommand.Properties.Text = resources.GetString("resource.Text5");
            this.saveDatasheetCommand.Properties.TooltipText = resources.GetString("resource.TooltipText5");
            this.saveDatasheetCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.SaveDatasheetCommand_Click);
            // 
            // calcPsiByUind2Command
            // 
            this.calcPsiByUind2Command.Properties.Text = resources.GetString("resource.Text6");
            this.calcPsiByUind2Command.Properties.TooltipText = resources.GetString("resource.TooltipText6");
            this.calcPsiByUind2Command.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.CalcPsiByUind2Command_Click);
            // 
            // calcUindWithDynRCommand
            // 
            this.calcUindWithDynRCommand.Properties.Text = resources.GetString("resource.Text7");
            this.calcUindWithDynRCommand.Properties.TooltipText = resources.GetString("resource.TooltipText7");
            this.calcUindWithDynRCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.CalcUindWithDynRCommand_Click);
            // 
            // calcRCommand
            // 
            this.calcRCommand.Properties.Text = resources.GetString("resource.Text8");
            this.calcRCommand.Properties.TooltipText = resources.GetString("resource.TooltipText8");
            this.calcRCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.CalcRCommand_Click);
            // 
            // calcLiCommand
            // 
            this.calcLiCommand.Properties.Text = resources.GetString("resource.Text9");
            this.calcLiCommand.Properties.TooltipText = resources.GetString("resource.TooltipText9");
            this.calcLiCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.CalcLiCommand_Click);
            // 
            // calcPhiThetaCommand
            // 
            this.calcPhiThetaCommand.Properties.Text = resources.GetString("resource.Text10");
            this.calcPhiThetaCommand.Properties.TooltipText = resources.GetString("resource.TooltipText10");
            this.calcPhiThetaCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.CalcPhiThetaCommand_Click);
            // 
            // exportDataCommand
            // 
            this.exportDataCommand.Properties.ImageIndex = 10;
            this.exportDataCommand.Properties.SelectedImageIndex = 10;
            this.exportDataCommand.Properties.Text = resources.GetString("resource.Text11");
            this.exportDataCommand.Properties.TooltipText = resources.GetString("resource.TooltipText11");
            // 
            // exportXMLFileCommand
            // 
            this.exportXMLFileCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ExportXMLFileCommand_Click);
            // 
            // copyParametersCommand
            // 
            this.copyParametersCommand.Properties.BeginGroup = true;
            this.copyParametersCommand.Properties.ImageIndex = 10;
            this.copyParametersCommand.Properties.SelectedImageIndex = 10;
            this.copyParametersCommand.Properties.Text = resources.GetString("resource.Text12");
            this.copyParametersCommand.Properties.TooltipText = resources.GetString("resource.TooltipText12");
            this.copyParametersCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.CopyParametersCommand_Click);
            // 
            // changeProjectCommand
            // 
            this.changeProjectCommand.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.changeProject1Command,
            this.changeProject2Command,
            this.changeProject3Command,
            this.changeProject4Command,
            this.changeProject5Command});
            this.changeProjectCommand.Properties.Text = resources.GetString("resource.Text13");
            this.changeProjectCommand.Properties.TooltipText = resources.GetString("resource.TooltipText13");
            // 
            // pasteParametersCommand
            // 
            this.pasteParametersCommand.Properties.ImageIndex = 10;
            this.pasteParametersCommand.Properties.SelectedImageIndex = 10;
            this.pasteParametersCommand.Properties.Text = resources.GetString("resource.Text14");
            this.pasteParametersCommand.Properties.TooltipText = resources.GetString("resource.TooltipText14");
            this.pasteParametersCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.PasteParametersCommand_Click);
            // 
            // deleteCommand
            // 
            this.deleteCommand.Properties.ImageIndex = 11;
            this.deleteCommand.Properties.SelectedImageIndex = 11;
            this.deleteCommand.Properties.Text = resources.GetString("resource.Text15");
            this.deleteCommand.Properties.TooltipText = resources.GetString("resource.TooltipText15");
            this.deleteCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.DeleteCommand_Click);
            // 
            // renameCommand
            // 
            this.renameCommand.Properties.Text = resources.GetString("resource.Text16");
            this.renameCommand.Properties.TooltipText = resources.GetString("resource.TooltipText16");
            this.renameCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.RenameCommand_Click);
            // 
            // insertDBCommand
            // 
            this.insertDBCommand.Properties.Text = resources.GetString("resource.Text17");
            this.insertDBCommand.Properties.TooltipText = resources.GetString("resource.TooltipText17");
            this.insertDBCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.InsertDBCommand_Click);
            // 
            // printCommand
            // 
            this.printCommand.Properties.Text = resources.GetString("resource.Text18");
            this.printCommand.Properties.TooltipText = resources.GetString("resource.TooltipText18");
            this.printCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.PrintCommand_Click);
            // 
            // pageSetupCommand
            // 
            this.pageSetupCommand.Properties.Text = resources.GetString("resource.Text19");
            this.pageSetupCommand.Properties.TooltipText = resources.GetString("resource.TooltipText19");
            this.pageSetupCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.PageSetupCommand_Click);
            // 
            // printPreviewCommand
            // 
            this.printPreviewCommand.Properties.Text = resources.GetString("resource.Text20");
            this.printPreviewCommand.Properties.TooltipText = resources.GetString("resource.TooltipText20");
            this.printPreviewCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.PrintPreviewCommand_Click);
            // 
            // expandCommand
            // 
            this.expandCommand.Properties.Text = resources.GetString("resource.Text21");
            this.expandCommand.Properties.TooltipText = resources.GetString("resource.TooltipText21");
            this.expandCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ExpandCommand_Click);
            // 
            // collapseCommand
            // 
            this.collapseCommand.Properties.Text = resources.GetString("resource.Text22");
            this.collapseCommand.Properties.TooltipText = resources.GetString("resource.TooltipText22");
            this.collapseCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.CollapseCommand_Click);
            // 
            // importDataCommand
            // 
            this.importDataCommand.Properties.ImageIndex = 10;
            this.importDataCommand.Properties.SelectedImageIndex = 10;
            this.importDataCommand.Properties.Text = resources.GetString("resource.Text23");
            this.importDataCommand.Properties.TooltipText = resources.GetString("resource.TooltipText23");
            this.importDataCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ImportDataCommand_Click);
            // 
            // calcPsiWithDynRCommand
            // 
            this.calcPsiWithDynRCommand.Properties.Text = resources.GetString("resource.Text24");
            this.calcPsiWithDynRCommand.Properties.TooltipText = resources.GetString("resource.TooltipText24");
            this.calcPsiWithDynRCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.CalcPSiWithDynRCommand_Click);
            // 
            // exportASCIICommand
            // 
            this.exportASCIICommand.Properties.ImageIndex = 10;
            this.exportASCIICommand.Properties.SelectedImageIndex = 10;
            this.exportASCIICommand.Properties.Text = resources.GetString("resource.Text25");
            this.exportASCIICommand.Properties.TooltipText = resources.GetString("resource.TooltipText25");
            this.exportASCIICommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ExportASCIICommand_Click);
            // 
            // exportXMLCommand
            // 
            this.exportXMLCommand.Properties.ImageIndex = 10;
            this.exportXMLCommand.Properties.SelectedImageIndex = 10;
            this.exportXMLCommand.Properties.Text = resources.GetString("resource.Text26");
            this.exportXMLCommand.Properties.TooltipText = resources.GetString("resource.TooltipText26");
            this.exportXMLCommand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ExportXMLCommand_Click);
            // 
            // labelTreeRoot
            // 
            resources.ApplyResources(this.labelTreeRoot, "labelTreeRoot");
            this.labelTreeRoot.Name = "labelTreeRoot";
            // 
            // labelActualMeasurement
            // 
            resources.ApplyResources(this.labelActualMeasurement, "labelActualMeasurement");
            this.labelActualMeasurement.Name = "labelActualMeasurement";
            // 
            // labelSavedMeasurement
            // 
            resources.ApplyResources(this.labelSavedMeasurement, "labelSavedMeasurement");
            this.labelSavedMeasurement.Name = "labelSavedMeasurement";
            // 
            // this
            // 
            resources.ApplyResources(this, "$this");
            this.HideSelection = false;
            this.ImageList = this.imageList;
            this.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.ProjectTree_ItemDrag);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ProjectTree_KeyDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ProjectTree_MouseUp);
            this.ResumeLayout(false);

        }
        #endregion

		#region Designer variables

		//Deklaration der notwendigen Container und Schnittstellen für ProjectTree
		private System.ComponentModel.IContainer components;
        private NContextMenu contextMenu;
        private NCommand newCommand;
        private NCommand copyCommand;
        private NCommand saveDatasheetCommand;
        private NCommand exportDataCommand;
        private NCommand exportASCIICommand;
        private NCommand exportXMLCommand;
        private NCommand copyParametersCommand;
        private NCommand pasteParametersCommand;
        private NCommand pasteCommand;
        private NCommand deleteCommand;
        private NCommand renameCommand;
        private NCommand expandCommand;
        private NCommand collapseCommand;
        private NCommand insertDBCommand;
        private NCommand printCommand;
        private Label labelTreeRoot;
        private Label labelActualMeasurement;
        private Label labelSavedMeasurement;
        private NCommand pageSetupCommand;
        private NCommand printPreviewCommand;
        private NCommand hystersisCommand;
        private NCommand stepResponseCommand;
        private ImageList imageList;
        private NCommand changeProjectCommand;
        private NCommand changeProject1Command;
        private NCommand changeProject2Command;
        private NCommand changeProject3Command;
        private NCommand changeProject4Command;
        private NCommand changeProject5Command;
        private NCommand importDataCommand;
        private NCommand exportXMLFileCommand;
        private NCommand calcPsiByUind2Command;
        private NCommand calcLiCommand;
        private NCommand calcRCommand;
        private NCommand calcUindWithDynRCommand;
        private NCommand calcPsiWithDynRCommand;
        private NCommand calcPhiThetaCommand;
		#endregion
	}
}
