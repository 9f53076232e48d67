/*
 * Shows program messages as rows of a details list and acts as the message service, which the
 * constructor registers with ObjectFactory outside design mode. Add drops a message when --silent
 * is on the command line or its type is switched off. Otherwise it builds a row of empty text,
 * timestamp, message, origin and additional info, with the type as image index, and hands it to
 * AddListViewItem. That method moves to the UI thread and skips a row whose message equals the
 * last row's. The type switches are the Checked state of the context-menu commands, so menu and
 * properties always agree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using SYTARA.Mechatronik.Interfaces;
using Nevron.UI.WinForm.Controls;
using Nevron.Chart.WinForm;
using RaldeVel.RAM;

namespace SYTARA.Mechatronik.Controls

{
/// <summary>
/// Description of MessageControl.
/// </summary>
public partial class MessageControl : UserControl, IMessageService, INotifyPropertyChanged
{
    /// <summary>
    /// Raised by every property setter here, even when the new value equals the old one.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Raised by both Add overloads with the built row, even when AddListViewItem skipped it as a
    /// duplicate.
    /// </summary>
    public event MessageServiceEventHandler OnAdd;

    /// <summary>
    /// Raised with null data by Delete and by the context-menu delete, once per call.
    /// </summary>
    public event MessageServiceEventHandler OnDelete;

    /// <summary>
    /// Raised with null data by Clear and by the context-menu clear.
    /// </summary>
    public event MessageServiceEventHandler OnClear;

    /// <summary>
    /// Copy raises it every time, but the context-menu copy raises it only when text reached the
    /// clipboard.
    /// </summary>
    public event MessageServiceEventHandler OnCopy;

    /// <summary>
    /// Backing flags for the View properties; each setter adjusts the column width first and then
    /// stores the flag.
    /// </summary>
    private bool viewAdditionalInformationColumn;
    private bool viewCodeColumn;
    private bool viewSourceColumn;
    /// <summary>
    /// Pixel widths a column gets when shown; column 2 has none, because it always takes the width
    /// left over.
    /// </summary>
    private int iconWidth;
    private int codeWidth;
    private int sourceWidth;
    private int additionalInfoWidth;
    private string descriptionText;
    private string additionalInfoText;

    /// <summary>
    /// InitializeComponent must run before the width fields and properties are set, because every
    /// setter touches listView columns or menu commands.
    /// </summary>
    public MessageControl()
    {
        //
        // The InitializeComponent() call is required for Windows Forms designer support.
        //
        
        if (!DesignMode)
        {
            ObjectFactory.RegisterInstance(typeof(IMessageService),
                "MessageService", this);
        }

        InitializeComponent();
        // Set before the View properties below, whose setters read these widths when a column is
        // shown.
        iconWidth = 25;
        codeWidth = 125;
        sourceWidth = 80;
        additionalInfoWidth = 80;
        
        ViewCodeColumn = true;
        ViewSourceColumn = false;
        ViewAdditionalInformationColumn = false;
        // Gives column 0 its icon width, which no View setter does, and fits column 2 to the rest.
        ResetRowSize();
        
        // Debug messages are off by default; the other three types are on.
        EnableTypeDebug = false;
        EnableTypeError = true;
        EnableTypeWarning = true;
        EnableTypeMessage = true;

        //----------------------------for unsing in AdminMode--------------------------
        string[] args = Environment.GetCommandLineArgs();
        // With --adminmode anywhere on the command line, the debug menu entry is shown and debug
        // messages are switched on.
        foreach (string a in args)
        {
            if (a == "--adminmode")
            {
                enableTypeDebugCommand.Properties.Visible = true;
                EnableTypeDebug = true; // Im Adminmode müssen Entwicklerinformationen verfügbar sein.
            }
        }
        //-----------------------------------------------------------------------------

    }

    [CategoryLocalized("Messages")]
    [DisplayNameLocalized("DescriptionText")]
    [DescriptionLocalized("Keine weiteren Informationen verfügbar ...")]
    [Browsable(true)]
    [ReadOnly(false)]
    [Localizable(true)]
    public string DescriptionText
    {
        get { return descriptionText; }
        set
        {
            descriptionText = value;
            // Column 2 is the description column, the one the width methods stretch to fill the
            // control.
            listView.Columns[2].Text = descriptionText;
            OnPropertyChanged(new PropertyChangedEventArgs("DescriptionText"));
        }
    }

    [CategoryLocalized("Messages")]
    [DisplayNameLocalized("AdditionalInfoText")]
    [DescriptionLocalized("Keine weiteren Informationen verfügbar ...")]
    [Browsable(true)]
    [ReadOnly(false)]
    [Localizable(true)]
    public string AdditionalInfoText
    {
        get { return additionalInfoText; }
        set
        {
            additionalInfoText = value;
            // Writes the header of column 4, the same column that ViewAdditionalInformationColumn
            // shows or hides.
            listView.Columns[4].Text = additionalInfoText;
            
            OnPropertyChanged(new PropertyChangedEventArgs("AdditionalInfoText"));
        }
    }

    [CategoryLocalized("Messages")]
    [DisplayNameLocalized("ViewCodeColumn")]
    [DescriptionLocalized("Keine weiteren Informationen verfügbar ...")]
    [Browsable(true)]
    [ReadOnly(false)]
    [Localizable(true)]
    public bool ViewCodeColumn
    {
        get { return viewCodeColumn;}
        set 
        {
            // A hidden column is set to width 0 rather than removed, so the column indexes 0 to 4
            // used everywhere else stay valid.
            if(value)
            {
                listView.Columns[1].Width = codeWidth;
            }
            else
            {
                listView.Columns[1].Width = 0;
            }
            // Keeps the check mark of the View Columns menu entry in step with the property.
            viewCodeCommand.Checked = value;
            viewCodeColumn = value;
            // Refits column 2 to the width freed or taken by this column.
            UpdateRowSize();
            OnPropertyChanged(new PropertyChangedEventArgs("ViewCodeColumn"));
        }
    }

    [CategoryLocalized("Messages")]
    [DisplayNameLocalized("ViewSourceColumn")]
    [DescriptionLocalized("Keine weiteren Informationen verfügbar ...")]
    [Browsable(true)]
    [ReadOnly(false)]
    [Localizable(true)]
    public bool ViewSourceColumn
    {
        get { return viewSourceColumn;}
        set
        {
            if (value)
            {
                // Column 3 is shown at sourceWidth or collapsed to zero.
                listView.Columns[3].Width = sourceWidth;
            }
            else
            {
                listView.Columns[3].Width = 0;
            }
            viewSourceCommand.Checked = value;
            viewSourceColumn = value;
            UpdateRowSize();
            OnPropertyChanged(new PropertyChangedEventArgs("ViewSourceColumn"));
        }
    }

    [CategoryLocalized("Messages")]
    [DisplayNameLocalized("ViewAdditionalInformationColumn")]
    [DescriptionLocalized("Keine weiteren Informationen verfügbar ...")]
    [Browsable(true)]
    [ReadOnly(false)]
    [Localizable(true)]
    public bool ViewAdditionalInformationColumn
    {
        get { return viewAdditionalInformationColumn;}
        set
        {
            if (value)
            {
                // Column 4 is shown at additionalInfoWidth or collapsed to zero.
                listView.Columns[4].Width = additionalInfoWidth;
            }
            else
            {
                listView.Columns[4].Width = 0;
            }
            viewAdditionalInformationCommand.Checked = value;
            viewAdditionalInformationColumn = value;
            UpdateRowSize();
            OnPropertyChanged(new PropertyChangedEventArgs("ViewAdditionalInformationColumn"));
        }
    }

    [CategoryLocalized("Messages")]
    [DisplayNameLocalized("EnableTypeDebug")]
    [DescriptionLocalized("Keine weiteren Informationen verfügbar ...")]
    [Browsable(true)]
    [ReadOnly(false)]
    [Localizable(true)]
    public bool EnableTypeDebug
    {
        // No backing field: the menu command's Checked flag is the state, so a menu click and the
        // property read the same value.
        get { return enableTypeDebugCommand.Checked; }
        set
        {
            enableTypeDebugCommand.Checked = value;
            OnPropertyChanged(new PropertyChangedEventArgs("EnableTypeDebug"));
        }
    }
    
    [CategoryLocalized("Messages")]
    [DisplayNameLocalized("EnableTypeError")]
    [DescriptionLocalized("Keine weiteren Informationen verfügbar ...")]
    [Browsable(true)]
    [ReadOnly(false)]
    [Localizable(true)]
    public bool EnableTypeError
    {
        get { return enableTypeErrorCommand.Checked; }
        set
        {
            enableTypeErrorCommand.Checked = value;
            OnPropertyChanged(new PropertyChangedEventArgs("EnableTypeError"));
        }
    }

    [CategoryLocalized("Messages")]
    [DisplayNameLocalized("EnableTypeWarning")]
    [DescriptionLocalized("Keine weiteren Informationen verfügbar ...")]
    [Browsable(true)]
    [ReadOnly(false)]
    [Localizable(true)]
    public bool EnableTypeWarning
    {
        get { return enableTypeWarningCommand.Checked; }
        set
        {
            enableTypeWarningCommand.Checked = value;
            OnPropertyChanged(new PropertyChangedEventArgs("EnableTypeWarning"));
        }
    }

    [CategoryLocalized("Messages")]
    [DisplayNameLocalized("EnableTypeMessage")]
    [DescriptionLocalized("Keine weiteren Informationen verfügbar ...")]
    [Browsable(true)]
    [ReadOnly(false)]
    [Localizable(true)]
    public bool EnableTypeMessage
    {
        get { return enableTypeMessageCommand.Checked; }
        set
        {
            enableTypeMessageCommand.Checked = value;
            OnPropertyChanged(new PropertyChangedEventArgs("EnableTypeMessage"));
        }
    }


    #region Methods

    /// <summary>
    /// Signature for the Invoke call that reruns AddListViewItem on the list's UI thread.
    /// </summary>
    private delegate void AddListViewItemCallback(ListViewItem listViewItem);

    public void AddListViewItem(ListViewItem listViewItem)
    {
        {
            // When called from another thread, the call is re-sent through Invoke, which blocks
            // until the UI thread has added or skipped the row.
            if (listView.InvokeRequired)
            {
                AddListViewItemCallback d = new AddListViewItemCallback(AddListViewItem);
                this.listView.Invoke(d, new object[] {listViewItem});
            }
            else
            {
            //Wenn noch keine Message in der Liste drin steht.
            if (listView.Items.Count == 0)
            {
                // The first row is always added, since there is nothing to compare it with.
                listView.Items.Add(listViewItem);
                this.Refresh();
            }
            else	//Es müssen Duplikate vermieden werden.
            {

                {
                    // Only the last row's message text (subitem 2) is compared: messages A, A, B
                    // give two rows, but A, B, A gives three.
                    if (listView.Items[listView.Items.Count - 1].SubItems[2].Text != listViewItem.SubItems[2].Text)
                    {
                        listView.Items.Add(listViewItem);
                        // Scrolling to the new row starts only once the list holds more than two
                        // rows.
                        if (listView.Items.Count > 2)
                        {
                        listView.EnsureVisible(listView.Items.Count - 1);
                        }
                        // Repaints the whole control, and only when a row was actually added.
                        this.Refresh();
                    }
                }
            }
            }
        }
    }

    public void Add(enumMessageTypes enumMessageTypes, string message, string origin, string additionalInfo)
    {
        //Überprüfen auf Silentparameter
        String[] args = Environment.GetCommandLineArgs();
        // Any --silent argument makes every Add call return without a row or an OnAdd event.
        foreach (String a in args)
        {
            if (a == "--silent")
            {
                return;
            }
        }

        //Wenn Debugnachrichten abgeschalten sind.
        if (EnableTypeDebug == false && enumMessageTypes == enumMessageTypes.Debug)
        {
            // Each type is dropped when its switch is off; types with no switch here always pass.
            return;
        }

        if (EnableTypeError == false && enumMessageTypes == enumMessageTypes.Error)
        {
            return;
        }

        if (EnableTypeWarning == false && enumMessageTypes == enumMessageTypes.Warning)
        {
            return;
        }

        if (EnableTypeMessage == false && enumMessageTypes == enumMessageTypes.Message)
        {
            return;
        }

        // Row layout: text empty (icon column), then subitems 1 timestamp, 2 message, 3 origin, 4
        // additional info.
        ListViewItem item = new ListViewItem("");
        // The enum's numeric value picks the image in imageList; copyCommand_Click casts it back
        // to get the type name.
        item.ImageIndex = (int)enumMessageTypes;
        item.SubItems.Add(DateTime.Now.ToString());
        item.SubItems.Add(message);
        item.SubItems.Add(origin);
        item.SubItems.Add(additionalInfo);
        AddListViewItem(item);
        // The event gets the row even if AddListViewItem dropped it as a duplicate.
        if (OnAdd != null)
        {
            OnAdd(this, item);
        }
    }

    /// <summary>
    /// Same filtering and layout as the other Add, except that the message subitem gets its own
    /// font.
    /// </summary>
    public void Add(enumMessageTypes enumMessageTypes, string message, string origin, string additionalInfo, string Format)
    {
        //Überprüfen auf Silentparameter
        String[] args = Environment.GetCommandLineArgs();
        foreach (String a in args)
        {
            if (a == "--silent")
            {
                return;
            }
        }
        //Wenn Debugnachrichten abgeschalten sind.
        if (EnableTypeDebug == false && enumMessageTypes == enumMessageTypes.Debug)
        {
            return;
        }

        if (EnableTypeError == false && enumMessageTypes == enumMessageTypes.Error)
        {
            return;
        }

        if (EnableTypeWarning == false && enumMessageTypes == enumMessageTypes.Warning)
        {
            return;
        }

        if (EnableTypeMessage == false && enumMessageTypes == enumMessageTypes.Message)
        {
            return;
        }

        // Without UseItemStyleForSubItems set to false, the list would ignore the per-subitem font
        // below.
        ListViewItem item = new ListViewItem("")
        {
            ImageIndex = (int)enumMessageTypes,
            UseItemStyleForSubItems = false
        };

        // Only the exact, case-sensitive text "bold" gives a bold message; any other value, null
        // included, keeps the control's font style.
        if (Format == "bold")
        {
            Font font = new Font(this.Font, FontStyle.Bold);
            item.SubItems.Add(DateTime.Now.ToString());
            item.SubItems.Add(message, Color.Black, Color.Empty, font);
            item.SubItems.Add(origin);
            item.SubItems.Add(additionalInfo);
            AddListViewItem(item);
        }

        else
        {
            Font font = new Font(this.Font, this.Font.Style);
            item.SubItems.Add(DateTime.Now.ToString());
            item.SubItems.Add(message, Color.Black, Color.Empty, font);
            item.SubItems.Add(origin);
            item.SubItems.Add(additionalInfo);
            AddListViewItem(item);
        }

        if (OnAdd != null)
        {
            OnAdd(this, item);
        }
    }

    /// <summary>
    /// The row index goes straight to the list's indexer, so an index outside 0 to Count-1 throws
    /// before OnDelete is raised.
    /// </summary>
    public void Delete(int Row)
    {
                listView.Items[Row].Remove(); 
                if (OnDelete != null)
                {
                    OnDelete(this, null);
                }
    }

    public void Clear()
    {
        listView.Items.Clear();
        if (OnClear != null)
        {
            OnClear(this, null);
        }
    }

    public int Count()
    {
        return listView.Items.Count;
    }

    public string Inhalt(int index)
    {
        // Returns the message text (subitem 2) of the given row.
        return listView.Items[index].SubItems[2].Text;
    }

    /// <summary>
    /// Copies the currently selected rows, one line each, and places the text on the clipboard.
    /// </summary>
    public void Copy(int startRow, int endRow)
    {

        string stringToClipboard = "";
        foreach (ListViewItem item in listView.SelectedItems)
        {
            // Each line is timestamp, tab, message, tab, origin, then "\n"; the additional info is
            // left out.
            stringToClipboard += item.SubItems[1].Text + "\t" + item.SubItems[2].Text + "\t" + item.SubItems[3].Text + "\n";
        }

        if (stringToClipboard.Length > 0)
        {
            Clipboard.SetText(stringToClipboard, TextDataFormat.Text);
        }
        // Raised even when no row was selected and the clipboard was left alone.
        if (OnCopy != null)
        {
            OnCopy(this, null);
        }
    }

    /// <summary>
    /// Sets all fixed widths from the flags and fields, then gives column 2 the rest of the control
    /// width.
    /// </summary>
    public void ResetRowSize()
    {
        listView.Columns[0].Width = iconWidth;
        listView.Columns[1].Width = ViewCodeColumn ? codeWidth : 0;
        listView.Columns[3].Width = ViewSourceColumn ? sourceWidth : 0;
        listView.Columns[4].Width = ViewAdditionalInformationColumn ? additionalInfoWidth : 0;
        
        // Example: width 600 with icon 25, code 125 and the other two hidden gives
        // 600-25-125-0-0-30 = 420; a result below 10 is raised to 10.
        int width = this.Size.Width - listView.Columns[0].Width - listView.Columns[1].Width - listView.Columns[3].Width - listView.Columns[4].Width - 30;
        if (width < 10)
        {
            listView.Columns[2].Width = 10;
        }

        else
        {
            listView.Columns[2].Width = width;
        }
    }

    /// <summary>
    /// Every resize of the list refits column 2 while keeping the other widths as they are.
    /// </summary>
    private void listView_SizeChanged(object sender, EventArgs e)
    {
        UpdateRowSize();
    }

    /// <summary>
    /// Unlike ResetRowSize, this keeps the current widths of columns 0, 1, 3 and 4 and only
    /// recomputes column 2.
    /// </summary>
    private void UpdateRowSize()
    {
        int width = listView.Columns[0].Width;
        width += listView.Columns[1].Width;
        width += listView.Columns[3].Width;
        width += listView.Columns[4].Width;

        // Example: width 300 with other columns totalling 290 gives 300-290-30 = -20, which is
        // below 10, so column 2 gets 10.
        if (this.Size.Width - width - 30 < 10)
        {
            listView.Columns[2].Width = 10;
        }

        else
        {
            listView.Columns[2].Width = this.Size.Width - width - 30;
        }
    }

    /// <summary>
    /// Does the same as Clear: removes all rows and raises OnClear.
    /// </summary>
    private void clearCommand_Click(object sender, CommandEventArgs e)
    {
        listView.Items.Clear();
        if (OnClear != null)
        {
            OnClear(this, null);
        }
    }

    /// <summary>
    /// Removes the selected rows and raises OnDelete once, whether or not any row was selected.
    /// </summary>
    private void deleteCommand_Click(object sender, CommandEventArgs e)
    {
        foreach (ListViewItem item in listView.SelectedItems)
        {
            listView.Items.Remove(item);
        }

        if (OnDelete != null)
        {
            OnDelete(this, null);
        }
    }

    /// <summary>
    /// Builds a block for each selected row: a star separator line, the type name, then subitems 1
    /// to 4, all ending in "\r\n".
    /// </summary>
    private void copyCommand_Click(object sender, CommandEventArgs e)
    {
        string stringToClipboard = "";
        foreach (ListViewItem item in listView.SelectedItems)
        {


            stringToClipboard += "********************************\r\n";

            // The image index holds the message type set by Add, so casting it back gives the enum
            // member's name.
            stringToClipboard += ((enumMessageTypes)item.ImageIndex).ToString() + "\r\n";

            stringToClipboard += item.SubItems[1].Text + "\r\n";
            stringToClipboard += item.SubItems[2].Text + "\r\n";
            stringToClipboard += item.SubItems[3].Text + "\r\n";
            stringToClipboard += item.SubItems[4].Text + "\r\n";
        }

        // With no selected row the string stays empty, so neither the clipboard nor OnCopy is
        // touched.
        if (stringToClipboard.Length > 0)
        {
            Clipboard.SetText(stringToClipboard, TextDataFormat.Text);
            if (OnCopy != null)
            {
                OnCopy(this, null);
            }
        }
    }

    private void listView_MouseUp(object sender, MouseEventArgs e)
    {
        // Only the right mouse button opens the context menu; other buttons leave it closed.
        if (e.Button == MouseButtons.Right)
        {
            // Reads the cursor position from Control.MousePosition, which is in screen
            // coordinates, and passes it with the list as owner.
            Point p = new Point(Control.MousePosition.X, Control.MousePosition.Y);
            contextMenu.Show(listView, p);

        }

    }

    /// <summary>
    /// Raises PropertyChanged only when at least one handler is attached.
    /// </summary>
    private void OnPropertyChanged(PropertyChangedEventArgs e)
    {
        if (PropertyChanged != null)
        {
            PropertyChanged(this, e);
        }
    }

    #endregion


    /// <summary>
    /// Each toggle handler flips its property, which updates the command's check mark and raises
    /// PropertyChanged.
    /// </summary>
    private void enableTypeDebugCommand_Click(object sender, CommandEventArgs e)
    {
        EnableTypeDebug = !EnableTypeDebug;
    }

    private void enableTypeErrorCommand_Click(object sender, CommandEventArgs e)
    {
        EnableTypeError = !EnableTypeError;
    }

    private void enableTypeMessageCommand_Click(object sender, CommandEventArgs e)
    {
        EnableTypeMessage = !EnableTypeMessage;
    }

    private void enableTypeWarningCommand_Click(object sender, CommandEventArgs e)
    {
        EnableTypeWarning = !EnableTypeWarning;
    }

    private void viewAdditionalInformationCommand_Click(object sender, CommandEventArgs e)
    {
        // Flips the column 4 flag, which sets the width and refits column 2.
        ViewAdditionalInformationColumn = !ViewAdditionalInformationColumn;
    }

    private void viewCodeCommand_Click(object sender, CommandEventArgs e)
    {
        ViewCodeColumn = !ViewCodeColumn;
    }

    private void viewSourceCommand_Click(object sender, CommandEventArgs e)
    {
        ViewSourceColumn = !ViewSourceColumn;
    }

    /// <summary>
    /// Restores the default column set (code shown, the other two hidden), then ResetRowSize also
    /// restores the icon width.
    /// </summary>
    private void viewRestoreCommand_Click(object sender, CommandEventArgs e)
    {
        ViewCodeColumn = true;
        ViewSourceColumn = false;
        ViewAdditionalInformationColumn = false;
        ResetRowSize();
    }

}
}
