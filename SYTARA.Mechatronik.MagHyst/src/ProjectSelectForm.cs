/*
 * Reuses the open-project dialog and its project list with other texts, but OK only stores the
 * chosen ID in selectedProjectID and closes with DialogResult.OK, skipping the settings save and
 * OnProjectChange.
 */
using System;
using System.Windows.Forms;

namespace SYTARA.Mechatronik.MagHyst
{
    class ProjectSelectForm : ProjectOpenForm
    {
        public ProjectSelectForm()
            :
            base()
        {
            this.Text = LocalText.getLocalString("String210");
            this.TextBox1.Text = LocalText.getLocalString("String211");
        }

        public override void projectOK_Click(object sender, EventArgs e)
        {
            // With no project selected, OK leaves the dialog open.
            if (this.ProjectComboBox.SelectedItem == null)
                return;

            selectedProjectID = ((ComboBoxItem)this.ProjectComboBox.SelectedItem).HiddenValue;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
