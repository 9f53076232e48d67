using System;
using System.Windows.Forms;
using RaldeVel.Ram.Licensing;

namespace LicenseCreatorExample
{
    // Hosts the LicenseCreator control in a window: it shows this machine's hardware code and the
    // licence text for two categories. Nothing is saved unless "Lizenz speichern" is used. The
    // example's own pass phrase, salt and init vector are set before the control makes its first
    // licence, so a licence saved in one run loads again in the next.
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();

            LicenseCalculator.Initialize("ExamplePassPhrase", "ExampleSaltValue", "ExampleInitVec16");
            LicenseCreator creator = new LicenseCreator();
            LicenseItemCollection categories = new LicenseItemCollection();
            categories.Add(new LicenseItem { Name = "Example", Value = DateTime.Now.AddDays(30) });
            categories.Add(new LicenseItem { Name = "Service", Value = DateTime.Now.AddDays(365) });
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
