using System;
using System.Windows.Forms;
using RaldeVel.Ram.Licensing;

namespace LicenseCreatorExample
{
    // Hosts the LicenseCreator control in a window: it shows this machine's hardware code and the
    // licence text for one category. Nothing is saved unless "Lizenz speichern" is used.
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();

            LicenseCreator creator = new LicenseCreator();
            LicenseItemCollection categories = new LicenseItemCollection();
            categories.Add(new LicenseItem { Name = "Example", Value = DateTime.Now.AddDays(30) });
            creator.LicenseCategories = categories;
            creator.Dock = DockStyle.Fill;

            Form form = new Form();
            form.Text = "LicenseCreator example";
            form.ClientSize = creator.Size;
            form.Controls.Add(creator);
            Application.Run(form);
        }
    }
}
