/*
 * Shows one property grid in a form. The object assigned to PropertyWrapper becomes the grid's
 * selection, so its public properties, with their localized category, name and description
 * attributes, can be edited in the window. Layout and texts come from the form's resources.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SYTARA.Mechatronik.Controls
{
  /// <summary>
  /// Summary description for Properties.
  /// </summary>
  public class PropertiesForm : Nevron.UI.WinForm.Controls.NForm
  {
    private System.Windows.Forms.PropertyGrid propertyGrid;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    public PropertiesForm()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    public object PropertyWrapper
    {
      get
      {
        return this.propertyGrid.SelectedObject;
      }
      set
      {
        // Setting a new object replaces the grid's selection, and the grid then lists that
        // object's properties.
        this.propertyGrid.SelectedObject = value;
      }
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertiesForm));
      this.propertyGrid = new System.Windows.Forms.PropertyGrid();
      this.SuspendLayout();
      // 
      // propertyGrid
      // 
      resources.ApplyResources(this.propertyGrid, "propertyGrid");
      this.propertyGrid.HelpBackColor = System.Drawing.Color.FromArgb(((System.Byte)(230)), ((System.Byte)(230)), ((System.Byte)(230)));
      this.propertyGrid.HelpForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
      this.propertyGrid.LineColor = System.Drawing.Color.FromArgb(((System.Byte)(230)), ((System.Byte)(230)), ((System.Byte)(230)));
      this.propertyGrid.Name = "propertyGrid";
      this.propertyGrid.ViewBackColor = System.Drawing.Color.FromArgb(((System.Byte)(245)), ((System.Byte)(245)), ((System.Byte)(245)));
      this.propertyGrid.ViewForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
      // 
      // PropertiesForm
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.propertyGrid);
      this.Name = "PropertiesForm";
      this.ResumeLayout(false);
    }
    #endregion
  }
}
