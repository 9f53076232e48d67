namespace SYTARA.Mechatronik.MagHyst
{
    /// <summary>
    /// Positions in the image list of the project tree (ProjectTree.designer.cs: 0-7
    /// TreeNodeLevel0-7, 12 MagHyst_Logo, 13 sprung, 14 sprung_multi). The root uses 0 and the
    /// measuring node 1.
    /// </summary>
    public enum enumTreeNodeImageIndexList
    {
        DataBase = 2,
        Characteristic = 3,
        HysteresisModule = 12
    }
}
