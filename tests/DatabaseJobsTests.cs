/*
 * Runs the program's database and project jobs from start to finish. Each test first runs itself
 * again in a child process through OwnProcess. It points APPDATA, TEMP and MAGHYST_SQL_DIR at a
 * per-test temporary folder, writes user settings, builds a MainForm, then clicks its menu items
 * or calls its private handlers by reflection. Modal windows that the jobs open are answered by a
 * timer, which takes the answers that Answer queued before the click, so the queued order must
 * match the order the windows appear. Measurements are written through the program's own DataBase
 * class, and results are checked with SQL on the current connection string and through the
 * settings file, the tree service and the message service.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using RaldeVel.RAM;
using SYTARA.Mechatronik.Functions;
using SYTARA.Mechatronik.Interfaces;
using SYTARA.Mechatronik.MagHyst;
using Xunit;

namespace MagHyst.Tests
{
    /// <summary>
    /// Part 001: the database and project jobs run as the menus, the tree and the panels run
    /// them, on fresh copies of the empty project database, through the SQL Server stand-in.
    /// </summary>
    [Collection("MainProgram")]
    public class DatabaseJobsTests : IDisposable
    {
        /// <summary>
        /// Covers public and private, instance and static members, so the helpers find designer
        /// fields, event handlers and DataBase's static members with one set of flags.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        /// <summary>
        /// A new folder for each test instance, under the system temp path read before the
        /// constructor redirects TEMP; Dispose deletes it.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "maghyst-db-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// First in, first out: each entry handles exactly one modal window, in the order the
        /// windows appear.
        /// </summary>
        private readonly Queue<Action<Form>> answers = new Queue<Action<Form>>();
        /// <summary>
        /// The Windows Forms timer ticks on the UI thread from whatever message loop is running,
        /// including a modal dialog's own loop, so a dialog opened by a blocking PerformClick still
        /// gets answered.
        /// </summary>
        private readonly Timer answerTimer = new Timer { Interval = 100 };
        /// <summary>
        /// The window given the last answer; it stays skipped until another window is answered, so
        /// an answer that has not closed its window yet is not followed by a second one.
        /// </summary>
        private Form lastAnswered;
        private MainForm form;

        public DatabaseJobsTests()
        {
            // The environment is set before any MainForm exists, so the program's settings,
            // temporary files and database files land in this folder.
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("APPDATA", dir);
            Environment.SetEnvironmentVariable("TEMP", dir);
            Environment.SetEnvironmentVariable("MAGHYST_SQL_DIR", dir);
            // Written before the program starts, so the program reads them at start-up: no
            // automatic connection, no splash screen, exports under dir.
            Settings(("AutoConnect", "false"), ("ShowSplashScreen", "false"), ("ExportDataPath", Path.Combine(dir, "export")));
            answerTimer.Tick += (s, e) =>
            {
                // The last open, visible, modal form is taken, so when one dialog opens another
                // the innermost one is answered.
                Form modal = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && f != lastAnswered);
                // With no window or no queued answer the tick does nothing, and the timer tries
                // again 100 ms later.
                if (modal == null || answers.Count == 0)
                    return;
                lastAnswered = modal;
                Action<Form> answer = answers.Dequeue();
                // Answered from the message loop rather than inside the tick, so a window the answer
                // opens gets its own answer.
                modal.BeginInvoke((Action)(() => answer(modal)));
            };
            answerTimer.Start();
        }

        public void Dispose()
        {
            // A form left open by the test may ask about unsaved measurements when it closes;
            // leftover answers are dropped and a single "No" is queued so Close does not wait on a
            // dialog.
            if (form != null && !form.IsDisposed)
            {
                answers.Clear();
                Answer("No");
                form.Close();
                form.Dispose();
            }
            answerTimer.Stop();
            try
            {
                // A file still held open makes Delete throw IOException, which is ignored so
                // cleanup never fails the test.
                Directory.Delete(dir, true);
            }
            catch (IOException)
            {
            }
        }

        // ---- A. database file ----

        [Fact]
        public void NewDatabaseMakesAnEmptyProjectFileFromTheTemplate()
        {
            // In the test runner's process this starts the same test in a child process and
            // returns true, so the body below runs only inside the child.
            if (InOwnProcess())
                return;
            Start(null);
            string file = Path.Combine(dir, "new.mdf");
            // The save dialog gets the path typed into its focused combo box and its Save button
            // pressed.
            Answer("Save", file);
            Menu("newDatabaseFileToolStripMenuItem");

            Assert.True(File.Exists(file));
            Assert.Equal(file, Setting("ProjectFileName"));
            Assert.Contains(file, ConnectionString);
            Assert.Empty(SavedNode.Nodes);
            // The new file's tree has two children under its first root node.
            Assert.Equal(2, Tree.Selected.TreeView.Nodes[0].Nodes.Count);
            Assert.Equal("32", Scalar("SELECT Value FROM MagHystInfo WHERE Parameter='DBLimit'").ToString());
            // A file made from the template cannot be extended, so the extend menu is off and
            // shrink is on.
            Assert.False((bool)Db("CanExtend"));
            Assert.False(Field<ToolStripMenuItem>(form, "extendDatabaseToolStripMenuItem").Enabled);
            Assert.True(Field<ToolStripMenuItem>(form, "shrinkDatabaseToolStripMenuItem").Enabled);
        }

        [Fact]
        public void OpenDatabaseFromTheDialogAndFromTheRecentList()
        {
            if (InOwnProcess())
                return;
            // Two separate copies of the template, so switching between them can be seen in the
            // connection string.
            string first = NewFile("first"), second = NewFile("second");
            // Start sets OpenLastProject and ProjectFileName, so the program opens this file while
            // it starts.
            Start(first);
            Assert.Equal(0, Count("SELECT count(*) FROM Measurements"));
            Answer("Open", second);
            Menu("openDatabaseFileToolStripMenuItem");

            Assert.Equal(second, Setting("ProjectFileName"));
            Assert.Contains(second, ConnectionString);
            // Opening the second file puts the one it replaces at the head of the recent list.
            Assert.Equal(first, Setting("RecentFiles0"));
            // Recent entries in the File menu are named by their full path, so the path finds the
            // item.
            ToolStripItem recent = form.FileToolStripMenuItem.DropDownItems.Cast<ToolStripItem>().Single(i => i.Name == first);

            recent.PerformClick();
            Assert.Equal(first, Setting("ProjectFileName"));
            Assert.Contains(first, ConnectionString);
            Assert.NotNull(SavedNode);
        }

        [Fact]
        public void MissingProjectFileAtStartIsReportedAndDroppedFromTheRecentList()
        {
            if (InOwnProcess())
                return;
            // This path is never copied, so the file the program is told to reopen does not exist.
            string gone = Path.Combine(dir, "gone.mdf");
            Settings(("RecentFiles0", gone));
            Start(gone);

            Assert.Contains(Messages(), m => m.Contains(gone));
            // Checks all six recent slots, RecentFiles0 to RecentFiles5.
            Assert.DoesNotContain(gone, Enumerable.Range(0, 6).Select(i => Setting("RecentFiles" + i)));
            Assert.Equal("", ConnectionString);
            Assert.Null(SavedNode);
        }

        [Fact]
        public void ShrinkRemovesOrphanRowsAndShrinksTheFile()
        {
            if (InOwnProcess())
                return;
            Start(NewFile("shrink"));
            // The returned module GUID is not used here; only the rows it creates matter.
            Guid module = AddMeasurement("Probe 1", true, "B(H)");
            // A Metadata row whose GUID matches no measurement.
            Scalar("INSERT INTO Metadata VALUES (@p0, 'Material', 'Fe')", Guid.NewGuid().ToString());
            // Deleting the measurements leaves their curves and the extra Metadata row without a
            // parent measurement, which shrink should remove.
            Scalar("DELETE FROM Measurements");
            int before = Messages().Count;
            Menu("shrinkDatabaseToolStripMenuItem");

            Assert.Equal(0, Count("SELECT count(*) FROM Metadata"));
            Assert.Equal(0, Count("SELECT count(*) FROM Charts2"));
            // Only the messages added after the shrink are counted; two of them must hold a size
            // change written with " MB -> ".
            Assert.Equal(2, Messages().Skip(before).Count(m => m.Contains(" MB -> ")));
        }

        [Fact]
        public void ExtendDatabaseWidensTheLimitAndKeepsTheCurves()
        {
            if (InOwnProcess())
                return;
            Start(NewFile("extend"));
            Guid module = AddMeasurement("Probe 1", true, "B(H)", "Psi(i)");
            // Lowers the stored limit below the template's value of 32 (see the new-database
            // test); Reload makes the program read it, which enables extend.
            Scalar("UPDATE MagHystInfo SET Value='16' WHERE Parameter='DBLimit'");
            Reload();
            // Builds one text per chart point (curve name, series, counter, x, y) and sorts them,
            // so the comparison after the extension ignores row order and internal ids.
            Func<List<string>> curves = () => ((DataRowCollection)Db("ReadRows", "Characteristic", "ModuleGUID", module.ToString())).Cast<DataRow>()
                .SelectMany(c => ((DataRowCollection)Db("ReadRows", "Charts", "ChartsGUID", c["CharacteristicGUID"].ToString())).Cast<DataRow>()
                    .Select(p => c["Display"] + " " + p["SeriesID"] + " " + p["Counter"] + " " + p["xValue"] + " " + p["yValue"])).OrderBy(s => s).ToList();
            List<string> before = curves();
            // Answers the message box that the extend job shows.
            Answer("OK");
            Menu("extendDatabaseToolStripMenuItem");
            // Waits while pumping the message loop every 50 ms until DataBase.CanExtend turns
            // false, for at most 60 seconds.
            for (Stopwatch watch = Stopwatch.StartNew(); (bool)Db("CanExtend") && watch.ElapsedMilliseconds < 60000; System.Threading.Thread.Sleep(50))
                Application.DoEvents();

            Assert.Equal("32", Scalar("SELECT Value FROM MagHystInfo WHERE Parameter='DBLimit'"));
            // Two curves of Points = 20 points each give 40 texts.
            Assert.Equal(2 * Points, before.Count);
            Assert.Equal(before, curves());
            AddMeasurement("Probe 2", true, "B(H)");
            // 40 points from Probe 1 plus 20 from the single curve of Probe 2 give 60 chart rows.
            Assert.Equal(3 * Points, Count("SELECT count(*) FROM Charts2"));
        }

        [Fact]
        public void ExitAsksForUnsavedMeasurementsKeepsThemAndRemembersTheFile()
        {
            if (InOwnProcess())
                return;
            string file = NewFile("exit");
            Start(file);
            // Written with permanent = false, so the program treats it as unsaved.
            Guid module = AddMeasurement("Live", false, "B(H)");
            Reload();
            ((TreeNode)Tree.RefMeasuringTreeNode).Nodes.Add(new TreeNode("Live"));
            // "Yes" to the save question keeps the measurement before the program closes.
            Answer("Yes");
            Menu("exitToolStripMenuItem");

            Assert.False(form.Visible);
            Assert.Equal(1, Count("SELECT count(*) FROM Measurements WHERE IsPermanent=1"));
            Assert.Equal(0, Count("SELECT count(*) FROM Characteristic2 WHERE IsPermanent=0"));
            Assert.Equal(file, Setting("RecentFiles0"));
        }

        [Fact]
        public void RemoteConnectionsAreTestedKeptAndOpenedOnceThePreferencesSwitchToAServer()
        {
            if (InOwnProcess())
                return;
            Start(null);
            // Gives the folder a Coils database for the connection tests below; no file is made
            // for the database named Missing.
            File.Copy(Template(), Path.Combine(dir, "Coils.mdf"));
            // The preferences dialog's fill sets useRemoteSQL on the dialog's preferences object
            // and presses OK through the private handler.
            Answer(null, fill: f =>
            {
                object preferences = Field<object>(f, "preferences");
                preferences.GetType().GetProperty("useRemoteSQL").SetValue(preferences, true);
                Call(f, "OkButton_Click", null, EventArgs.Empty);
            });
            Menu("preferencesToolStripMenuItem");
            Assert.Equal("true", Setting("useRemoteSQL"));
            // In remote mode the menu for opening a local file is hidden.
            Assert.False(Field<ToolStripMenuItem>(form, "openDatabaseFileToolStripMenuItem").Visible);

            var seen = new List<object>();
            // In remote mode the new-database menu opens the connection dialog, which this fill
            // drives field by field; seen collects the button states and list sizes along the way.
            Answer(null, fill: f =>
            {
                void Type(string box, string text) => Field<TextBox>(f, box).Text = text;
                void Press(string button) => Call(f, button + "_Click", null, EventArgs.Empty);
                ListBox list = Field<ListBox>(f, "databaseConnectionList");
                Type("databaseServer", "lab-server");
                Type("databaseDatabase", "Missing");
                Type("databaseUsername", "maghyst");
                Type("databasePassword", "secret");
                // Queued inside the fill for the error box that the failed test of database
                // Missing shows; the fill runs from BeginInvoke, outside the tick, so the timer
                // can answer that box.
                Answer("OK");
                Press("databaseTest");
                // After a failed test Add stays disabled; after the test with Coils it is enabled.
                seen.Add(Field<Button>(f, "databaseAdd").Enabled);
                Type("databaseDatabase", "Coils");
                Press("databaseTest");
                seen.Add(Field<Button>(f, "databaseAdd").Enabled);
                Press("databaseAdd");
                // A second connection to another server, added after its own test.
                Press("databaseNew");
                foreach (var (box, text) in new[] { ("databaseServer", "other-server"), ("databaseDatabase", "Coils"), ("databaseUsername", "x"), ("databasePassword", "y") })
                    Type(box, text);
                Press("databaseTest");
                Press("databaseAdd");
                seen.Add(list.Items.Count);
                // Editing the first entry and adding it again replaces it, so the list still holds
                // two.
                list.SelectedIndex = 0;
                Press("databaseEdit");
                Type("databaseUsername", "lab");
                Press("databaseTest");
                Press("databaseAdd");
                seen.Add(list.Items.Count);
                list.SelectedIndex = 1;
                // Deleting the second entry leaves one.
                Press("databaseDelete");
                seen.Add(list.Items.Count);
                Press("databaseOK");
            });
            Menu("newDatabaseFileToolStripMenuItem");

            Assert.Equal(new object[] { false, true, 2, 2, 1 }, seen);
            string id = Setting("currentDBConnectionID");
            Assert.Equal("lab", Setting("DB" + id + "Username"));
            // The stored password is not the typed text, but the connection string built from it
            // holds the typed password.
            Assert.NotEqual("secret", Setting("DB" + id + "Password"));
            Assert.Contains("Database='Coils'", ConnectionString);
            Assert.Contains("Password='secret'", ConnectionString);
            Assert.Empty(SavedNode.Nodes);
            Assert.Equal((string)Db("GetCurrentProjectName"), Tree.Selected.TreeView.Nodes[0].Text);
        }

        // ---- B. projects ----

        [Fact]
        public void NewOpenRenameAndDeleteAProject()
        {
            if (InOwnProcess())
                return;
            Start(NewFile("projects"));
            // Fills the new-project dialog with a name and confirms it through the private
            // handler.
            Answer(null, fill: f => { Field<TextBox>(f, "addProjectTextBox").Text = "Coils"; Call(f, "projectOK_Click", null, EventArgs.Empty); });
            Menu("newProjectToolStripMenuItem");
            // The new project gets an id other than 1, which the program opens by default.
            string coils = Setting("ProjectID");
            Assert.NotEqual("1", coils);
            Assert.Equal("Coils", Tree.Selected.TreeView.Nodes[0].Text);

            Answer(null, fill: f =>
            {
                ComboBox box = Field<ComboBox>(f, "projectComboBox");
                // Selects the first entry not named Coils, which the next assertion shows is
                // project 1.
                box.SelectedIndex = box.Items.Cast<object>().ToList().FindIndex(i => i.ToString() != "Coils");
                Call(f, "projectOK_Click", null, EventArgs.Empty);
            });
            Menu("openProjectToolStripMenuItem");
            Assert.Equal("1", Setting("ProjectID"));
            // The menu for deleting a project is off while project 1 is open.
            Assert.False(Field<ToolStripMenuItem>(form, "deleteProjectToolStripMenuItem").Enabled);

            ToolStripComboBox toolbar = Field<ToolStripComboBox>(form, "projectSelectComboBox");
            // Choosing an entry in the toolbar combo box switches the project without a dialog.
            toolbar.SelectedIndex = toolbar.Items.Cast<object>().ToList().FindIndex(i => i.ToString().Contains("Coils"));
            Assert.Equal(coils, Setting("ProjectID"));

            Answer(null, fill: f => { Field<TextBox>(f, "addProjectTextBox").Text = "Cores"; Call(f, "ProjectOK_Click", null, EventArgs.Empty); });
            Menu("renameProjectToolStripMenuItem");
            Assert.Equal("Cores", Scalar("SELECT projectName FROM Projects WHERE id=@p0", coils));
            Assert.Equal("Cores", Tree.Selected.TreeView.Nodes[0].Text);

            // A measurement in the project, so the delete must also remove its measurement and
            // chart rows.
            AddMeasurement("In Cores", true, "B(H)");
            // "Yes" confirms the delete question; afterwards the program is back on project 1.
            Answer("Yes");
            Menu("deleteProjectToolStripMenuItem");
            Assert.Equal(0, Count("SELECT count(*) FROM Projects WHERE id=@p0", coils));
            Assert.Equal(0, Count("SELECT count(*) FROM Measurements"));
            Assert.Equal(0, Count("SELECT count(*) FROM Charts2"));
            Assert.Equal("1", Setting("ProjectID"));
        }

        [Fact]
        public void DeletingProjectOneIsRefused()
        {
            if (InOwnProcess())
                return;
            Start(NewFile("first-project"));
            // The menu item is off for project 1, so it is switched on by hand to reach the
            // refusal inside the delete job.
            Field<ToolStripMenuItem>(form, "deleteProjectToolStripMenuItem").Enabled = true;
            // "OK" closes the refusal message; project 1 stays and stays selected.
            Answer("OK");
            Menu("deleteProjectToolStripMenuItem");

            Assert.Equal(1, Count("SELECT count(*) FROM Projects WHERE id=1"));
            Assert.Equal("1", Setting("ProjectID"));
        }

        [Fact]
        public void SaveKeepsAndDiscardDropsUnsavedMeasurements()
        {
            if (InOwnProcess())
                return;
            Start(NewFile("save"));
            AddMeasurement("Kept", false, "B(H)");
            ((TreeNode)Tree.RefMeasuringTreeNode).Nodes.Add(new TreeNode("Kept"));
            Menu("saveProjectToolStripMenuItem");
            Assert.Equal(1, Count("SELECT count(*) FROM HysteresisModule WHERE IsPermanent=1"));
            Assert.Single(SavedNode.Nodes);
            Assert.True(Field<ToolStripMenuItem>(form, "exportProjectToolStripMenuItem").Enabled);

            AddMeasurement("Dropped", false, "B(H)");
            ((TreeNode)Tree.RefMeasuringTreeNode).Nodes.Add(new TreeNode("Dropped"));
            // Two answers, in the order their windows appear: "No" to the question about the
            // unsaved measurement, then the open-project dialog confirmed with its current choice.
            Answer("No");
            Answer(null, fill: f => Call(f, "projectOK_Click", null, EventArgs.Empty));
            Menu("openProjectToolStripMenuItem");
            // Declining drops the unsaved measurement, leaving only the one saved earlier.
            Assert.Equal(0, Count("SELECT count(*) FROM Measurements WHERE Display='Dropped'"));
            Assert.Equal(1, Count("SELECT count(*) FROM Measurements"));
        }

        [Fact]
        public void ShowAllMeasurementsListsOtherProjectsWithTheirNames()
        {
            if (InOwnProcess())
                return;
            Start(NewFile("all"));
            AddMeasurement("Here", true, "B(H)");
            // AddProject returns the new project's id, which MoveToProject takes below.
            int other = (int)Db("AddProject", "Other");
            Guid there = AddMeasurement("There", true, "B(H)");
            Db("MoveToProject", there.ToString(), other);
            Reload();
            Assert.Single(SavedNode.Nodes);

            // Each click toggles the ShowAllMeasurements setting between on and off.
            Menu("showAllMeasurementsToolStripMenuItem");
            Assert.Equal("1", Setting("ShowAllMeasurements"));
            // Measurements from other projects carry their project name in brackets.
            Assert.Contains(SavedNode.Nodes.Cast<TreeNode>(), n => n.Text == "There (Other)");
            Assert.Equal(2, SavedNode.Nodes.Count);

            Menu("showAllMeasurementsToolStripMenuItem");
            Assert.Single(SavedNode.Nodes);
        }

        [Fact]
        public void MoveASavedMeasurementToAnotherProject()
        {
            if (InOwnProcess())
                return;
            Start(NewFile("move"));
            Db("AddProject", "Target");
            Guid module = AddMeasurement("Moving", true, "B(H)");
            Reload();
            TreeNode node = SavedNode.Nodes[0];
            TreeView tree = node.TreeView;
            // A right click at the node's bounds builds the tree's context menu for that node; the
            // menu is then closed and its command is run directly.
            Call(tree, "ProjectTree_MouseUp", tree, new MouseEventArgs(MouseButtons.Right, 1, node.Bounds.X + 2, node.Bounds.Y + 2, 0));
            ((ContextMenuStrip)Field<object>(tree, "contextMenu")).Close();
            object command = Field<object>(tree, "changeProject1Command");
            Call(command, "OnClick");

            // The measurement's Project_ID now resolves to the name Target, and the current
            // project's saved list is empty.
            Assert.Equal("Target", Db("GetProjectNameForID", Scalar("SELECT Project_ID FROM Measurements").ToString()));
            Assert.Empty(SavedNode.Nodes);
        }

        // A saved curve of three series dragged with the mouse (xdotool) from the tree into the characteristic tool
        // (curve 0 hidden by default), then Hide curve 0 in the tool's menu switched off.
        [Fact]
        public void CurveDraggedIntoTheCharacteristicToolAndCurveZeroShownAgain()
        {
            if (InOwnProcess())
                return;
            Start(NewFile("tool"));
            AddMeasurement("Tool", true, "B(H)");
            // Splits the curve into three series: series 0 keeps its 10 points, and the five
            // series-1 points with Counter from -32763 to -32759 move to series 2, leaving 5
            // points in each of series 1 and 2.
            Scalar("UPDATE Charts2 SET SeriesID=2 WHERE SeriesID=1 AND Counter>=-32763; UPDATE Characteristic2 SET SeriesCount=3");
            Reload();
            // The form must be on screen so the tree and the chart have screen coordinates for the
            // mouse drag.
            form.Show();
            Menu("characteristicToolToolStripMenuItem");
            CharacteristicToolForm tool = Application.OpenForms.OfType<CharacteristicToolForm>().Single();
            var chart = Field<SYTARA.Mechatronik.Controls.ChartControl>(tool, "chartControl1");
            TreeNode curve = SavedNode.Nodes[0].Nodes[0];
            curve.EnsureVisible();
            Application.DoEvents();
            // Screen points: the left part of the curve's node, and the middle of the tool's
            // chart.
            System.Drawing.Point from = curve.TreeView.PointToScreen(new System.Drawing.Point(curve.Bounds.X + 5, curve.Bounds.Y + curve.Bounds.Height / 2));
            System.Drawing.Point to = chart.PointToScreen(new System.Drawing.Point(chart.Width / 2, chart.Height / 2));
            // xdotool moves the real pointer with pauses; the small first move starts the drag,
            // and the last small move over the chart comes before the button is released.
            Process.Start("xdotool", $"mousemove {from.X} {from.Y} mousedown 1 sleep 0.3 mousemove {from.X + 20} {from.Y + 5} sleep 0.3 mousemove {to.X} {to.Y} sleep 0.3 mousemove {to.X + 5} {to.Y + 5} sleep 0.3 mouseup 1");
            // Pumps messages every 10 ms, for at most 1000 rounds, until the drop has added a
            // series.
            for (int i = 0; i < 1000 && chart.SeriesCollection.Count == 0; i++, System.Threading.Thread.Sleep(10))
                Application.DoEvents();
            // With series 0 hidden, 5 + 5 = 10 points, that is Points / 2, reach the chart.
            Assert.Equal(Points / 2, chart.SeriesCollection.Single().X.Count);

            Call(Field<object>(tool, "nCommandHideCurve0"), "OnClick");
            // With curve 0 shown again, all 20 points are in the series, and the choice is saved
            // as False.
            Assert.Equal(Points, chart.SeriesCollection.Single().X.Count);
            Assert.Equal("False", Setting("HideCurve0"));
        }

        // ---- C. measurement rows ----

        [Fact]
        public void RenameWithF2AndDeleteWithDelOnASavedMeasurement()
        {
            if (InOwnProcess())
                return;
            Start(NewFile("rename"));
            AddMeasurement("Old", true, "B(H)");
            AddMeasurement("Gone", true, "B(H)", "Psi(i)");
            Reload();
            TreeView tree = SavedNode.TreeView;
            TreeNode old = SavedNode.Nodes.Cast<TreeNode>().Single(n => n.Text == "Old");

            tree.SelectedNode = old;
            // F2 puts the selected node into label editing; the end of the edit is then raised by
            // hand with the new text.
            Call(tree, "ProjectTree_KeyDown", tree, new KeyEventArgs(Keys.F2));
            Call(tree, "ProjectTree_AfterLabelEdit", tree, new NodeLabelEditEventArgs(old, "New: name"));
            // The colon in the typed name is removed before the name is shown and stored.
            Assert.Equal("New name", old.Text);
            Assert.Equal(1, Count("SELECT count(*) FROM Measurements WHERE Display='New name'"));

            tree.SelectedNode = SavedNode.Nodes.Cast<TreeNode>().Single(n => n.Text == "Gone");
            Call(tree, "ProjectTree_KeyDown", tree, new KeyEventArgs(Keys.Delete));
            Assert.Single(SavedNode.Nodes);
            Assert.Equal(0, Count("SELECT count(*) FROM Measurements WHERE Display='Gone'"));
            // Gone had two curves and Old one; deleting Gone leaves Old's single characteristic.
            Assert.Equal(1, Count("SELECT count(*) FROM Characteristic2"));
        }

        [Fact]
        public void TheMeasurementListsGetTheirContextMenuWithAnEmptyClipboard()
        {
            if (InOwnProcess())
                return;
            Start(NewFile("empty-clipboard"));
            // With an empty clipboard, paste must be in both menus but disabled.
            Clipboard.Clear();
            foreach (TreeNode node in new[] { (TreeNode)Tree.RefMeasuringTreeNode, SavedNode })
            {
                TreeView tree = node.TreeView;
                // A right click on each list's root node builds that tree's context menu.
                Call(tree, "ProjectTree_MouseUp", tree, new MouseEventArgs(MouseButtons.Right, 1, node.Bounds.X + 2, node.Bounds.Y + 2, 0));
                var menu = Field<Nevron.UI.WinForm.Controls.NContextMenu>(tree, "contextMenu");
                menu.Close();
                var paste = Field<Nevron.UI.WinForm.Controls.NCommand>(tree, "pasteCommand");
                Assert.Contains(paste, menu.Commands.Cast<object>());
                Assert.False(paste.Enabled);
            }
        }

        [Fact]
        public void MetadataRowsAreSavedOnLeavingTheNode()
        {
            if (InOwnProcess())
                return;
            Start(NewFile("metadata"));
            Guid first = AddMeasurement("First", true, "B(H)");
            AddMeasurement("Second", true, "B(H)");
            Reload();
            TreeView tree = SavedNode.TreeView;
            tree.SelectedNode = SavedNode.Nodes.Cast<TreeNode>().Single(n => n.Text == "First");
            Control panel = Controls(form).Single(c => c.GetType().Name == "MetaDataPanel");
            TableLayoutPanel table = Field<TableLayoutPanel>(panel, "tableLayoutPanel1");
            // Adds an empty row to the panel's table; the last row holds the new name and value
            // boxes.
            Call(panel, "addRowButton_Click", null, EventArgs.Empty);
            int row = table.RowCount - 1;
            table.GetControlFromPosition(0, row).Text = "Material";
            table.GetControlFromPosition(1, row).Text = "M330-35A";

            // Selecting another measurement makes the panel store the rows of the one it leaves.
            tree.SelectedNode = SavedNode.Nodes.Cast<TreeNode>().Single(n => n.Text == "Second");
            Assert.Equal("M330-35A", Scalar("SELECT value FROM Metadata WHERE measurement_guid=@p0 AND parameter='Material'", first.ToString()));
        }

        [Fact]
        public void CurveIsShownAndItsSettingsAreWrittenBack()
        {
            if (InOwnProcess())
                return;
            Start(NewFile("curve"));
            Guid module = AddMeasurement("Curve", true, "B(H)");
            Reload();
            TreeView tree = SavedNode.TreeView;
            TreeNode curve = SavedNode.Nodes[0].Nodes[0];
            tree.SelectedNode = curve;
            Control panel = Controls(form).Single(c => c.GetType().Name == "DBCharacteristicPanel");
            // Selecting a curve node shows it in the panel's chart.
            Assert.NotEmpty(Field<SYTARA.Mechatronik.Controls.ChartControl>(panel, "chartControl1").SeriesCollection);

            // According to the assertions below, the close box is stored in coGraphAdjust, and the
            // center and filter boxes in coCenter and coFilter.
            Field<CheckBox>(panel, "centerCheckBox").Checked = true;
            Field<CheckBox>(panel, "closeCheckBox").Checked = true;
            Field<CheckBox>(panel, "filterCheckBox").Checked = true;
            Field<TextBox>(panel, "commentTextBox").Text = "annealed";
            // The comment is written on validation, so the handler is called after the text is
            // set.
            Call(panel, "CommentTextBox_Validated", null, EventArgs.Empty);
            Field<ColorDialog>(panel, "colorDialog").Color = System.Drawing.Color.Red;
            // "OK" closes the color dialog, keeping the red set in its Color before it opened.
            Answer("OK");
            Call(panel, "ColorButton_Click", null, EventArgs.Empty);
            string where = " FROM Characteristic2 WHERE ModuleGUID=@p0";
            // The color column holds the Win32 value of the color; Count turns each read value
            // into a long.
            Assert.Equal(System.Drawing.ColorTranslator.ToWin32(System.Drawing.Color.Red), Count("SELECT Color" + where, module.ToString()));
            Assert.Equal(1, Count("SELECT coCenter" + where, module.ToString()));
            Assert.Equal(1, Count("SELECT coGraphAdjust" + where, module.ToString()));
            Assert.Equal(1, Count("SELECT coFilter" + where, module.ToString()));
            Assert.Equal("annealed", Scalar("SELECT Comment" + where, module.ToString()));
        }

        // ---- D. data exchange ----

        [Fact]
        public void ExportXmlOfAMeasurementAProjectAndAllProjectsThenImport()
        {
            if (InOwnProcess())
                return;
            Start(NewFile("export"));
            Guid module = AddMeasurement("Exported", true, "B(H)", "Psi(i)");
            int other = (int)Db("AddProject", "Other");
            Db("MoveToProject", AddMeasurement("Elsewhere", true, "B(H)").ToString(), other);
            Reload();
            TreeView tree = SavedNode.TreeView;
            // A single measurement is written as .mml; a project and all projects are written as
            // .mmlz.
            string single = Path.Combine(dir, "single.mml"), project = Path.Combine(dir, "project.mmlz"), all = Path.Combine(dir, "all.mmlz");

            // Selecting a measurement node exports just that measurement.
            tree.SelectedNode = SavedNode.Nodes[0];
            Answer("Save", single);
            Call(tree, "ExportXMLCommand_Click", null, null);

            Answer("Save", project);
            Menu("exportProjectToolStripMenuItem");
            // Exporting all projects from the saved list's root needs ShowAllMeasurements on,
            // which is written straight into the settings file and turned off again afterwards.
            Settings(("ShowAllMeasurements", "1"));
            tree.SelectedNode = SavedNode;
            Answer("Save", all);
            Call(tree, "ExportXMLCommand_Click", null, null);
            Settings(("ShowAllMeasurements", "0"));

            Assert.Contains("Exported", File.ReadAllText(single));
            // The all-projects file also holds Elsewhere from the Other project, so it is larger
            // than the project file.
            Assert.True(new FileInfo(project).Length > 0 && new FileInfo(all).Length > new FileInfo(project).Length);

            // A new program instance on a fresh file, so the imports start from an empty database.
            Start(NewFile("import"));
            Answer("Open", single);
            Menu("importMeasurementsToolStripMenuItem");
            Assert.Equal("Exported", SavedNode.Nodes.Cast<TreeNode>().Single().Text);
            Assert.True(Field<ToolStripMenuItem>(form, "exportProjectToolStripMenuItem").Enabled);
            // Both curves of Exported arrive, with 2 × 20 chart rows.
            Assert.Equal(2, SavedNode.Nodes[0].Nodes.Count);
            Assert.Equal(2 * Points, Count("SELECT count(*) FROM Charts2"));
            // The imported measurement gets a new module GUID.
            Assert.NotEqual(module.ToString(), Scalar("SELECT ModuleGUID FROM Measurements").ToString());

            Answer("Open", all);
            Menu("importMeasurementsToolStripMenuItem");
            // The all-projects file adds Exported and Elsewhere again, so the list holds 3.
            Assert.Equal(3, SavedNode.Nodes.Count);

            // an export from before version 2112 calls the curve "B(H)-Kennlinie"; the import renames it
            string old = Path.Combine(dir, "old.mml");
            // Lowers the file's stored version to 2111 and gives the B(H) curve its earlier name.
            File.WriteAllText(old, File.ReadAllText(single).Replace("<Value>" + Db("GetDBVersion") + "</Value>", "<Value>2111</Value>")
                .Replace("<Display>B(H)</Display>", "<Display>B(H)-Kennlinie</Display>"));
            Answer("Open", old);
            Menu("importMeasurementsToolStripMenuItem");
            // B(H) curves: one from single, two from all (Exported and Elsewhere) and one from
            // old, renamed on import, give 4.
            Assert.Equal(4, Count("SELECT count(*) FROM Characteristic2 WHERE Display='B(H)'"));

            // an export from before the Metadata table keeps its texts in CommonInfo; they come in as Metadata
            string common = Path.Combine(dir, "common.mml");
            string text = File.ReadAllText(single);
            // The CommonInfo element goes in just before the last closing tag, inside the file's
            // root element.
            File.WriteAllText(common, text.Insert(text.LastIndexOf("</"), "<CommonInfo><CommonInfoGUID>" + module + "</CommonInfoGUID><Comment>annealed</Comment></CommonInfo>"));
            Answer("Open", common);
            Menu("importMeasurementsToolStripMenuItem");
            Assert.Equal(1, Count("SELECT count(*) FROM Metadata WHERE parameter='Comment' AND value='annealed'"));
        }

        [Fact]
        public void ImportOfAFileFromANewerDatabaseIsReported()
        {
            if (InOwnProcess())
                return;
            Start(NewFile("newer"));
            string bad = Path.Combine(dir, "newer.mml");
            // A minimal file whose stored version is 9999, with one measurement.
            File.WriteAllText(bad, "<NewDataSet><MagHystInfo><Parameter>DBVersion</Parameter><Value>9999</Value></MagHystInfo><Measurements><ModuleGUID>" + Guid.NewGuid() + "</ModuleGUID></Measurements></NewDataSet>");
            int before = Messages().Count;
            Answer("Open", bad);
            Menu("importMeasurementsToolStripMenuItem");

            // The refusal adds a message, and no measurement is imported.
            Assert.True(Messages().Count > before);
            Assert.Equal(0, Count("SELECT count(*) FROM Measurements"));
        }

        [Fact]
        public void ExportAsciiInEachFormat()
        {
            if (InOwnProcess())
                return;
            Start(NewFile("ascii"));
            // Ascii has three curves; NoU lacks the U(t) curve.
            AddMeasurement("Ascii", true, "B(H)", "Psi(i)", "U(t)");
            AddMeasurement("NoU", true, "B(H)", "Psi(i)");
            Reload();
            TreeView tree = SavedNode.TreeView;
            TreeNode module = SavedNode.Nodes[0];
            string export = Path.Combine(dir, "export");
            foreach (string format in new[] { "twocolumn", "legacy" })
            {
                Settings(("AsciiFormatSelect", format), ("ExportDataPath", Path.Combine(export, format)));
                tree.SelectedNode = module;
                Call(tree, "ExportASCIICommand_Click", null, null);
                // twocolumn and legacy write files into the export folder without a dialog; three
                // files come from Ascii's three curves.
                Assert.Equal(3, Directory.GetFiles(Path.Combine(export, format), "*.txt", SearchOption.AllDirectories).Length);
            }
            foreach (string format in new[] { "multicolumn", "se" })
            {
                Settings(("AsciiFormatSelect", format));
                tree.SelectedNode = module;
                // multicolumn and se ask for a single file name through a save dialog.
                Answer("Save", Path.Combine(export, format + ".txt"));
                Call(tree, "ExportASCIICommand_Click", null, null);
                Assert.True(new FileInfo(Path.Combine(export, format + ".txt")).Length > 0);
            }
            // a measurement without a U(t) curve has no segment counts to write
            tree.SelectedNode = SavedNode.Nodes.Cast<TreeNode>().Single(n => n.Text == "NoU");
            Settings(("AsciiFormatSelect", "multicolumn"));
            int before = Messages().Count;
            Answer("Save", Path.Combine(export, "nou.txt"));
            Call(tree, "ExportASCIICommand_Click", null, null);
            // For NoU the only message added is the row count for its 20 points.
            Assert.Equal(new[] { "NoU: " + Points + " Zeilen exportiert." }, Messages().Skip(before));
            Settings(("AsciiFormatSelect", "legacy"));
            // With a single curve selected, the legacy format asks for a file name, here with the
            // .tab extension.
            tree.SelectedNode = module.Nodes.Cast<TreeNode>().Single(n => n.Text == "B(H)");
            Answer("Save", Path.Combine(export, "maxwell.tab"));
            Call(tree, "ExportASCIICommand_Click", null, null);
            Assert.True(new FileInfo(Path.Combine(export, "maxwell.tab")).Length > 0);
        }

        [Fact]
        public void PreferencesChooseTheAsciiFormatAndRefuseABadNamingPattern()
        {
            if (InOwnProcess())
                return;
            Start(NewFile("preferences"));
            AddMeasurement("Prefs", true, "B(H)");
            Reload();
            var refused = new List<string>();
            // Sets the dialog's preferences object directly and presses OK twice: first with a bad
            // pattern, then with a valid one.
            Answer(null, fill: f =>
            {
                object preferences = Field<object>(f, "preferences");
                void Set(string name, object value) => preferences.GetType().GetProperty(name).SetValue(preferences, value);
                Set("AsciiFormatSelect", "twocolumn");
                Set("ValueSeparator", ";");
                Set("autoNamingPattern", "Probe_[a]");
                // Queued for the message that refuses the bad pattern.
                Answer("OK");
                Call(f, "OkButton_Click", null, EventArgs.Empty);
                // Read while the dialog is still open: the settings still hold the previous
                // pattern and format, so nothing was stored.
                refused.AddRange(new[] { Setting("autoNamingPattern"), Setting("AsciiFormatSelect") });
                Set("autoNamingPattern", "Probe_[1:1:00]");
                Call(f, "OkButton_Click", null, EventArgs.Empty);
            });
            Menu("preferencesToolStripMenuItem");
            Assert.Equal(new[] { "[1:1:000]", "legacy" }, refused);
            // Every queued answer was used, so the refusal message did appear.
            Assert.Empty(answers);
            Assert.Equal("Probe_[1:1:00]", Setting("autoNamingPattern"));

            SavedNode.TreeView.SelectedNode = SavedNode.Nodes[0];
            Call(SavedNode.TreeView, "ExportASCIICommand_Click", null, null);
            string file = Directory.GetFiles(Path.Combine(dir, "export"), "*.txt", SearchOption.AllDirectories).Single();
            // The last non-empty line of the two-column export, split at the chosen separator,
            // gives two fields.
            Assert.Equal(2, File.ReadAllLines(file).Last(l => l.Length > 0).Split(';').Length);
        }

        [Fact]
        public void PsiConversionRescalesPsiCurvesBothWays()
        {
            if (InOwnProcess())
                return;
            Start(NewFile("psi"));
            AddMeasurement("Psi", true, "Psi(i)", "B(H)");
            // Largest x value among the points of the curve with the given name.
            string psi = "SELECT max(xValue) FROM Charts2 JOIN Characteristic2 ON id=CharacteristicID WHERE Display=@p0";
            double before = Convert.ToDouble(Scalar(psi, "Psi(i)")), other = Convert.ToDouble(Scalar(psi, "B(H)"));

            Menu("psiiPsiuToolStripMenuItem");
            Assert.True((bool)Db("CheckPsiUMod"));
            // After the conversion the curve is named Psi(U) and its largest x value is twice the
            // one before, to 4 decimal places; the B(H) curve is not changed.
            Assert.Equal(2 * before, Convert.ToDouble(Scalar(psi, "Psi(U)")), 4);
            Assert.Equal(other, Convert.ToDouble(Scalar(psi, "B(H)")));

            Menu("psiiPsiuToolStripMenuItem");
            Assert.False((bool)Db("CheckPsiUMod"));
            // The second click converts back to Psi(i) with the original largest x value.
            Assert.Equal(before, Convert.ToDouble(Scalar(psi, "Psi(i)")), 4);
        }

        // ---- helpers: settings, database file, program start, menus and dialogs ----

        private static void Settings(params (string key, string value)[] values)
        {
            // Each call loads the stored settings, adds the given pairs and saves, so the program
            // reads them at its next read.
            UserSettingsStorage settings = new UserSettingsStorage("IMG", "MagHyst modular", "maghyst.user.settings");
            foreach (var (key, value) in values)
                ((Hashtable)settings).Add(key, value);
            settings.Save();
        }

        /// <summary>
        /// Read from a new storage object each time, so the value is whatever the program saved
        /// last.
        /// </summary>
        private static string Setting(string key) => new UserSettingsStorage("IMG", "MagHyst modular", "maghyst.user.settings")[key].ToString();

        /// <summary>The empty project database beside MagHyst.exe (001's build makes it).</summary>
        private static string Template() => Path.Combine(Application.StartupPath, "MaghystEmpty.mdf");

        /// <summary>Runs the job in a process of its own (see OwnProcess); false inside that process.</summary>
        private static bool InOwnProcess([CallerMemberName] string test = "")
        {
            // Inside the child process the test body runs.
            if (OwnProcess.Inside(typeof(DatabaseJobsTests), test))
                return false;
            // The child gets 180000 ms, that is three minutes, to run the one test.
            OwnProcess.Run(typeof(DatabaseJobsTests), test, 180000);
            return true;
        }

        /// <summary>A fresh copy of the empty project database.</summary>
        private string NewFile(string name)
        {
            string file = Path.Combine(dir, name + ".mdf");
            // Overwrites any earlier copy of the same name.
            File.Copy(Template(), file, true);
            return file;
        }

        /// <summary>Starts the program with the given project file reopened (or none).</summary>
        private MainForm Start(string projectFile)
        {
            // ConnectionString is a static DataBase property, so it is cleared here, before an
            // earlier start's connection reaches the new form.
            DbSet("ConnectionString", "");
            // With null the program starts with no project file.
            if (projectFile != null)
                Settings(("OpenLastProject", "true"), ("ProjectFileName", projectFile));
            form = new MainForm();
            return form;
        }

        /// <summary>
        /// Points per curve, split into two series of 10.
        /// </summary>
        private const int Points = 20;

        /// <summary>A measurement with curves, written through DataBase's own methods as the panels write it.</summary>
        private static Guid AddMeasurement(string name, bool permanent, params string[] curves)
        {
            Guid module = Guid.NewGuid();
            // Each row follows the same order: ClearArrays, AddTreeNodeReleatedItems where the
            // panels use it, one AddValue per column, then Insert, which must report one row.
            Db("ClearArrays");
            Db("AddTreeNodeReleatedItems", "HysteresisModule");
            Db("AddValue", "HysteresisModule", "HysteresisModuleGUID", module);
            Db("AddValue", "HysteresisModule", "Display", name);
            foreach (var (column, value) in new[] { ("OuterDiameter", 0.04), ("InnerDiameter", 0.03), ("HeightOrLength", 0.01), ("IronTrackLength", 0.11),
                ("IronCrossSectionArea", 5e-5), ("PrimaryWindingCount", 100.0), ("SecondaryWindingCount", 50.0), ("MeasuredResistance", 2.0), ("SamplingInterval", 1e-4) })
                Db("AddValue", "HysteresisModule", column, value);
            foreach (string column in new[] { "ChoseConnection", "ChoseResistance", "ChoseGeometry", "ChoseCharacteristic" })
                Db("AddValue", "HysteresisModule", column, 0);
            Assert.Equal(1, (int)Db("Insert", "HysteresisModule"));
            foreach (string curve in curves)
            {
                Guid id = Guid.NewGuid();
                Db("ClearArrays");
                Db("AddTreeNodeReleatedItems", "Characteristic");
                Db("AddValue", "Characteristic", "ModuleGUID", module);
                Db("AddValue", "Characteristic", "CharacteristicGUID", id);
                foreach (string column in new[] { "Display", "Title" })
                    Db("AddValue", "Characteristic", column, curve);
                Db("AddValue", "Characteristic", "TitleX", "H, A/m");
                Db("AddValue", "Characteristic", "TitleY", "B, T");
                Db("AddValue", "Characteristic", "SeriesCount", 2);
                Db("AddValue", "Characteristic", "Color", 0xFF0000);
                Db("AddValue", "Characteristic", "LegendStyle", 3);
                Db("AddValue", "Characteristic", "coAveragePoints", 1.0);
                Db("AddValue", "Characteristic", "coDataReductionTol", "0");
                Db("AddValue", "Characteristic", "coChartType", "Hysteresis");
                Db("AddValue", "Characteristic", "PartOfDataSheet", true);
                foreach (string option in new[] { "coGraphAdjustNK", "coDataReduction", "coGraphAdjust", "coAverage", "coPeak", "coCenter", "coFilter" })
                    Db("AddValue", "Characteristic", option, false);
                Assert.Equal(1, (int)Db("Insert", "Characteristic"));
                for (int i = 0; i < Points; i++)
                {
                    Db("ClearArrays");
                    Db("AddValue", "Charts", "ChartsGUID", id);
                    // i from 0 to 9 gives series 0, and i from 10 to 19 gives series 1.
                    Db("AddValue", "Charts", "SeriesID", 2 * i / Points);
                    // Counters run from -32768 to -32759 in each series; i = 15, for example,
                    // gives 5 - 32768 = -32763.
                    Db("AddValue", "Charts", "Counter", i % (Points / 2) - 32768);
                    Db("AddValue", "Charts", "IsPermanent", false);
                    // x spans ±100, and y is a sine shifted by 0.3 radians, so the points draw a
                    // loop.
                    Db("AddValue", "Charts", "xValue", Math.Sin(i * Math.PI / 10) * 100);
                    Db("AddValue", "Charts", "yValue", Math.Sin(i * Math.PI / 10 + 0.3));
                    Assert.Equal(1, (int)Db("Insert", "Charts"));
                }
            }
            // Only measurements marked permanent count as saved; others stay in the live list.
            if (permanent)
                Db("SetPermanent", "HysteresisModule");
            return module;
        }

        /// <summary>
        /// DataBase is looked up by name in the program's assembly and reached through reflection.
        /// </summary>
        private static Type DataBaseType => typeof(MainForm).Assembly.GetType("SYTARA.Mechatronik.MagHyst.DataBase");

        private static object Db(string method, params object[] args)
        {
            // The first method with that name and parameter count whose parameter types accept the
            // arguments; a null argument fits any parameter. Static methods are invoked with a
            // null target.
            MethodInfo m = DataBaseType.GetMethods(Any).First(x => x.Name == method && x.GetParameters().Length == args.Length
                && x.GetParameters().Select((p, i) => args[i] == null || p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok));
            try
            {
                return m.Invoke(null, args);
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the program's own exception instead of the reflection wrapper, so
                // assertions and failures show the real error.
                throw e.InnerException;
            }
        }

        private static void DbSet(string property, object value) => DataBaseType.GetProperty(property, Any).SetValue(null, value);

        private static string ConnectionString => (string)DataBaseType.GetProperty("ConnectionString", Any).GetValue(null);

        private static object Scalar(string sql, params object[] args)
        {
            // A new connection on the program's current connection string for each query;
            // arguments are bound in order as @p0, @p1 and so on.
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            using (SqlCommand command = new SqlCommand(sql, connection))
            {
                for (int i = 0; i < args.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, args[i]);
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Also used for single numeric columns other than counts, such as Color and the option
        /// flags.
        /// </summary>
        private static long Count(string sql, params object[] args) => Convert.ToInt64(Scalar(sql, args));

        private static T Field<T>(object owner, string name)
        {
            // The first field of that name holding a value, from the class down to its bases (the
            // panels for saved curves repeat their base's designer fields without filling them).
            for (Type type = owner.GetType(); ; type = type.BaseType)
                if (type.GetField(name, Any)?.GetValue(owner) is T value)
                    return value;
        }

        /// <summary>
        /// Picks the first method with that name and parameter count only, without checking
        /// argument types.
        /// </summary>
        private static object Call(object owner, string method, params object[] args)
        {
            try
            {
                return owner.GetType().GetMethods(Any).First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(owner, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>
        /// PerformClick runs the menu handler at once, so any dialog it opens must already have an
        /// answer queued.
        /// </summary>
        private void Menu(string item) => Field<ToolStripMenuItem>(form, item).PerformClick();

        /// <summary>Answers the next modal window (message box, dialog) by pressing the named button.</summary>
        private void Answer(string button, string fileName = null, Action<Form> fill = null)
        {
            // The answer runs against the window it is given: it types the file name, runs fill,
            // then presses the button whose text, with & removed, equals the given name.
            answers.Enqueue(f =>
            {
                if (fileName != null)
                    Controls(f).OfType<ComboBox>().First(c => c.Focused).Text = fileName;
                fill?.Invoke(f);
                if (button != null)
                    Controls(f).OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick();
            });
        }

        /// <summary>
        /// Depth first: each control comes before its own children.
        /// </summary>
        private static IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in Controls(child))
                    yield return grandChild;
            }
        }

        /// <summary>The project change the program runs after a database or project switch: tree, toolbar, menus.</summary>
        private void Reload() => Call(form, "ProjectChange", null, null);

        /// <summary>
        /// Resolved from ObjectFactory on each use, so it is the service the running program uses.
        /// </summary>
        private static ITreeViewService Tree => (ITreeViewService)ObjectFactory.CreateInstance(typeof(ITreeViewService), "TreeViewService");

        /// <summary>
        /// Root node of the saved measurements in the project tree.
        /// </summary>
        private static TreeNode SavedNode => (TreeNode)Tree.RefDataBaseTreeNode;

        private static List<string> Messages()
        {
            IMessageService messages = (IMessageService)ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService");
            // All messages, read one by one through Inhalt by index.
            return Enumerable.Range(0, messages.Count()).Select(messages.Inhalt).ToList();
        }

        [Fact]
        public void ResetLayoutBringsBackAHiddenPanelAndAMovedSplitter()
        {
            if (InOwnProcess())
                return;
            // the start layout is saved in %temp%
            Environment.SetEnvironmentVariable("temp", dir);
            Start(null);
            Panel messages = Field<Panel>(form, "messagePanel");
            // the splitter between the tree's zone and the working zones
            SplitContainer split = (SplitContainer)Field<Panel>(form, "projectPanel").Parent.Parent.Parent.Parent;
            int saved = split.SplitterDistance;
            // The menu hides the message panel; the splitter is then moved by 100 pixels.
            Menu("messagePanelToolStripMenuItem");
            split.SplitterDistance = saved + 100;
            Assert.False(messages.Visible);

            // Reset restores the start layout: the panel is visible again and the splitter is back
            // at its saved distance.
            Menu("resetLayoutToolStripMenuItem");
            Assert.True(messages.Visible);
            Assert.Equal(saved, split.SplitterDistance);
        }
    }
}
