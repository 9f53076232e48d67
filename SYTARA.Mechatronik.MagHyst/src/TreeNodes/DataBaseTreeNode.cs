/*
 * Defines a serializable tree-view node for a database entry in the project tree. Unlike the
 * record nodes, it is not tied to a table query: table, column, order and query text are all set
 * to empty strings. Its context menu enables paste, import, XML export and data export, and it
 * registers one docking panel. The other constructors run the parameterless one first;
 * GetObjectData and the protected constructor carry every value under matching string keys, with
 * panels as a count plus numbered pairs.
 */
using System;
using System.Windows.Forms;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Runtime.Serialization;
using System.Data.OleDb;
using System.Security.Permissions;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using SYTARA.Mechatronik.Interfaces;

namespace SYTARA.Mechatronik.MagHyst.TreeNodes
{
	/// <summary>
	/// DataBaseTreeNode represent a treeview node of a project.
	/// </summary>
	[Serializable]
	internal class DataBaseTreeNode : BaseTreeNode, ISerializable
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public DataBaseTreeNode()
		{
			// Node type goes in first; the empty text fields and menu switches that follow belong
			// to this type.
			this.CurrentType 		= enumTreeNodeTypes.DataBaseTreeNode;
			this.Text               = "new DataBase";
			// Table, GUID column, order column and query text are set to empty strings rather than
			// assembled into a SELECT as the record nodes do.
			this.OrderObject        = "";
			this.DataBaseTable      = "";
			this.GuidName           = "";
			this.SqlQuery			= "";
			// Only four switches are turned on, none are turned off, and delete and print are not
			// among them; every switch not named keeps its base-class value.
			this.CanContextMenuPaste				= true;
			this.CanContextMenuImport				= true;
			this.CanContextMenuExportXML            = true;
			this.CanContextMenuExportData         	= true;

			// The DataBase icon index serves both states, cast from the enum to the int the image
			// list takes.
			this.ImageIndex			= (int)enumTreeNodeImageIndexList.DataBase;
			this.SelectedImageIndex	= (int)enumTreeNodeImageIndexList.DataBase;
			
			// One docking panel, keyed by a fixed GUID with its panel name as value;
			// deserialization replaces it with the stored pairs.
			this.AssociatedDockingPanels.Add(new Guid("{1DEA9D21-F61F-460d-AD5B-1C775E4115E8}"), "DataBasePanel");
		}
		
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="text">Text is displayed as node caption.</param>
		public DataBaseTreeNode(string text) : this()
		{
			// this() has already set all defaults, so only the caption is replaced.
			this.Text = text;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="text">Text is displayed as node caption.</param>
		/// <param name="guid">Guid is a reference to a item of a table.</param>
		public DataBaseTreeNode(string text, Guid guid) : this()
		{
			// Keeps the parameterless defaults and adds the caption and a GUID referring to a
			// table item, even though no query text is built from it here.
			this.Text               = text;
			this.DataBaseGUID       = guid;
		}

		/// <summary>
		/// Special constructor for deserialization.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected DataBaseTreeNode ( SerializationInfo info, StreamingContext context ):base()
		{
			// Runs base() instead of this(), so the empty texts and menu switches above are not
			// applied; every value comes from the stream instead. A missing key makes GetValue
			// throw a SerializationException.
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
			this.CanContextMenuCopy              = (bool)info.GetValue ("canContextMenuCopy", typeof(bool));
			this.CanContextMenuPaste             = (bool)info.GetValue ("canContextMenuPaste", typeof(bool));
			this.CanContextMenuCopyParameters    = (bool)info.GetValue ("canContextMenuCopyParameters", typeof(bool));
			this.CanContextMenuPasteParameters   = (bool)info.GetValue ("canContextMenuPasteParameters", typeof(bool));
			// Stored under canContextMenuCreateDatasheet even though the property is named
			// differently; writer and reader must agree on that key.
			this.CanContextMenuSaveDatasheet         = (bool)info.GetValue ("canContextMenuCreateDatasheet", typeof(bool));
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
			// Example: a node saved with its default panel has a count of 1, so only
			// keyValuePair_0 is read; a count of 0 leaves the collection empty.
			int count                            = (int)info.GetValue("associatedDockingPanelsCount", typeof(int));
			// Cleared so the collection ends up holding exactly the stored pairs and nothing the
			// base constructor may have added.
			this.AssociatedDockingPanels.Clear();
			for (int i=0; i<count; i++)
			{
				// Cast to the KeyValuePair of GUID and name that was written, then added back one
				// entry per index.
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
			// Every key here must match one the deserialization constructor requests. The order of
			// calls is free, since SerializationInfo locates values by name.
			info.AddValue ("text", this.Text);
			// Tag is written as an object, so the value in it must be serializable by the
			// formatter in use.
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
			// Counter for the numbered keys: post-increment gives the first panel index 0, the
			// next 1, and so on.
			int count = 0;
			// Stored before the entries and read first on the other side, where it sets how many
			// keyValuePair_ keys are fetched.
			info.AddValue ("associatedDockingPanelsCount", this.AssociatedDockingPanels.Count);
			foreach(var keyValue in this.AssociatedDockingPanels)
				info.AddValue("keyValuePair_" + count++, keyValue);
		}
	}
}
