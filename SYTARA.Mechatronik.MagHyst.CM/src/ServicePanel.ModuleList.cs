using System;
using System.Reflection;
using System.Windows.Forms;
using SYTARA.Mechatronik.Functions;

namespace SYTARA.Mechatronik.MagHyst.CM
{
    public partial class ServicePanel
    {
        /// <summary>
        /// Lists the modules of the communication module's table; the table is kept by reference.
        /// </summary>
        public void LoadModuleTable(ref System.Collections.ArrayList moduleTable)
        {
            refModuleTable = moduleTable;
            listBoxModule.Items.Clear();
            listViewModule.Items.Clear();
            foreach (ModuleParam module in refModuleTable)
                listBoxModule.Items.Add(module.ModuleName + " (" + module.SerialNumber + ")");
        }

        /// <summary>
        /// Shows every field of the selected module in the parameter view.
        /// </summary>
        private void listBoxModule_SelectedIndexChanged(object sender, EventArgs e)
        {
            listViewModule.Items.Clear();
            if (listBoxModule.SelectedIndex < 0)
                return;
            object module = refModuleTable[listBoxModule.SelectedIndex];
            foreach (FieldInfo field in typeof(ModuleParam).GetFields())
                listViewModule.Items.Add(new ListViewItem(new string[] { field.Name, Convert.ToString(field.GetValue(module)) }));
        }
    }
}
