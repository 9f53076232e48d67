using System;
using SYTARA.Mechatronik.Interfaces;

namespace SYTARA.Mechatronik.MagHyst.TreeNodes
{
    /// <summary>
    /// Root of the project tree (labelled with the project name). It has no context menu and
    /// shows the start page (RootPanel).
    /// </summary>
    [Serializable()]
    internal class RootTreeNode : BaseTreeNode
    {
        public RootTreeNode(string text, Guid guid)
        {
            Text = text;
            DataBaseGUID = guid;
            OrderObject = "";
            DataBaseTable = "";
            GuidName = "";
            SqlQuery = "";
            ImageIndex = 0;
            SelectedImageIndex = 0;
            AssociatedDockingPanels.Add(new Guid("{6F99E4D1-36F0-4312-B2CD-4DB3ADDF3ADB}"), "RootPanel");
        }
    }
}
