using System;
using System.Drawing;
using System.Windows.Forms;
using SYTARA.Mechatronik.Functions;

namespace SYTARA.Mechatronik.Interfaces
{
    /// <summary>
    /// Raised by the tree view service with the node the event is about.
    /// </summary>
    public delegate void TreeViewServiceEventHandler(object sender, TreeNode treeNode);

    /// <summary>
    /// Raised by the message service with the list entry the event is about (null when none).
    /// </summary>
    public delegate void MessageServiceEventHandler(object sender, ListViewItem item);

    /// <summary>
    /// A hardware or software module of the system.
    /// </summary>
    public interface IModule
    {
        event OnCompleteMeasurementsEventHandler OnCompleteMeasurement;
        event ErrorEventHandler OnError;
        event EventMessageEventHandler OnHint;

        bool CanDisable(byte ModulNumber);
        void Enable(byte ModulNumber, bool Value);
        bool IsEnable(byte ModulNumber);
        string GetVersionSoftwareDLL();
        string GetVersionSoftwareDSP(byte ModulNumber);
        string GetVersionHardware(byte ModulNumber);
        string GetNameModule(byte ModulNumber);
        string GetDescriptionHardware(byte ModulNumber);
        string GetDescriptionSoftware();
        uint GetHardwareSerial(byte ModulNumber);
        bool GetReadyStatus(byte ModulNumber);
        int GetManagedModuleCount();
    }

    /// <summary>
    /// A module that offers a service dialog.
    /// </summary>
    public interface IService
    {
        void ShowServiceDialog();
    }

    /// <summary>
    /// A module whose service dialog can be placed in another window.
    /// </summary>
    public interface IServiceUserControl
    {
        UserControl GetServiceDialog();
        string GUID();
    }

    /// <summary>
    /// A module with measuring parameters.
    /// </summary>
    public interface IParameters
    {
        void ShowParameters(bool ReadOnly);
        object GetParameters();
        string GUID();
    }

    /// <summary>
    /// A module whose parameter dialog can be placed in another window.
    /// </summary>
    public interface IParametersUserControl
    {
        UserControl GetParametersDialog(bool ReadOnly);
        string GUID();
    }

    /// <summary>
    /// The communication module: the link to the modules of the device.
    /// </summary>
    public interface ICommunicationModule
    {
        event EventMessageEventHandler OnModuleChanged;
        event EventMessageEventHandler OnHardwareEvent;
        event ErrorEventHandler OnHardwareError;
        event EventHandler OnMeasurementComplete;

        ushort GetModuleCount();
        ModuleParam[] GetModuleParam(ushort ModuleTypNumber);
        ushort[] ReadDataBlock(uint HardwareSerial, ushort StartAddress, ushort WordCount);
        ushort[] ReadMultipleDataBlocksIncAddress(uint HardwareSerial, ushort StartAddress, ushort WordCount, ushort StatusBarStart, ushort StatusBarStop);
        bool WriteDataBlock(uint HardwareSerial, ushort StartAddress, ushort[] Data);
        void StartMeasurement();
        void StartSlaveCheck();
        void StopSlaveCheck();
    }

    /// <summary>
    /// The data and names of the series of a chart.
    /// </summary>
    public interface IGraph
    {
        PointF[] GetData(ushort SeriesNumber);
        string GetSeriesName(ushort SeriesNumber);
        string GetSeriesNameMath(ushort SeriesNumber);
        string GetNameX(ushort SeriesNumber);
        string GetNameXMath(ushort SeriesNumber);
        string GetNameUnitX(ushort SeriesNumber);
        string GetNameUnitMathX(ushort SeriesNumber);
        string GetNameY(ushort SeriesNumber);
        string GetNameYMath(ushort SeriesNumber);
        string GetNameUnitY(ushort SeriesNumber);
        string GetNameUnitMathY(ushort SeriesNumber);
        ushort GetSeriesCount();
        Color GetColor(ushort SeriesNumber);
        Color GetColorAll();
        Pen GetPen(ushort SeriesNumber);
        string GUID();
        string GetTitle();
        string GetChartType();
    }

    /// <summary>
    /// The project tree.
    /// </summary>
    public interface ITreeViewService
    {
        TreeNode Selected { get; }
        object RefMeasuringTreeNode { get; }
        object RefDataBaseTreeNode { get; }

        void FillTreeView();
        void ReloadDBNodes();
        void SetNodeItalic();
        void SetNodeNormal();
        void SetSRMIcon(int imageIndex);
        void SelectionChanged(object sender, TreeNode treeNode);

        event TreeViewServiceEventHandler OnInsert;
        event TreeViewServiceEventHandler OnCopy;
        event TreeViewServiceEventHandler OnPaste;
        event TreeViewServiceEventHandler OnCopyParameters;
        event TreeViewServiceEventHandler OnPasteParameters;
        event TreeViewServiceEventHandler OnSaveDatasheet;
        event TreeViewServiceEventHandler OnExportData;
        event TreeViewServiceEventHandler OnImportData;
        event TreeViewServiceEventHandler OnExportXML;
        event TreeViewServiceEventHandler OnDelete;
        event TreeViewServiceEventHandler OnWriteToDataBase;
        event TreeViewServiceEventHandler OnSelectionChanged;
        event TreeViewServiceEventHandler OnBeforeSelectionChanged;
        event TreeViewServiceEventHandler OnRename;
        event TreeViewServiceEventHandler OnPrint;
        event TreeViewServiceEventHandler OnPrintPreview;
        event TreeViewServiceEventHandler OnPageSetup;
    }

    /// <summary>
    /// The message list of the program.
    /// </summary>
    public interface IMessageService
    {
        void Add(enumMessageTypes enumMessageTypes, string message, string origin, string additionalInfo);
        void Add(enumMessageTypes enumMessageTypes, string message, string origin, string additionalInfo, string Format);
        void Delete(int Row);
        int Count();
        string Inhalt(int index);
    }

    /// <summary>
    /// The status bar of the program.
    /// </summary>
    public interface IStatusbarService
    {
        void SetAmpelReady();
        void SetAmpelBusy();
        void WaitingBarBeginWaiting(string text);
        void WaitingBarEndWaiting();
        bool StatusPanel_Measuring();
        void ProgressBarValue(int percentValue);
        void ProgressBarText(string text);
    }

    /// <summary>
    /// Marks the splash screen registered at start.
    /// </summary>
    public interface ISplashScreen
    {
    }

    /// <summary>
    /// Kind of a message. The value is the index of the message icon (0 error, 1 information,
    /// 2 warning, 3 debug); the other names stand for one of these four.
    /// </summary>
    public enum enumMessageTypes
    {
        Error = 0,
        Information = 1,
        Warning = 2,
        Debug = 3,
        Message = Information,
        Info = Information,
        MessageTypeInfo = Information,
        OK = Information,
        normal = Information,
        Everything = Information,
        MsgError = Error,
        MessageTypeError = Error,
        ERROR = Error,
        error = Error,
        Exception = Error,
        CONFLICT = Error,
        MsgWarning = Warning,
        MessageTypeWarning = Warning,
        warning = Warning,
        IgnorableException = Warning
    }

    /// <summary>
    /// Kind of a node of the project tree. Names that stand for one node kind share its value
    /// (the tree, the paste handlers and the export switch use different names for the same node).
    /// The values the code fixes: MeasuringStart -2, HysteresisModule -4, StepResponseModule -5 and
    /// DBStepResponseModule -7 (node comments), CharacteristicTreeNode 8 (HysteresisModulePanel).
    /// </summary>
    public enum enumTreeNodeTypes
    {
        MeasuringStart = -2,
        Folder = MeasuringStart,
        NewGroup = MeasuringStart,
        TypeMeasurements = MeasuringStart,
        DataBaseTreeNode = -3,
        PreviousGroup = DataBaseTreeNode,
        HysteresisModule = -4,
        NewMeasurementByM = HysteresisModule,
        TypeHysteresisModuleStaticMagnetization = HysteresisModule,
        StepResponseModule = -5,
        NewStepResponseMeasurement = StepResponseModule,
        TypeStepResponseModuleChangeOfMagnetization = StepResponseModule,
        DBHysteresisModule = -6,
        DBHysteresisModuleTreeNode = DBHysteresisModule,
        NewMeasurementByB = DBHysteresisModule,
        TypeHysteresisModuleMHPath = DBHysteresisModule,
        DBStepResponseModule = -7,
        NewStepResponseMeasurementSimulated = DBStepResponseModule,
        TypeStepResponseModuleTimeStep = DBStepResponseModule,
        CharacteristicTreeNode = 8,
        MagnetizationCurve = CharacteristicTreeNode,
        DBCharacteristicTreeNode = -9,
        DBSrmUsed = DBCharacteristicTreeNode,
        SrmUsed = -10
    }
}
