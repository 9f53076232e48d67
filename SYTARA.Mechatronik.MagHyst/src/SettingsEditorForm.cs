/*
 * Shows a read-only table of the user settings held by the MainForm instance that ObjectFactory
 * returns. The constructor takes that instance's settings storage, and the Load handler reloads it
 * and fills a two-column table with one label pair per key, sorted by name. The OK and Cancel
 * buttons both just close the dialog, so nothing shown here is written back.
 */
using SYTARA.Mechatronik.Functions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using RaldeVel.RAM;
using static SYTARA.Mechatronik.MagHyst.MainForm;

namespace SYTARA.Mechatronik.MagHyst
{
    // Contains the dialog for showing and editing the individual settings
    public class SettingsEditorForm : Form
    {
        /// <summary>
        /// Settings shown here come from the MainForm instance, so the table lists that instance's
        /// values.
        /// </summary>
        public UserSettingsStorage userSettings;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel parameterTable;
        private System.Windows.Forms.Button cancelSettings;
        private System.Windows.Forms.Button okSettings;

        public SettingsEditorForm()
        {
            // The result is cast with 'as', so the settings storage is read from whatever object
            // the factory returns for the "MainForm" key.
            MainForm mainForm = ObjectFactory.CreateInstance(typeof(MainForm), "MainForm") as MainForm;

            this.userSettings = mainForm.userSettings;

            // Builds the controls and wires the Load handler, so parameterTable exists only after
            // this call.
            InitializeComponent();
        }

        static Dictionary<short, System.Data.DataRow> DBProjectsArray = new Dictionary<short, System.Data.DataRow>();

        // Cancel
        private void cancelSettings_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        // OK
        private void okSettings_Click(object sender, EventArgs e)
        {
            // Behaves like Cancel. No table value is saved, since every cell is a Label.
            this.Close();
        }
        private void SettingsEditorForm_Load(object sender, EventArgs e)
        {
            // Reloads from storage first, so the table shows stored values rather than unsaved
            // in-memory ones.
            userSettings.LoadData();
            ICollection userSettingsKeys = userSettings.Keys;
            List<String> keys = userSettingsKeys.OfType<String>().ToList();

            // Sorted with the default string comparer, so rows appear in name order.
            var selSettingKeys = from key in keys
                                 orderby key
                                 select key;
            // Pins the table at its current size; with AutoSize on it would otherwise grow with
            // every row instead of scrolling.
            parameterTable.MaximumSize = new Size(parameterTable.Width, parameterTable.Height);
            parameterTable.AutoScroll = true;
            // Each row is 18 px plus the 1 px single cell border, hence 19 px per setting. For
            // example, 40 settings give 760 px of scroll height.
            parameterTable.AutoScrollMinSize = new Size(parameterTable.AutoScrollMinSize.Width, userSettings.Count * 19);

            // Clears the table first, so the header can go into row 0 and each setting lands in a
            // known row below it.
            parameterTable.Controls.Clear();
            parameterTable.RowCount = userSettings.Count;
            parameterTable.Controls.Add(new Label() { Text = "Parameter" }, 0, 0);
            parameterTable.Controls.Add(new Label() { Text = "Value" }, 1, 0);
            for (int i = 0; i < userSettings.Count; i++)
            {
                parameterTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 18F));

                Label keyLabel = new Label();
                keyLabel.AutoSize = true;
                keyLabel.Text = selSettingKeys.ElementAt(i).ToString();
                Label valueLabel = new Label();
                valueLabel.AutoSize = true;
                // The value cell shows the stored object's ToString text, looked up by the same
                // sorted key as the name cell.
                valueLabel.Text = userSettings[selSettingKeys.ElementAt(i).ToString()].ToString();

                // The header occupies row 0, so setting i goes into row i + 1.
                parameterTable.Controls.Add(keyLabel, 0, i + 1);
                parameterTable.Controls.Add(valueLabel, 1, i + 1);
            }
            // Repaints the table after all cells are added.
            parameterTable.Refresh();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // In the shown code components is never assigned, so only base.Dispose does any work
            // here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// The designer values of one row and a 1000 px scroll height are overwritten in the Load
        /// handler once the setting count is known.
        /// </summary>
        private void InitializeComponent()
        {
            this.parameterTable = new System.Windows.Forms.TableLayoutPanel();
            this.cancelSettings = new System.Windows.Forms.Button();
            this.okSettings = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // parameterTable
            // 
            this.parameterTable.AutoScroll = true;
            this.parameterTable.AutoScrollMinSize = new System.Drawing.Size(350, 1000);
            this.parameterTable.AutoSize = true;
            this.parameterTable.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.parameterTable.ColumnCount = 2;
            this.parameterTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.parameterTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.parameterTable.Location = new System.Drawing.Point(12, 12);
            this.parameterTable.MaximumSize = new System.Drawing.Size(500, 0);
            this.parameterTable.MinimumSize = new System.Drawing.Size(450, 400);
            this.parameterTable.Name = "parameterTable";
            this.parameterTable.RowCount = 1;
            this.parameterTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.parameterTable.Size = new System.Drawing.Size(500, 400);
            this.parameterTable.TabIndex = 0;
            // 
            // cancelSettings
            // 
            this.cancelSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelSettings.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelSettings.Location = new System.Drawing.Point(437, 427);
            this.cancelSettings.Name = "cancelSettings";
            this.cancelSettings.Size = new System.Drawing.Size(75, 23);
            this.cancelSettings.TabIndex = 1;
            this.cancelSettings.Text = "Cancel";
            this.cancelSettings.UseVisualStyleBackColor = true;
            this.cancelSettings.Click += new System.EventHandler(this.cancelSettings_Click);
            // 
            // okSettings
            // 
            this.okSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okSettings.Location = new System.Drawing.Point(356, 427);
            this.okSettings.Name = "okSettings";
            this.okSettings.Size = new System.Drawing.Size(75, 23);
            this.okSettings.TabIndex = 2;
            this.okSettings.Text = "OK";
            this.okSettings.UseVisualStyleBackColor = true;
            this.okSettings.Click += new System.EventHandler(this.okSettings_Click);
            // 
            // SettingsEditorForm
            // 
            this.AcceptButton = this.okSettings;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelSettings;
            this.ClientSize = new System.Drawing.Size(524, 462);
            this.Controls.Add(this.okSettings);
            this.Controls.Add(this.cancelSettings);
            this.Controls.Add(this.parameterTable);
            this.Name = "SettingsEditorForm";
            this.Text = "SettingsEditorForm";
            this.Load += new System.EventHandler(this.SettingsEditorForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
