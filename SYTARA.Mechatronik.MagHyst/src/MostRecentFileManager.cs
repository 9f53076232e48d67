/*
 * Keeps up to six recently used file paths in user settings under the keys RecentFiles0 to
 * RecentFiles5 and mirrors them as items in the main form's File menu. The constructor fetches the
 * main form through ObjectFactory, seeds empty slots on first run and builds the menu. AddFileName
 * and RemoveFileName rewrite the slots, packed from slot 0, and save them; neither refreshes the
 * menu, so Update has to follow. Clicking an entry raises MRUListClicked with the clicked item,
 * whose Name holds the full path.
 */
using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using SYTARA.Mechatronik.Functions;
using RaldeVel.RAM;

namespace SYTARA.Mechatronik.MagHyst
{
    /// <summary>
    /// Manages the list of most recently used files in the file menu.
    /// </summary>
    public class MostRecentFileManager
    {
        public delegate void MRUListClickedEvent(object sender, System.Windows.Forms.ToolStripMenuItem data);

        public event MRUListClickedEvent MRUListClicked;

        private myString LocalText = new myString();

        /// <summary>
        /// Count of File menu items before any recent-file entry was added; Update uses it to find
        /// where the entries go.
        /// </summary>
        private int maxCommands;

        private int maxRecentFiles;

        private UserSettingsStorage userSettings;

        private ToolStripMenuItem fileMenu;
        //--------------------------------------------
        public MostRecentFileManager()
        {
            // Relies on Program.Main having registered the form under this type and name; if no
            // MainForm comes back, every field keeps its default and no menu entries are built.
            var mainFormInstance = ObjectFactory.CreateInstance(typeof(MainForm), "MainForm") as MainForm;
            if (mainFormInstance != null)
            {
                maxRecentFiles = 6;

                userSettings = mainFormInstance.userSettings;
                fileMenu = mainFormInstance.FileToolStripMenuItem;
                maxCommands = fileMenu.DropDownItems.Count;

                userSettings.LoadData();
                // Only the first slot is checked: when it is missing, all six slots are created
                // empty and saved, so the slot keys exist before the menu is built.
                if (!userSettings.Contains("RecentFiles0"))
                {
                    for (int cnt = 0; cnt < maxRecentFiles; cnt++)
                    {
                        userSettings["RecentFiles" + cnt.ToString()] = "";
                    }
                    userSettings.Save();
                }
                Update();
            }
        }
        //-----------------------------------------------
        private int GetNumberOfMruEntries()
        {
            int retValue = 0;

            // Counts non-empty slots without stopping at gaps; callers then read slots 0 to
            // count-1, which matches the data because updateUserSettingsList writes entries packed
            // from slot 0.
            for (int cnt = 0; cnt < maxRecentFiles; cnt++)
            {
                if ((userSettings.Contains("RecentFiles" + cnt.ToString()))
                    && (userSettings["RecentFiles" + cnt.ToString()].ToString() != ""))
                {
                    retValue++;
                }
            }

            return retValue;
        }
        //-----------------------------------------------
        public void RemoveFileName(string fileName)
        {
            // Starting from an empty list means updateUserSettingsList drops fileName and shifts
            // the later entries up: A, B, C minus B gives A, C and a blank third slot.
            ArrayList mruFileList = new ArrayList();
            this.updateUserSettingsList(mruFileList, fileName);
        }
        //-----------------------------------------------
        public void AddFileName(string fileName)
        {
            ArrayList mruFileList = new ArrayList();
            // Putting the name at index 0 before the old entries are appended moves it to the top:
            // A, B, C plus B gives B, A, C, and a new name D gives D, A, B, C.
            mruFileList.Insert(0, fileName);
            this.updateUserSettingsList(mruFileList, fileName);
        }
        //-----------------------------------------------
        private void updateUserSettingsList(ArrayList mruFileList, string newFile)
        {
            userSettings.LoadData();

            int numberOfMruEntries = this.GetNumberOfMruEntries();
            for (int cnt = 0; cnt < numberOfMruEntries; cnt++)
            {
                // Skipping each old slot equal to newFile keeps the path from appearing twice; the
                // comparison is exact and case-sensitive.
                if (userSettings["RecentFiles" + cnt.ToString()].ToString() != newFile)
                {
                    mruFileList.Add(userSettings["RecentFiles" + cnt.ToString()]);
                }
            }

            // Writes the list back into all six slots and blanks the rest; an entry beyond six,
            // such as the oldest after an add to a full list, is dropped.
            for (int cnt = 0; cnt < maxRecentFiles; cnt++)
            {
                if (cnt < mruFileList.Count)
                {
                    userSettings["RecentFiles" + cnt.ToString()] = mruFileList[cnt].ToString();
                }
                else
                {
                    userSettings["RecentFiles" + cnt.ToString()] = "";
                }
            }
            userSettings.Save();
        }
        //------------------------------------------------------
        public void Update()
        {
            int numberOfMruEntries = this.GetNumberOfMruEntries();

            //Remove existing MRU-menuitems
            for (int cnt = fileMenu.DropDownItems.Count - 1; cnt >= 0; cnt--)
            {
                // Walks backwards so RemoveAt does not shift items still to be checked; everything
                // tagged MRU goes, the separator included, so Update can run repeatedly without
                // duplicating entries.
                if (fileMenu.DropDownItems[cnt].Tag != null 
                    && fileMenu.DropDownItems[cnt].Tag.ToString() == "MRU")
                {
                    fileMenu.DropDownItems.RemoveAt(cnt);
                }
            }

            //add MRU-menuitems
            for (int cnt = 0; cnt < numberOfMruEntries; cnt++)
            {
                if (userSettings.ContainsKey("RecentFiles" + cnt.ToString()))
                {
                    ToolStripMenuItem menuItem = new ToolStripMenuItem();
                    menuItem.Tag = "MRU";
                    menuItem.Name = userSettings["RecentFiles" + cnt.ToString()].ToString();
                    // Text is shortened to 55 characters for display, while Name keeps the full
                    // path for the click handler.
                    menuItem.Text =this.ShortenPathname(userSettings["RecentFiles" + cnt.ToString()].ToString(), 55);
                    menuItem.Click += this.recentFileCommand_Click;
                    
                    // Entries start just before the last original item: with 8 items at
                    // construction, the first goes to index 7 and the second to 8, so the original
                    // last item stays at the bottom.
                    fileMenu.DropDownItems.Insert(maxCommands - 1 + cnt, menuItem);
                }
            }

            //add Separator if needed
            if (numberOfMruEntries > 0)
            {
                ToolStripSeparator separator = new ToolStripSeparator();
                separator.Tag = "MRU";
                // Count - 1 places the separator after the entries and before that last original
                // item; with 8 items plus 2 entries it goes to index 9.
                fileMenu.DropDownItems.Insert(fileMenu.DropDownItems.Count - 1, separator);
            }
        }
        //-------------------------------------------------
        private void recentFileCommand_Click(object sender, EventArgs e)
        {
            this.OnMRUListClicked((ToolStripMenuItem)sender);
        }
        //-----------------------------------------------
        // This method is here prevent a really long path name. It will attempt to shorten the pathname to a length given. ("xxxx") 
        // the logic divides the long pathname so that the first part of the filename and the drive are retained, with the middle
        // of the path shortened. Directory and Volume Sepparators are kept intact.
        // If the pathname does not contain enough directories/folders to shorten, an ellipsis "..." is used.
        private string ShortenPathname(string pathname, int maxLength)
        {
            if (pathname.Length <= maxLength)
            {
                return pathname;
            }

            // A root longer than three characters, such as a UNC share root, gets a separator
            // appended, so the Substring below skips that separator too.
            string root = System.IO.Path.GetPathRoot(pathname);
            if (root.Length > 3)
            {
                root += System.IO.Path.DirectorySeparatorChar;
            }

            string[] elements = pathname.Substring(root.Length).Split(new Char[] { 
                System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar });
            int maxIndex = elements.GetLength(0) - 1;

            if (elements.GetLength(0) == 1) 
            {
                if (elements[0].Length > 5) 
                {
                    if (root.Length + 6 < maxLength)
                    {
                        // Only one element follows the root, so the path is cut to maxLength - 3
                        // characters plus dots: a 70-character path with limit 55 becomes its
                        // first 52 characters and "...".
                        return pathname.Substring(0, maxLength - 3) + "...";
                    }
                    else
                    {
                        return root + elements[0].Substring(0, 3) + "...";
                    }
                }
            }
            else
            {
                int len = 0;
                int lenIndex = 0;

                // build path, start with the root (drive) and first directory
                // set maxIndex to last directory in pathname
                if (root.Length + 4 + elements[maxIndex].Length > maxLength)
                {
                    // The file name alone is too long, so the directories become "...\" and the
                    // name is cut to fit: with root C:\...\ (7 characters) and limit 55, it keeps
                    // 45 characters and adds dots, 55 in total.
                    root += "...\\";

                    int len2 = elements[maxIndex].Length;
                    if (len2 < 6)
                    {
                        return root + elements[maxIndex];
                    }
                    int cutTo;
                    if (root.Length + 6 < maxLength)
                    {
                        cutTo = maxLength - root.Length - 3;
                    }
                    else
                    {
                        cutTo = 3;
                    }
                    return root + elements[maxIndex].Substring(0, cutTo) + "...";
                }
                else if (elements.GetLength(0) == 2)
                {
                    return root + "...\\" + elements[1];
                }
                else
                {
                    // Finds the longest directory, excluding the file name; on a tie the first one
                    // wins because the comparison is strict.
                    for (int i = 0; i < maxIndex; i++)
                    {
                        if (elements[i].Length > len)
                        {
                            lenIndex = i;
                            len = elements[i].Length;
                        }
                    }

                    // attempt to shorten the longest directory first, then
                    // get the index of the next longest directory
                    int pathLength = pathname.Length - len + 3;
                    int secondLenIndex = lenIndex + 1;

                    // pathLength is a running estimate that starts from the path with the longest
                    // directory replaced by dots; each pass widens the elided range by one
                    // directory on the left and one on the right, until the estimate fits or both
                    // ends are reached.
                    while (pathLength > maxLength)
                    {
                        if (lenIndex > 0)
                        {
                            lenIndex--;
                            pathLength -= (elements[lenIndex].Length - 1);
                        }
                        if (pathLength <= maxLength)
                        {
                            break;
                        }
                        
                        if (secondLenIndex < maxIndex)
                        {
                            secondLenIndex++;
                            pathLength -= (elements[secondLenIndex].Length - 1);
                        }

                        if (lenIndex == 0 && secondLenIndex == maxIndex)
                        {
                            break;
                        }
                    }

                    // build path
                    for (int i = 0; i < lenIndex; i++)
                    {
                        root += elements[i] + "\\";
                    }
                    // The result keeps the elements before lenIndex, then the dots, then those
                    // from secondLenIndex up to the file name, all joined with backslashes
                    // whatever separator the input used.
                    root += "...\\";
                    for (int i = secondLenIndex; i < maxIndex; i++)
                    {
                        root += elements[i] + "\\";
                    }
                    return root + elements[maxIndex];
                }
            }

            // Reached only when the single element has five or fewer characters, so such a path is
            // returned unshortened even if it exceeds maxLength.
            return pathname;
        }
        //----------------------------------------------------
        private void OnMRUListClicked(ToolStripMenuItem data)
        {
            if (this.MRUListClicked != null)
                this.MRUListClicked(this, data);
        }
    }
}
