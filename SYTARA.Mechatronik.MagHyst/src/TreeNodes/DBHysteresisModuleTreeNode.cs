/*
 * Defines a serializable tree-view node for one record of the HysteresisModule table, selected by
 * its HysteresisModuleGUID column. It enables more context-menu entries than the characteristic
 * nodes, including change-project, and registers two docking panels. The parameterless constructor
 * sets all defaults, and the remaining public constructors chain to it and then set caption and
 * GUID. GetObjectData and the protected constructor mirror each other key for key, with the
 * change-project flag under a key of its own and the panels stored as a count plus one numbered
 * pair per panel.
 */
using System;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Data.OleDb;
using System.Security.Permissions;
using System.Drawing.Drawing2D;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Collections.Generic;
using SYTARA.Mechatronik.Interfaces;


namespace SYTARA.Mechatronik.MagHyst.TreeNodes
{
	/// <summary>
	/// DBHysteresisModuleTreeNode represent a treeview node of a project.
	/// </summary>
	[Serializable]
	internal class DBHysteresisModuleTreeNode : BaseTreeNode, ISerializable
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public DBHysteresisModuleTreeNode()
		{
			// Fixes the node type first; the table, column, menu and panel values below all belong
			// to this type.
			this.CurrentType       = enumTreeNodeTypes.DBHysteresisModule;
			this.Text              = "new DBHysteresisModule";
			this.OrderObject       = "Display";
			this.DataBaseTable     = "HysteresisModule";
			this.GuidName          = "HysteresisModuleGUID";
			// Built from the three names assigned just above, so those assignments must stay ahead
			// of it. The result is SELECT * FROM HysteresisModule WHERE
			// [HysteresisModule].[HysteresisModuleGUID] = '<guid>' ORDER BY
			// [HysteresisModule].[Display], with <guid> being DataBaseGUID's string at this
			// moment.
			this.SqlQuery          = "SELECT * FROM " + DataBaseTable + " WHERE [" + DataBaseTable + "].[" + GuidName + "] = '" + DataBaseGUID.ToString() + "' ORDER BY [" + DataBaseTable + "].[" + OrderObject + "]";
			
			// Eleven switches are turned on here, CanContextChangeProject among them; none are set
			// false, so the switches not listed keep their base-class values.
			this.CanContextMenuCopyParameters    = true;
			this.CanContextMenuSaveDatasheet         = true;
			this.CanContextMenuExportData        = true;
			this.CanContextMenuExportXML         = true;
			this.CanContextMenuCopy              = true;
			this.CanContextMenuRename            = true;
			this.CanContextMenuDelete            = true;
			this.CanContextMenuPrint             = true;
			this.CanContextMenuPageSetup         = true;
			this.CanContextMenuPrintPreview      = true;
			// Unlike the node types that leave this switch out of their persisted values, this one
			// also writes and reads it, under canContextChangeProject.
			this.CanContextChangeProject         = true;

			// The HysteresisModule icon is used for both the selected and unselected state, passed
			// as an int index into the image list.
			this.ImageIndex        = (int)enumTreeNodeImageIndexList.HysteresisModule;
			this.SelectedImageIndex= (int)enumTreeNodeImageIndexList.HysteresisModule;

            // Two panels are registered, each keyed by a fixed GUID with the panel name as value,
            // so a fresh node carries a panel count of 2.
            this.AssociatedDockingPanels.Add(new Guid("{EA75CB4A-23FD-4b06-858E-4D2337EDECC8}"), "DBHysteresisModulePanel");
			this.AssociatedDockingPanels.Add(new Guid("{F500783D-1452-4cda-9CFE-C48A42D7432B}"), "MetaDataPanel");
		}
		
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="text">Text is displayed as node caption.</param>
		public DBHysteresisModuleTreeNode(string text) : this()
		{
			// All defaults, including both panels and the query text, are set by this() before the
			// caption is overwritten.
			this.Text = text;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="text">Text is displayed as node caption.</param>
		/// <param name="guid">Guid is a reference to a item of a table.</param>
		public DBHysteresisModuleTreeNode(string text, Guid guid) : this()
		{
			// Builds on the parameterless defaults, then stores the caption and the GUID of the
			// referenced table item.
			this.Text               = text;
			this.DataBaseGUID       = guid;
		}

		/// <summary>
		/// Special constructor for deserialization.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected DBHysteresisModuleTreeNode ( SerializationInfo info, StreamingContext context ):base()
		{
			// Calls base() instead of this(), so nothing from the parameterless constructor
			// applies; every property, including the type, the query and both panels, is restored
			// from the stream. A key absent from the stream makes GetValue throw a
			// SerializationException.
			this.Text                            = (string)info.GetValue ("text", typeof(string));
			this.Tag                             = info.GetValue ("tag", typeof(object));
			this.ImageIndex                      = (int)info.GetValue ("imageIndex", typeof(int));
			this.SelectedImageIndex              = (int)info.GetValue ("selectedImageIndex", typeof(int));
			this.DataBaseGUID                    = (Guid)info.GetValue ("dataBaseGUID", typeof(Guid));
			this.GuidName                        = (string)info.GetValue ("guidName", typeof(string));
			this.MakeDate                        = (DateTime)info.GetValue ("makeDate", typeof(DateTime));
			this.ChangeDate                      = (DateTime)info.GetValue ("changeDate", typeof(DateTime));
			this.Project_ID                      = (int)info.GetValue ("Project_ID", typeof(int));
			this.HTMLFileName                    = (string)info.GetValue ("htmlFileName", typeof(string));
			this.SqlQuery                        = (string)info.GetValue ("sqlQuery", typeof(string));
			this.CanContextMenuNew               = (bool)info.GetValue ("canContextMenuNew", typeof(bool));
			this.CanContextMenuImport            = (bool)info.GetValue ("canContextMenuImport", typeof(bool));
			this.CanContextMenuDelete            = (bool)info.GetValue ("canContextMenuDelete", typeof(bool));
			// The key only this node type reads; GetObjectData below writes it, so a stream from
			// this class always carries it.
			this.CanContextChangeProject         = (bool)info.GetValue ("canContextChangeProject", typeof(bool));
			this.CanContextMenuCopy              = (bool)info.GetValue ("canContextMenuCopy", typeof(bool));
			this.CanContextMenuPaste             = (bool)info.GetValue ("canContextMenuPaste", typeof(bool));
			this.CanContextMenuCopyParameters    = (bool)info.GetValue ("canContextMenuCopyParameters", typeof(bool));
			this.CanContextMenuPasteParameters   = (bool)info.GetValue ("canContextMenuPasteParameters", typeof(bool));
			// The key stays canContextMenuCreateDatasheet while the property is called
			// CanContextMenuSaveDatasheet; both sides must use that key.
			this.CanContextMenuSaveDatasheet     = (bool)info.GetValue ("canContextMenuCreateDatasheet", typeof(bool));
			this.CanContextMenuExportData        = (bool)info.GetValue ("canContextMenuExportData", typeof(bool));
			this.CanContextMenuExportXML         = (bool)info.GetValue ("canContextMenuExportXML", typeof(bool));
			this.CanContextMenuInsertDB          = (bool)info.GetValue ("canContextMenuInsertDB", typeof(bool));
			this.CanContextMenuRename            = (bool)info.GetValue ("canContextMenuRename", typeof(bool));
			this.CanContextMenuPrint             = (bool)info.GetValue ("canContextMenuPrint", typeof(bool));
			this.CanContextMenuPageSetup         = (bool)info.GetValue ("canContextMenuPageSetup", typeof(bool));
			this.CanContextMenuPrintPreview      = (bool)info.GetValue ("canContextMenuPrintPreview", typeof(bool));
			this.CanContextMenuPropertys         = (bool)info.GetValue ("canContextMenuPropertys", typeof(bool));
			this.CurrentType                     = (enumTreeNodeTypes)info.GetValue ("currentType", typeof(enumTreeNodeTypes));
			this.DataBaseTable                   = (string)info.GetValue ("dataBaseTable", typeof(string));
			this.OrderObject                     = (string)info.GetValue ("orderObject", typeof(string));
			// Example: for a node saved with its two default panels, count is 2 and the loop reads
			// keyValuePair_0 and keyValuePair_1.
			int count                            = (int)info.GetValue("associatedDockingPanelsCount", typeof(int));
			// Emptied so that only the stored pairs remain, regardless of what the base
			// constructor put there.
			this.AssociatedDockingPanels.Clear();
			for (int i=0; i<count; i++)
			{
				// Cast back to the KeyValuePair type GetObjectData added, then split into key and
				// value for the Add call.
				KeyValuePair<Guid, string> keyValuePair = (KeyValuePair<Guid, string>)info.GetValue("keyValuePair_"+i, typeof(KeyValuePair<Guid, string>));
				this.AssociatedDockingPanels.Add(keyValuePair.Key, keyValuePair.Value);
			}
		}
	
		/// <summary>
		/// Serialize’ the object. This method is called when a donor object is serialized
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		[SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter=true)]
		public void GetObjectData ( SerializationInfo info, StreamingContext context )
		{
			// Key names here must equal those read in the deserialization constructor; because
			// SerializationInfo stores by name, the call order can differ freely from the read
			// order.
			info.AddValue ("text", this.Text);
			// Tag is stored as an object, so whatever it holds has to be serializable by the
			// active formatter.
			info.AddValue ("tag", this.Tag);
			info.AddValue ("imageIndex", this.ImageIndex);
			info.AddValue ("selectedImageIndex", this.SelectedImageIndex);
			info.AddValue ("dataBaseGUID", this.DataBaseGUID);
			info.AddValue ("guidName", this.GuidName);
			info.AddValue ("makeDate", this.MakeDate);
			info.AddValue ("changeDate", this.ChangeDate);
			info.AddValue ("Project_ID", this.Project_ID);
			info.AddValue ("htmlFileName", this.HTMLFileName);
			info.AddValue ("sqlQuery", this.SqlQuery);
			info.AddValue ("canContextMenuNew", this.CanContextMenuNew);
			info.AddValue ("canContextMenuImport", this.CanContextMenuImport);
			info.AddValue ("canContextMenuDelete", this.CanContextMenuDelete);
			// Persists the change-project switch so a deserialized node regains the value set in
			// the parameterless constructor or changed since.
			info.AddValue ("canContextChangeProject", this.CanContextChangeProject);
			info.AddValue ("canContextMenuCopy", this.CanContextMenuCopy);
			info.AddValue ("canContextMenuPaste", this.CanContextMenuPaste);
			info.AddValue ("canContextMenuCopyParameters", this.CanContextMenuCopyParameters);
			info.AddValue ("canContextMenuPasteParameters", this.CanContextMenuPasteParameters);
			info.AddValue ("canContextMenuCreateDatasheet", this.CanContextMenuSaveDatasheet);
			info.AddValue ("canContextMenuExportData", this.CanContextMenuExportData);
			info.AddValue ("canContextMenuExportXML", this.CanContextMenuExportXML);
			info.AddValue ("canContextMenuInsertDB", this.CanContextMenuInsertDB);
			info.AddValue ("canContextMenuRename", this.CanContextMenuRename);
			info.AddValue ("canContextMenuPrint", this.CanContextMenuPrint);
			info.AddValue ("canContextMenuPageSetup", this.CanContextMenuPageSetup);
			info.AddValue ("canContextMenuPrintPreview", this.CanContextMenuPrintPreview);
			info.AddValue ("canContextMenuPropertys", this.CanContextMenuPropertys);
			info.AddValue ("currentType", this.CurrentType);
			info.AddValue ("dataBaseTable", this.DataBaseTable);
			info.AddValue ("orderObject", this.OrderObject);
			// Starts at 0 and is post-incremented per panel, so the two default panels become
			// keyValuePair_0 and keyValuePair_1.
			int count = 0;
			// Written so the reader can bound its loop; it equals the number of pairs the foreach
			// below writes.
			info.AddValue ("associatedDockingPanelsCount", this.AssociatedDockingPanels.Count);
			foreach(var keyValue in this.AssociatedDockingPanels)
				info.AddValue("keyValuePair_" + count++, keyValue);
		}
	}
}
