/*
 * Shows a language-specific HTML help page in an embedded browser and, on tree-view service
 * events, imports measurements or exports ASCII or XML data through DataBase. The constructor
 * takes the user settings from the main form and the tree-view service from ObjectFactory,
 * subscribes three handlers and loads the page. Each handler fetches the service again and acts
 * only when its current selection is a DataBaseTreeNode.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Nevron.UI.WinForm.Docking;
using RaldeVel.RAM;
using Nevron.UI.WinForm.Controls;
using Nevron.Chart.WinForm;
using Nevron.Chart;
using SYTARA.Mechatronik.MagHyst.TreeNodes;
using SYTARA.Mechatronik.Functions;
using SYTARA.Mechatronik.MagHyst;
using SYTARA.Mechatronik.Interfaces;
using Npgsql;


namespace SYTARA.Mechatronik.MagHyst.WorkingPanels
{
	public class DataBasePanel : BaseWorkingPanel
	{
		#region "Deklarationen"

		/// <summary>
		/// Settings object shared with the main form; read here for the help-page language and the
		/// ASCII export format.
		/// </summary>
		UserSettingsStorage userSettings;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.WebBrowser webBrowser1;

		#endregion

		#region "Procedures"

		public DataBasePanel()
		{
			MainForm mainForm = ObjectFactory.CreateInstance(typeof(MainForm), "MainForm") as MainForm;

			userSettings		=	mainForm.userSettings;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			TabIndex = 2;

			ITreeViewService treeViewService = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;

			// Handlers and the help page are set up only when the service resolves; otherwise the
			// browser stays empty. Attribute values starting with a dot are made absolute, so
			// src="./a.png" becomes src="<path>/a.png".
			if(treeViewService != null)
			{
				treeViewService.OnImportData += new TreeViewServiceEventHandler(treeViewService_OnImportData);
				treeViewService.OnExportData += new TreeViewServiceEventHandler(treeViewService_OnExportData);
				treeViewService.OnExportXML += new TreeViewServiceEventHandler(treeViewService_OnExportXML);

				//load path of the html help file depending on selected language
				string path = Application.StartupPath + @"\HTMLFiles\" + userSettings[@"Language"].ToString();

				//Inhalt des WebBrowser zuweisen bzw. laden
				webBrowser1.DocumentText = System.IO.File.ReadAllText( path + @"\DataBasePanel.html" ).Replace( "=\".", "=\"" + path );
			}
		} 

		private void treeViewService_OnImportData(object sender, TreeNode treeNode)
		{
			ITreeViewService treeViewService = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;

			if(!(treeViewService.Selected is DataBaseTreeNode))
			{
				return;
			}

			// The project ID comes from the selected node; the event's treeNode argument is not
			// used here.
			DataBase.ImportMeasurement(((DataBaseTreeNode)treeViewService.Selected).Project_ID);
		}

		private void treeViewService_OnExportXML(object sender, TreeNode treeNode)
		{
			BaseTreeNode node = treeNode as BaseTreeNode;

			ITreeViewService treeViewService = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;

			if(!(treeViewService.Selected is DataBaseTreeNode))
			{
				return;
			}

			// The wait cursor covers the export; the event's node is exported, while the selection
			// only decides whether to export at all.
			Cursor.Current = Cursors.WaitCursor;

			DataBase.ExportXMLData(node);
			
			Cursor.Current = Cursors.Default;
		}

		private void treeViewService_OnExportData(object sender, TreeNode treeNode)
		{
			BaseTreeNode node = treeNode as BaseTreeNode;

			ITreeViewService treeViewService = ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService") as ITreeViewService;

			if(!(treeViewService.Selected is DataBaseTreeNode))
			{
				return;
			}

			// Reloading the settings lets a format change made since startup apply to this export.
			userSettings.LoadData();

			// With exactly one child and a multicolumn or "se" format, that child is exported
			// alone with the flag true. Otherwise, for example with three children, three calls
			// with false follow.
			if(node.Nodes.Count == 1)
			{
				if(userSettings[@"AsciiFormatSelect"].ToString() == "multicolumn" ||
				   userSettings[@"AsciiFormatSelect"].ToString() == "se") 
				{
					DataBase.ExportASCIIData(node.FirstNode as BaseTreeNode, true);
					return;
				}
			}

			// The foreach cast throws InvalidCastException if any child is not a BaseTreeNode.
			foreach(BaseTreeNode element in node.Nodes)
			{
				DataBase.ExportASCIIData(element, false);
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// The base class is disposed even when disposing is false.
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataBasePanel));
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
			// DataBasePanel
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.webBrowser1);
			this.Permissions.AllowAutoHide = false;
			this.Permissions.AllowDock = false;
			this.Permissions.AllowDrag = false;
			this.Permissions.AllowedDockAreas = ((Nevron.UI.WinForm.Docking.DockAreaMask)(0));
			this.Permissions.AllowFloat = false;
			this.Permissions.AllowHide = false;
			this.Permissions.AllowMaximize = false;
			this.Permissions.Editable = false;
			this.SizeInfo.PrefferedSize = new System.Drawing.Size(620, 200);
			this.SizeInfo.SizeLogic = Nevron.UI.WinForm.Docking.SizeLogic.UseMinSize;
			this.ResumeLayout(false);

		}
		#endregion
	}
}
