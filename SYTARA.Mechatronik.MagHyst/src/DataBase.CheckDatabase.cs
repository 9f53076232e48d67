/*
 * Checks the SQL Server schema that the measurement data lives in and builds, migrates or repairs
 * it, returning false when it cannot connect or when a structural step fails. One SqlCommand on
 * one connection runs every step in turn. First it queries the catalog views for a marker table
 * and for the expected tables, views, triggers, indexes and foreign keys, which sets a group of
 * local flags. Then one guarded block per flag creates, copies, drops or cleans up. The blocks run
 * in a fixed order because later ones depend on earlier ones, and the static DBVersion found here
 * is passed to UpdateDB before CheckExtendDB gets the still-open command.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using SYTARA.Mechatronik.Interfaces;
using RaldeVel.RAM;

namespace SYTARA.Mechatronik.MagHyst
{
	//!Database-Klasse
	/*!
		In dieser Klasse sind etliche Funktionen enthalten, die für die Datenbankbearbeitung benötigt werden. Funktionen zum Speichern, Laden, Löschen und Verwalten von Daten aus diversen Datentabellen. \n
		Diese Klasse ist kompletet statisch aufgebaut, so dass man von überall aus direkt auf diese Klasse zugreifen kann.
	*/
	partial class DataBase
	{
		/// <summary>
		/// Returns true once every block has run, even if some blocks only posted warnings or
		/// errors. Returns false early for an empty connection string, a connection that cannot be
		/// opened, or a failure in table creation, migration, views, triggers or foreign keys.
		/// </summary>
		public static bool CheckDatabase()
		{
			// An empty ConnectionString ends the check before any connection object is built.
			if (ConnectionString == "") return false;
			Microsoft.Data.SqlClient.SqlConnection conn = new Microsoft.Data.SqlClient.SqlConnection(ConnectionString);
			Microsoft.Data.SqlClient.SqlCommand cmd = new Microsoft.Data.SqlClient.SqlCommand();
			cmd.Connection = conn;
			// The default of 120 seconds per statement can be replaced by the command-line option
			// read below; later steps set the timeout to 0 and to 30.
			cmd.CommandTimeout = 120;
			bool nCreateAll;
			bool nUpgrade;
			bool nCrTbles;
			bool nCrFK;
			string[] args = Environment.GetCommandLineArgs();
			foreach (string par in args)
			{
				// An argument such as --timeout=300 is cut after its ten-character prefix, giving
				// 300 seconds. If the option appears more than once, the last one wins. A
				// non-numeric tail makes Convert.ToInt32 throw a FormatException, which this
				// method does not catch.
				if (par.Length >= 10 && par.Substring(0, 10) == "--timeout=") cmd.CommandTimeout = (Convert.ToInt32(par.Substring(10)));
			}

			// The as-cast yields null if no IMessageService comes back, which is why the opening
			// and detection steps test messages before use.
			IMessageService messages = ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;

			// A SqlException while opening is turned into a message text by GetErrorTextForNumber,
			// and the method ends with false.
			try { cmd.Connection.Open(); }
			catch (Microsoft.Data.SqlClient.SqlException ex)
			{
				if (messages != null) messages.Add(enumMessageTypes.MsgError, GetErrorTextForNumber(ex), "", "");
				return false;
			}
			// This covers an Open that returned without throwing but left the connection in some
			// other state; both objects are disposed before returning.
			if (cmd.Connection.State != ConnectionState.Open)
			{
				if (messages != null) messages.Add(enumMessageTypes.MsgError, LocalText.getLocalString("String123"), "", "");
				cmd.Dispose();
				conn.Dispose();
				return false;
			}
			nCreateAll = false;
			nUpgrade = false;
			nCrTbles = false;
			nCrFK = false;
			// Each of these flags selects one repair block further down, and all of them are set
			// only on the path where MagHystInfo is missing. nCreateAll and nUpgrade do nothing
			// but decide which warnings are posted.
			bool dropLegacyTables = false, createIndexes = false, createForeignKeys = false, bViews = false, bTriggers = false, bNewDB = false, bMigrate = false, bDuplicates = false;
			try
			{
				// MagHystInfo acts as the marker table. If it is missing, the database takes the
				// detailed probing path and DBVersion is set to 0; if it is present, only the
				// stored version is compared.
				cmd.CommandText = "SELECT count(1) FROM sys.tables WHERE NAME IN ('MagHystInfo')";
				if (Convert.ToInt16(cmd.ExecuteScalar()) != 1)
				{
					bNewDB = true;
					nCreateAll = true;
					DBVersion = 0;
				}
				else
				{
					DBVersion = GetDBVersion();
					// A stored version above indented_DB_Version only produces a warning; nothing
					// is changed because of it.
					if ((DBVersion > indented_DB_Version) && (messages != null)) messages.Add(enumMessageTypes.MsgWarning, LocalText.getLocalString("String324"), "", "");
				}

				if (bNewDB)
				{
					// The creation block runs unless all four data tables exist. Inside that
					// block, IF NOT EXISTS guards skip the tables that are already there.
					cmd.CommandText = "SELECT count(1) FROM sys.tables WHERE NAME IN ('Charts2','Measurements','Characteristic2','CommonInfo')";
					if (Convert.ToInt16(cmd.ExecuteScalar()) != 4)
					{
						nCrTbles = true;
						nCreateAll = true;
					}
					// A single one of these four tables is enough to schedule the drop block.
					cmd.CommandText = "SELECT count(1) FROM sys.tables WHERE NAME IN ('DataSheet','Diagnosis','DiagnosisCharacteristic','DiagnosisEnvelopeCurve')";
					if (Convert.ToInt16(cmd.ExecuteScalar()) > 0)
					{
						dropLegacyTables = true;
						nCreateAll = true;
					}
					// Tables with these old names hold rows that the migration block copies into
					// the new tables. The same names are later reused for views, so the tables
					// must be gone before the views are created.
					cmd.CommandText = "SELECT count(1) FROM sys.tables WHERE NAME IN ('HysteresisModule','StepResponseModule','Charts','Characteristic')";
					if (Convert.ToInt16(cmd.ExecuteScalar()) > 0)
					{
						bMigrate = true;
						nUpgrade = true;
					}

					// The four compatibility views are rebuilt unless all four exist under these
					// exact names.
					cmd.CommandText = "SELECT count(1) FROM sys.views WHERE NAME IN ('HysteresisModule','StepResponseModule','Charts','Characteristic')";
					if (Convert.ToInt16(cmd.ExecuteScalar()) != 4)
					{
						bViews = true;
						nCreateAll = true;
					}
					// All nine triggers must exist; any other count rebuilds every trigger.
					cmd.CommandText = "SELECT count(1) FROM sys.triggers WHERE NAME IN ('Insert_HysteresisModule','Delete_HysteresisModule','Insert_StepResponseModule','Delete_StepResponseModule','Insert_Charts','Delete_Charts','Insert_Characteristic','Delete_Characteristic','Update_Measurement_IsPermanent')";
					if (Convert.ToInt16(cmd.ExecuteScalar()) != 9)
					{
						bTriggers = true;
						nCreateAll = true;
					}
					// The index block runs unless all three index names are found.
					cmd.CommandText = "SELECT count(1) FROM sys.indexes WHERE NAME IN ('Characteristic2_Index','Charts2_Index','Index_Characteristic2')";
					if (Convert.ToInt16(cmd.ExecuteScalar()) != 3)
					{
						createIndexes = true;
						nCreateAll = true;
					}
					// The foreign-key block, including its orphan cleanup, runs unless all three
					// constraint names are found.
					cmd.CommandText = "SELECT count(1) FROM sys.foreign_keys WHERE NAME IN ('Characteristic2_Measurement_FK','CommonInfo_Measurement_FK','Charts2_Characteristic2_FK')";
					if (Convert.ToInt16(cmd.ExecuteScalar()) != 3)
					{
						createForeignKeys = true;
						nCreateAll = true;
					}
					// This gets the largest group size among Charts2 rows that share id, SeriesID
					// and Counter, and ISNULL turns an empty table into 0. For example, three rows
					// with id 5, SeriesID 1 and Counter 7 give 3, which is above 1 and schedules
					// the duplicate cleanup. If Charts2 does not exist yet, the query throws, and
					// the catch below leaves the flags as they were.
					cmd.CommandText = "select ISNULL(max(anz),0) from (select count(id) as anz from dbo.Charts2 group by id,SeriesID,[Counter]) as tab";
					if (Convert.ToInt16(cmd.ExecuteScalar()) > 1)
					{
						bDuplicates = true;
						nCreateAll = true;
						nUpgrade = true;
					}
				}
				else
				{
					// On the path where the marker exists, none of the repair blocks run. A
					// version below indented_DB_Version leads only to the UpdateDB call near the
					// end, and a version below 2004 adds the upgrade warning.
					if (DBVersion < indented_DB_Version) nCreateAll = true;
					if (DBVersion < 2004) nUpgrade = true;
				}
			}
			catch (Microsoft.Data.SqlClient.SqlException e)
			{
				// A failure while probing is only written to the console, and the flags set before
				// it still drive the blocks below.
				Console.WriteLine(e.Message);
			}
			if (nCreateAll && (messages != null)) messages.Add(enumMessageTypes.MsgWarning, LocalText.getLocalString("String115"), "", "");
			if (nUpgrade && (messages != null)) messages.Add(enumMessageTypes.MsgWarning, LocalText.getLocalString("String126"), "", "");

			if (bNewDB)
			{
				// The marker table is created and seeded with a DBVersion row holding the literal
				// '1612'. The local DBVersion stays 0, so UpdateDB at the end receives 0 whenever
				// 0 is below indented_DB_Version.
				cmd.CommandText = "IF NOT EXISTS(SELECT * FROM sys.tables WHERE object_id = object_id('dbo.MagHystInfo') AND NAME ='MagHystInfo') " +
					"CREATE TABLE [dbo].[MagHystInfo](Parameter nvarchar(max) NOT NULL,  Value nvarchar(max)); " +
					"INSERT INTO MagHystInfo(Parameter,Value) VALUES ('DBVersion','1612')";
				try { cmd.ExecuteNonQuery(); }
				catch (Microsoft.Data.SqlClient.SqlException ex)
				{
					// Error number 262 selects a separate text; any other failure reports the
					// table name through String128. In both cases the method continues with the
					// next block.
					if (ex.Number == 262) messages.Add(enumMessageTypes.MsgError, LocalText.getLocalString("String127"), "", "");
					else messages.Add(enumMessageTypes.MsgError, String.Format(LocalText.getLocalString("String128"), "MagHystInfo"), "", "");
				}
			}

			// Each CREATE has its own try, so one table that fails does not stop the others. The
			// outer catch covers the CommonInfo probe and ends the method with false.
			if (nCrTbles)
			{
				try
				{
					cmd.CommandText = "IF NOT EXISTS(SELECT * FROM sys.tables WHERE object_id = object_id('dbo.Measurements') AND NAME ='Measurements') " +
					"CREATE TABLE [dbo].[Measurements]([ModuleGUID] [uniqueidentifier] NOT NULL,  Display nvarchar(max) NOT NULL,  MakeDate datetime NOT NULL,  ChangeDate datetime NOT NULL,  IsPermanent bit NOT NULL,  OuterDiameter real NULL,   InnerDiameter real NULL,  HeightOrLength real NULL,   IronTrackLength real NULL,  IronCrossSectionArea real NULL,  PrimaryWindingCount real NULL,  SecondaryWindingCount real NULL,  Voltage real NULL,   Temperature real NULL,  MinCurrent real NULL,  MaxCurrent real NULL,  RemanenceFluxDensity real NULL,   CoerciveFieldStrength real NULL,  MaxRealtivePermeability real NULL,  FieldStrengthMyMax real NULL,  MaxFieldStrength real NULL,  MaxFluxDensity real NULL,  MaxMagneticPolarisation real NULL,  SamplingInterval real NULL,   InternalResistance real NULL,   ChoseConnection int NULL,  ChoseResistance int NULL,   ChoseGeometry int NULL,   ChoseCharacteristic int NULL,   DataSheetName nvarchar(max) NULL,  MeasuredResistance real NULL,  MeasureTime real NULL,  MeasureTime2 real NULL,  HallCoefficient real NULL,  StrayFieldCoefficient real NULL,  MaxRelativePermeability real NULL,  Option1 bit NULL,  Option2 real NULL,  Option3 real NULL,  Option4 int NULL,  Option5 int NULL,  BridgeBalancingSamples1 int NULL,  BridgeBalancingSamples2 int NULL,  MeasurementTimeout real NULL,  SeriesName nvarchar(max) NULL,  SeriesUsed bit NULL,  Typ tinyint NULL,  CONSTRAINT PK_Measurements PRIMARY KEY (ModuleGUID));";
					try { cmd.ExecuteNonQuery(); }
					catch (Microsoft.Data.SqlClient.SqlException ex)
					{
						if (ex.Number == 262) messages.Add(enumMessageTypes.MsgError, LocalText.getLocalString("String127"), "", "");
						else messages.Add(enumMessageTypes.MsgError, String.Format(LocalText.getLocalString("String128"), "Measurements"), "", "");
					}
					// CharacteristicID is a smallint identity starting at -32768 with step 1: the
					// first row gets -32768, the second -32767, and the smallint range leaves room
					// for 65536 rows. Charts2.id refers to this number, not to the GUID.
					cmd.CommandText = "IF NOT EXISTS(SELECT * FROM sys.tables WHERE object_id = object_id('dbo.Characteristic2') AND NAME ='Characteristic2')"
						+ "CREATE TABLE [dbo].[Characteristic2]([ModuleGUID] [uniqueidentifier] NOT NULL,  CharacteristicGUID uniqueidentifier NOT NULL,  CharacteristicID smallint IDENTITY(-32768,1),  Display nvarchar(max) NOT NULL,  MakeDate datetime NOT NULL,  ChangeDate datetime NOT NULL,  IsPermanent bit NOT NULL,  PartOfDataSheet bit NULL DEFAULT (1),  Comment nvarchar(max) NULL,  coAverage bit NULL,  coAveragePoints int NULL,  coPeak bit NULL,  coGraphAdjust bit NULL,  coGraphAdjustNK bit NULL,  coCenter bit NULL,  coDataReduction bit NULL,  coDataReductionTol real NULL,  coChartType nvarchar(50) NULL,   SeriesCount tinyint NULL,  Title nvarchar(50) NULL,   TitleX nvarchar(50) NULL,  TitleY nvarchar(50) NULL,  Color int NULL,   LegendStyle tinyint NULL)";
					try { cmd.ExecuteNonQuery(); }
					catch (Microsoft.Data.SqlClient.SqlException ex)
					{
						if (ex.Number == 262) messages.Add(enumMessageTypes.MsgError, LocalText.getLocalString("String127"), "", "");
						else messages.Add(enumMessageTypes.MsgError, String.Format(LocalText.getLocalString("String128"), "Characteristic"), "", "");
					}
					// Charts2 has no primary key, so rows repeating (id, SeriesID, Counter) can
					// occur; the bDuplicates block removes them.
					cmd.CommandText = "IF NOT EXISTS(SELECT * FROM sys.tables WHERE object_id = object_id('dbo.Charts2') AND NAME ='Charts2')" +
						"CREATE TABLE [dbo].[Charts2]([id] smallint NOT NULL,  SeriesID tinyint NOT NULL,  [Counter] int NOT NULL,  xValue float NOT NULL,  yValue float NOT NULL);";
					try { cmd.ExecuteNonQuery(); }
					catch (Microsoft.Data.SqlClient.SqlException ex)
					{
						if (ex.Number == 262) messages.Add(enumMessageTypes.MsgError, LocalText.getLocalString("String127"), "", "");
						else messages.Add(enumMessageTypes.MsgError, String.Format(LocalText.getLocalString("String128"), "Characteristic"), "", "");
					}
					// CommonInfo is probed with a reader rather than IF NOT EXISTS, so that an
					// existing table can be passed through the CheckColumn calls instead.
					cmd.CommandText = "SELECT 1 FROM sys.tables WHERE object_id = object_id('dbo.CommonInfo') AND NAME ='CommonInfo'";
					SqlDataReader dbReader = cmd.ExecuteReader();
					if (!dbReader.HasRows)
					{
						// The reader is closed before cmd runs another statement on the same
						// connection; both branches do this first.
						dbReader.Close();
						cmd.CommandText = "CREATE TABLE [dbo].[CommonInfo]([CommonInfoGUID] [uniqueidentifier] NOT NULL,  [Version] [int] DEFAULT (1),  [Display] [nvarchar](max) NULL,  [MakeDate] [datetime] NULL,  [MakeUserName] [nvarchar](50) NULL,  [ChangeDate] [datetime] NULL,  [ChangeUserName] [nvarchar](50) NULL,  [IsPermanent] [bit] NULL,  [IsValid] [bit] NULL,  [IsDeleted] [bit] NULL,  [UndoCounter] [int] NULL,  [ComputerName] [nvarchar](50) NULL,  [DomainName] [nvarchar](50) NULL,  [MACAddress] [nvarchar](50) NULL,  [HDDSerial] [nvarchar](50) NULL,  [CustomerNumber] [nvarchar](50) NULL,  [OrderNumber] [nvarchar](50) NULL,  [ProbeNumber] [nvarchar](50) NULL,  [ProbeType] [nvarchar](50) NULL,  [Material] [nvarchar](50) NULL,  [MaterialManufacturer] [nvarchar](50) NULL,  [DataFile] [nvarchar](max) NULL,  [Comment] [nvarchar](max) NULL,  [DateTime] [datetime] NULL,  [Gauger] [nvarchar](50) NULL,  [Storage] [nvarchar](50) NULL,  [Color] [int] NULL,  [SerNum] [nvarchar](50) NULL,  [VentilArt] [nvarchar](50) NULL,  [ArtNr] [nvarchar](50) NULL,  [Hersteller] [nvarchar](50) NULL,  [ReihenmessungNr] [nvarchar](50) NULL,   [ReihenmessungVar_Wert] [nvarchar](50) NULL,  [ReihenmessungStartwert] [nvarchar](50) NULL,  [ReihenmessungEndwert] [nvarchar](50) NULL,  [ReihenmessungSchritt] [nvarchar](50) NULL,  [Druck] [nvarchar](50) NULL,  [Temperatur] [nvarchar](50) NULL,  [Durchfluss] [nvarchar](50) NULL,  PRIMARY KEY CLUSTERED ([CommonInfoGUID] ASC)WITH  (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]";
						try { cmd.ExecuteNonQuery(); }
						catch (Microsoft.Data.SqlClient.SqlException ex)
						{
							if (ex.Number == 262) messages.Add(enumMessageTypes.MsgError, LocalText.getLocalString("String127"), "", "");
							else messages.Add(enumMessageTypes.MsgError, String.Format(LocalText.getLocalString("String128"), "CommonInfo"), "", "");
						}
					}
					else
					{
						dbReader.Close();
						// For an existing CommonInfo, each call passes the table, the column name
						// and a SQL type text, covering Color, SerNum and the audit columns.
						CheckColumn("CommonInfo", "Color", "INT");
						CheckColumn("CommonInfo", "SerNum", "INT");
						CheckColumn("CommonInfo", "Version", "INT NULL");
						CheckColumn("CommonInfo", "Display", "nvarchar(max) NULL");
						CheckColumn("CommonInfo", "MakeDate", "datetime NULL");
						CheckColumn("CommonInfo", "MakeUserName", "nvarchar(50) NULL");
						CheckColumn("CommonInfo", "ChangeDate", "datetime NULL");
						CheckColumn("CommonInfo", "ChangeUserName", "nvarchar(50) NULL");
						CheckColumn("CommonInfo", "IsPermanent", "bit NULL");
						CheckColumn("CommonInfo", "IsValid", "bit NULL");
						CheckColumn("CommonInfo", "IsDeleted", "bit NULL");
						CheckColumn("CommonInfo", "UndoCounter", "int NULL");
						CheckColumn("CommonInfo", "ComputerName", "nvarchar(50) NULL");
						CheckColumn("CommonInfo", "DomainName", "nvarchar(50) NULL");
						CheckColumn("CommonInfo", "MACAddress", "nvarchar(50) NULL");
						CheckColumn("CommonInfo", "HDDSerial", "nvarchar(50) NULL");
					}
				}
				catch (Microsoft.Data.SqlClient.SqlException e)
				{
					messages.Add(enumMessageTypes.MsgError, LocalText.getLocalString("String122"), "", "");
					Console.WriteLine(e.Message);
					return false;
				}
			}

			// This block runs only when old tables were found. Each old table that exists is first
			// passed through CheckColumn for columns that the copy statements below read, and then
			// its rows are copied into the new tables and the old table is dropped.
			if (bMigrate)
			{
				try
				{
					cmd.CommandText = "SELECT 1 FROM sys.tables WHERE object_id = object_id('dbo.HysteresisModule') AND name = 'HysteresisModule'";
					SqlDataReader dbReader = cmd.ExecuteReader();
					if (dbReader.HasRows)
					{
						CheckColumn("HysteresisModule", "DataSheetName", "NVARCHAR(MAX)");
						CheckColumn("HysteresisModule", "HallCoefficient", "REAL");
						CheckColumn("HysteresisModule", "StrayFieldCoefficient", "REAL");
						CheckColumn("HysteresisModule", "MaxRelativePermeability", "REAL");
						CheckColumn("HysteresisModule", "FieldStrengthMyMax", "REAL");
						CheckColumn("HysteresisModule", "CustomBridgeCurrentEnabled", "BIT");
						CheckColumn("HysteresisModule", "CustomBridgeBalanceCurrent", "REAL");
						CheckColumn("HysteresisModule", "BridgeBalancingFeedbackSwitch", "INT");
						CheckColumn("HysteresisModule", "BridgeBalancingDelay", "REAL");
						CheckColumn("HysteresisModule", "BridgeBalancingSamples1", "INT");
						CheckColumn("HysteresisModule", "BridgeBalancingSamples2", "INT");
						CheckColumn("HysteresisModule", "MeasuredResistance", "REAL");
						CheckColumn("HysteresisModule", "BridgeBalancing", "INT");
						CheckColumn("HysteresisModule", "MeasureTime", "REAL");
						CheckColumn("HysteresisModule", "MeasurementTimeout", "REAL");
					}
					// The reader is closed whether or not the table existed, so the next probe can
					// use cmd.
					dbReader.Close();

					cmd.CommandText = "SELECT 1 FROM sys.tables WHERE object_id = object_id('dbo.StepResponseModule') AND NAME = 'StepResponseModule'";
					dbReader = cmd.ExecuteReader();
					if (dbReader.HasRows)
					{
						CheckColumn("StepResponseModule", "DataSheetName", "NVARCHAR(MAX)");
						CheckColumn("StepResponseModule", "DiodenBlock", "BIT");
						CheckColumn("StepResponseModule", "SaturationCurrent", "REAL");
						CheckColumn("StepResponseModule", "EmissionCoefficient", "REAL");
						CheckColumn("StepResponseModule", "DiodenTemperatur", "REAL");
						CheckColumn("StepResponseModule", "SeriesName", "NVARCHAR(MAX)");
						CheckColumn("StepResponseModule", "SeriesNumber", "INT");
						CheckColumn("StepResponseModule", "SeriesUsed", "BIT");
						CheckColumn("StepResponseModule", "MeasuringChannel", "INT");
						CheckColumn("StepResponseModule", "MeasuredResistance", "REAL");
					}
					dbReader.Close();

					cmd.CommandText = "SELECT 1 FROM sys.tables WHERE object_id = object_id('dbo.Characteristic') AND NAME = 'Characteristic'";
					dbReader = cmd.ExecuteReader();
					if (dbReader.HasRows)
					{
						CheckColumn("Characteristic", "Color", "INT");
						CheckColumn("Characteristic", "coCenter", "BIT");
						CheckColumn("Characteristic", "LegendStyle", "INT");
					}
					dbReader.Close();

					// A failure in this inner try only posts a warning and skips the remaining
					// copies; unlike the outer catch, it does not end the method.
					try
					{
						// Hysteresis rows go to Measurements with Typ 0, and renamed columns are
						// mapped, e.g. InductiveVoltage to Voltage and CustomBridgeCurrentEnabled
						// to Option1. The same mapping appears in the HysteresisModule view and
						// its insert trigger, so the three must change together. Dropping the
						// table in the same batch frees the name for the view.
						cmd.CommandText = "IF EXISTS(SELECT * FROM sys.tables WHERE object_id = object_id('dbo.HysteresisModule') AND NAME ='HysteresisModule') " +
						"BEGIN " +
						"INSERT INTO Measurements(ModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,OuterDiameter,InnerDiameter,HeightOrLength,IronTrackLength,IronCrossSectionArea,PrimaryWindingCount,SecondaryWindingCount,Voltage,Temperature,MinCurrent,MaxCurrent,RemanenceFluxDensity,CoerciveFieldStrength,MaxRealtivePermeability,FieldStrengthMyMax,MaxFieldStrength,MaxFluxDensity,MaxMagneticPolarisation,SamplingInterval,InternalResistance,ChoseConnection,ChoseResistance,ChoseGeometry,ChoseCharacteristic,DataSheetName,MeasuredResistance,MeasureTime,HallCoefficient,StrayFieldCoefficient,MaxRelativePermeability,Option1,Option2,Option3,Option4,Option5,BridgeBalancingSamples1,BridgeBalancingSamples2,MeasurementTimeout,Typ) " +
						"SELECT HysteresisModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,OuterDiameter,InnerDiameter,HeightOrLength,IronTrackLength,IronCrossSectionArea,PrimaryWindingCount,SecondaryWindingCount,InductiveVoltage,ActualTemperature,MinMeasuringCurrent,MaxMeasuringCurrent,RemanenceFluxDensity,CoerciveFieldStrength,MaxRealtivePermeability,FieldStrengthMyMax,MaxFieldStrength,MaxFluxDensity,MaxMagneticPolarisation,SamplingInterval,InternalResistance,ChoseConnection,ChoseResistance,ChoseGeometry,ChoseCharacteristic,DataSheetName,MeasuredResistance,MeasureTime,HallCoefficient,StrayFieldCoefficient,MaxRelativePermeability,CustomBridgeCurrentEnabled,CustomBridgeBalanceCurrent,BridgeBalancingDelay,BridgeBalancing,BridgeBalancingFeedbackSwitch,BridgeBalancingSamples1,BridgeBalancingSamples2,MeasurementTimeout,0 " +
						"FROM HysteresisModule; " +
						"DROP TABLE HysteresisModule; " +
						"END"
						;
						cmd.ExecuteNonQuery();
						// StepResponse rows get Typ 1. Here Option1 to Option5 carry DiodenBlock,
						// SaturationCurrent, EmissionCoefficient, SeriesNumber and
						// MeasuringChannel, matching the StepResponseModule view and trigger.
						cmd.CommandText = "IF EXISTS(SELECT * FROM sys.tables WHERE object_id = object_id('dbo.StepResponseModule') AND NAME ='StepResponseModule')" +
						"BEGIN " +
						"INSERT INTO Measurements(ModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,Voltage,Temperature,MaxCurrent,SamplingInterval,DataSheetName,MeasuredResistance,MeasureTime,Option1,Option2,Option3,Option4,Option5,SeriesName,SeriesUsed,Typ) " +
						" SELECT StepResponseModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,Voltage,DiodenTemperatur,MaxCurrent,SamplingInterval,DataSheetName,MeasuredResistance,MeasureTime,DiodenBlock,SaturationCurrent,EmissionCoefficient,SeriesNumber,MeasuringChannel,SeriesName,SeriesUsed,1" +
						" FROM StepResponseModule;" +
						" DROP TABLE StepResponseModule; END"
						;
						cmd.ExecuteNonQuery();
						// Characteristic rows must be copied before Charts, because the Charts
						// copy looks up the new CharacteristicID through Characteristic2.
						// CharacteristicID is not in the column list, so the identity assigns it.
						cmd.CommandText = "IF EXISTS(SELECT * FROM sys.tables WHERE object_id = object_id('dbo.Characteristic') AND NAME ='Characteristic')" +
						"BEGIN " +
						"INSERT INTO Characteristic2(ModuleGUID,CharacteristicGUID,Display,MakeDate,ChangeDate,IsPermanent,PartOfDataSheet,Comment,coAverage,coAveragePoints,coPeak,coGraphAdjust,coGraphAdjustNK,coCenter,coDataReduction,coDataReductionTol,coChartType,SeriesCount,Title,TitleX,TitleY,Color,LegendStyle) " +
						"SELECT ModuleGUID,CharacteristicGUID,Display,MakeDate,ChangeDate,IsPermanent,PartOfDataSheet,Comment,coAverage,coAveragePoints,coPeak,coGraphAdjust,coGraphAdjustNK,coCenter,coDataReduction,coDataReductionTol,coChartType,SeriesCount,Title,TitleX,TitleY,Color,LegendStyle " +
						"FROM Characteristic;" +
						"DROP TABLE Characteristic; END"
						;
						cmd.ExecuteNonQuery();
						// Each chart row takes the CharacteristicID of the Characteristic2 row
						// with the same GUID. Rows without a match are left out by the IS NOT NULL
						// filter and then vanish when Charts is dropped. Counter is shifted by
						// -32768, so 40000 becomes 7232.
						cmd.CommandText = "IF EXISTS(SELECT * FROM sys.tables WHERE object_id = object_id('dbo.Charts') AND NAME ='Charts')" +
						"BEGIN " +
						"INSERT INTO Charts2(id,SeriesID,[Counter],xValue,yValue) " +
						" SELECT CharacteristicID,SeriesID,[Counter]-32768,xValue,yValue FROM Charts LEFT JOIN Characteristic2 ON ChartsGUID=CharacteristicGUID WHERE CharacteristicID IS NOT NULL;" +
						" DROP TABLE Charts; END"
						;
						// A timeout of 0 removes the time limit for this copy. Afterwards the
						// limit becomes 30 seconds rather than the value set at the start.
						cmd.CommandTimeout = 0;
						cmd.ExecuteNonQuery();
						cmd.CommandTimeout = 30;

					}
					catch (Microsoft.Data.SqlClient.SqlException e)
					{
						Console.WriteLine(e.Message);
						messages.Add(enumMessageTypes.MsgWarning, LocalText.getLocalString("String113"), "", "");
					}
				}
				catch (Microsoft.Data.SqlClient.SqlException e)
				{
					messages.Add(enumMessageTypes.MsgError, LocalText.getLocalString("String18"), "", "");
					Console.WriteLine(e.Message);
					return false;
				}
			}

			// Each legacy table is dropped only if it exists. A failure is reported, but the
			// method goes on.
			if (dropLegacyTables)
			{
				try
				{
					cmd.CommandText = "IF EXISTS(SELECT * FROM sys.tables WHERE object_id = object_id('dbo.DataSheet') AND NAME ='DataSheet')DROP TABLE [dbo].[DataSheet];" +
					"IF EXISTS(SELECT * FROM sys.tables WHERE object_id = object_id('dbo.Diagnosis') AND NAME ='Diagnosis')DROP TABLE [dbo].[Diagnosis];" +
					"IF EXISTS(SELECT * FROM sys.tables WHERE object_id = object_id('dbo.DiagnosisCharacteristic') AND NAME ='DiagnosisCharacteristic')DROP TABLE [dbo].[DiagnosisCharacteristic];" +
					"IF EXISTS(SELECT * FROM sys.tables WHERE object_id = object_id('dbo.DiagnosisEnvelopeCurve') AND NAME ='DiagnosisEnvelopeCurve')DROP TABLE [dbo].[DiagnosisEnvelopeCurve];"
					;
					cmd.ExecuteNonQuery();
				}
				catch (Microsoft.Data.SqlClient.SqlException e)
				{
					messages.Add(enumMessageTypes.MsgError, LocalText.getLocalString("String18"), "", "");
					Console.WriteLine(e.Message);
				}
			}

			if (createIndexes)
			{
				try
				{
					// Characteristic2 gets a clustered index on ModuleGUID and a unique index on
					// CharacteristicID, and Charts2 gets a clustered index on id. Each CREATE is
					// guarded by a name lookup in sys.indexes.
					cmd.CommandText = "IF NOT EXISTS(SELECT * FROM sys.indexes WHERE object_id = object_id('dbo.Characteristic2') AND NAME ='Characteristic2_Index')CREATE CLUSTERED INDEX Characteristic2_Index ON dbo.Characteristic2(ModuleGUID);" +
						"IF NOT EXISTS(SELECT * FROM sys.indexes WHERE object_id = object_id('dbo.Charts2') AND NAME ='Charts2_Index')CREATE CLUSTERED INDEX Index_Charts2 ON dbo.Charts2(id);" +
						"IF NOT EXISTS(SELECT * FROM sys.indexes WHERE object_id = object_id('dbo.Characteristic2') AND NAME ='Index_Characteristic2')CREATE UNIQUE INDEX Index_Characteristic2 ON dbo.Characteristic2(CharacteristicID);"
						;
					cmd.ExecuteNonQuery();
				}
				catch (Microsoft.Data.SqlClient.SqlException e)
				{
					// Error number -2 selects String114 and every other error String113. Both are
					// posted as warnings, and the method continues.
					if (e.Number == -2) messages.Add(enumMessageTypes.MsgWarning, LocalText.getLocalString("String114"), "", "");
					else messages.Add(enumMessageTypes.MsgWarning, LocalText.getLocalString("String113"), "", "");
				}
			}

			// The views present the old table shapes on top of Measurements, Characteristic2 and
			// Charts2, so queries against the old names still return rows. Each view is dropped
			// first, because CREATE VIEW fails on an existing name, and every CREATE runs as its
			// own batch.
			if (bViews)
			{
				try
				{
					#region Views
					cmd.CommandText = "IF EXISTS(SELECT * FROM sys.views WHERE object_id = object_id('dbo.HysteresisModule') AND NAME ='HysteresisModule')DROP VIEW dbo.HysteresisModule;";
					cmd.ExecuteNonQuery();

					// This view shows only Typ 0 rows and renames Voltage, Temperature,
					// MinCurrent, MaxCurrent and Option1 to Option5 back to the old column names.
					// Version and the user, machine and validity columns are constant literals,
					// not stored data.
					cmd.CommandText = "CREATE VIEW dbo.HysteresisModule AS SELECT 1 AS Version,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS MakeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ChangeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ComputerName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS DomainName, 'AABBCCDDEEFF' AS MACAddress,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS HDDSerial, 0 AS IsValid, 0 AS IsDeleted, 0 AS UndoCounter,ModuleGUID AS HysteresisModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,OuterDiameter,InnerDiameter,HeightOrLength,IronTrackLength,IronCrossSectionArea,PrimaryWindingCount,SecondaryWindingCount,Voltage AS InductiveVoltage,Temperature AS ActualTemperature,MinCurrent AS MinMeasuringCurrent,MaxCurrent AS MaxMeasuringCurrent,RemanenceFluxDensity,CoerciveFieldStrength,MaxRealtivePermeability,FieldStrengthMyMax,MaxFieldStrength,MaxFluxDensity,MaxMagneticPolarisation,SamplingInterval,InternalResistance,ChoseConnection,ChoseResistance,ChoseGeometry,ChoseCharacteristic,DataSheetName,MeasuredResistance,MeasureTime,HallCoefficient,StrayFieldCoefficient,MaxRelativePermeability,Option1 AS CustomBridgeCurrentEnabled,Option2 AS CustomBridgeBalanceCurrent,Option3 AS BridgeBalancingDelay,Option4 AS BridgeBalancing,Option5 AS BridgeBalancingFeedbackSwitch,BridgeBalancingSamples1,BridgeBalancingSamples2,MeasurementTimeout,Typ FROM dbo.Measurements WHERE Typ=0;";
					cmd.ExecuteNonQuery();
					cmd.CommandText = "IF EXISTS(SELECT * FROM sys.views WHERE object_id = object_id('dbo.StepResponseModule') AND NAME ='StepResponseModule')DROP VIEW dbo.StepResponseModule;";
					cmd.ExecuteNonQuery();
					// This view shows only Typ 1 rows and maps Temperature and the Option columns
					// back to the step-response names used by the migration copy.
					cmd.CommandText = "CREATE VIEW dbo.StepResponseModule AS SELECT 1 AS Version,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS MakeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ChangeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ComputerName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS DomainName, 'AABBCCDDEEFF' AS MACAddress,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS HDDSerial, 0 AS IsValid, 0 AS IsDeleted, 0 AS UndoCounter,ModuleGUID AS StepResponseModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,Voltage,Temperature AS DiodenTemperatur,MaxCurrent,SamplingInterval,DataSheetName,MeasuredResistance,MeasureTime,Option1 AS DiodenBlock,Option2 AS SaturationCurrent,Option3 AS EmissionCoefficient,Option4 AS SeriesNumber,Option5 AS MeasuringChannel,SeriesName,SeriesUsed,Typ FROM dbo.Measurements WHERE Typ=1;";
					cmd.ExecuteNonQuery();

					cmd.CommandText = "IF EXISTS(SELECT * FROM sys.views WHERE object_id = object_id('dbo.Characteristic') AND NAME ='Characteristic')DROP VIEW dbo.Characteristic;";
					cmd.ExecuteNonQuery();
					// This view returns every Characteristic2 row with the same constant audit
					// columns and without CharacteristicID.
					cmd.CommandText = "CREATE VIEW dbo.Characteristic AS SELECT 1 AS Version,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS MakeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ChangeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ComputerName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS DomainName, 'AABBCCDDEEFF' AS MACAddress,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS HDDSerial, 0 AS IsValid, 0 AS IsDeleted, 0 AS UndoCounter,ModuleGUID,CharacteristicGUID,Display,MakeDate,ChangeDate,IsPermanent,PartOfDataSheet,Comment,coAverage,coAveragePoints,coPeak,coGraphAdjust,coGraphAdjustNK,coCenter,coDataReduction,coDataReductionTol,coChartType,SeriesCount,Title,TitleX,TitleY,Color,LegendStyle FROM Characteristic2;";
					cmd.ExecuteNonQuery();

					cmd.CommandText = "IF EXISTS(SELECT * FROM sys.views WHERE object_id = object_id('dbo.Charts') AND NAME ='Charts')DROP VIEW dbo.Charts;";
					cmd.ExecuteNonQuery();
					// In this view Counter combines series and point as SeriesID*65536+Counter, so
					// SeriesID 2 with Counter 5 gives 131077. The LEFT JOIN supplies
					// CharacteristicGUID as ChartsGUID, together with IsPermanent.
					cmd.CommandText = "CREATE VIEW dbo.Charts AS SELECT CharacteristicGUID AS ChartsGUID,SeriesID,(SeriesID*65536+[Counter]) as [Counter],IsPermanent,xValue,yValue FROM Charts2 LEFT JOIN Characteristic2 ON id=CharacteristicID;";
					cmd.ExecuteNonQuery();
					#endregion
				}
				catch (Microsoft.Data.SqlClient.SqlException e)
				{
					Console.WriteLine(e.Message);
					messages.Add(enumMessageTypes.MsgWarning, LocalText.getLocalString("String113"), "", "");
					return false;
				}
			}
			// This block comes after the views because its triggers are created on them. The
			// INSTEAD OF triggers redirect inserts and deletes on the old names into the new
			// tables.
			if (bTriggers)
			{
				try
				{
					#region Trigger
					cmd.CommandText = "IF EXISTS(SELECT * FROM sys.triggers WHERE object_id = object_id('dbo.Insert_HysteresisModule') AND NAME ='Insert_HysteresisModule')DROP TRIGGER dbo.Insert_HysteresisModule;";
					cmd.ExecuteNonQuery();
					// Rows inserted into the view are written to Measurements with Typ 0, using
					// the same column mapping as the migration copy.
					cmd.CommandText = "CREATE TRIGGER dbo.Insert_HysteresisModule ON dbo.HysteresisModule INSTEAD OF INSERT AS BEGIN " +
						" INSERT INTO dbo.Measurements(ModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,OuterDiameter,InnerDiameter,HeightOrLength,IronTrackLength,IronCrossSectionArea,PrimaryWindingCount,SecondaryWindingCount,Voltage,Temperature,MinCurrent,MaxCurrent,RemanenceFluxDensity,CoerciveFieldStrength,MaxRealtivePermeability,FieldStrengthMyMax,MaxFieldStrength,MaxFluxDensity,MaxMagneticPolarisation,SamplingInterval,InternalResistance,ChoseConnection,ChoseResistance,ChoseGeometry,ChoseCharacteristic,DataSheetName,MeasuredResistance,MeasureTime,HallCoefficient,StrayFieldCoefficient,MaxRelativePermeability,Option1,Option2,Option3,Option4,Option5,BridgeBalancingSamples1,BridgeBalancingSamples2,MeasurementTimeout,Typ) " +
						"SELECT HysteresisModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,OuterDiameter,InnerDiameter,HeightOrLength,IronTrackLength,IronCrossSectionArea,PrimaryWindingCount,SecondaryWindingCount,InductiveVoltage,ActualTemperature,MinMeasuringCurrent,MaxMeasuringCurrent,RemanenceFluxDensity,CoerciveFieldStrength,MaxRealtivePermeability,FieldStrengthMyMax,MaxFieldStrength,MaxFluxDensity,MaxMagneticPolarisation,SamplingInterval,InternalResistance,ChoseConnection,ChoseResistance,ChoseGeometry,ChoseCharacteristic,DataSheetName,MeasuredResistance,MeasureTime,HallCoefficient,StrayFieldCoefficient,MaxRelativePermeability,CustomBridgeCurrentEnabled,CustomBridgeBalanceCurrent,BridgeBalancingDelay,BridgeBalancing,BridgeBalancingFeedbackSwitch,BridgeBalancingSamples1,BridgeBalancingSamples2,MeasurementTimeout,0 FROM inserted" +
						"\tEND;"
						;
					cmd.ExecuteNonQuery();
					cmd.CommandText = "IF EXISTS(SELECT * FROM sys.triggers WHERE object_id = object_id('dbo.Delete_HysteresisModule') AND NAME ='Delete_HysteresisModule')DROP TRIGGER dbo.Delete_HysteresisModule;";
					cmd.ExecuteNonQuery();
					// Deleting from the view deletes the matching Measurements rows. Once the
					// foreign keys exist, their cascades also remove the Characteristic2,
					// CommonInfo and Charts2 rows that belong to them.
					cmd.CommandText = " CREATE TRIGGER dbo.Delete_HysteresisModule ON dbo.HysteresisModule " +
						" INSTEAD OF DELETE AS BEGIN " +
						"DELETE FROM dbo.Measurements WHERE ModuleGUID IN (SELECT HysteresisModuleGUID FROM deleted) END;";
					cmd.ExecuteNonQuery();

					cmd.CommandText = "IF EXISTS(SELECT * FROM sys.triggers WHERE object_id = object_id('dbo.Insert_StepResponseModule') AND NAME ='Insert_StepResponseModule')DROP TRIGGER dbo.Insert_StepResponseModule;";
					cmd.ExecuteNonQuery();
					cmd.CommandText = "CREATE TRIGGER dbo.Insert_StepResponseModule ON dbo.StepResponseModule " +
						" INSTEAD OF INSERT AS BEGIN " +
						" INSERT INTO dbo.Measurements(ModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,Voltage,Temperature,MaxCurrent,SamplingInterval,DataSheetName,MeasuredResistance,MeasureTime,Option1,Option2,Option3,Option4,Option5,SeriesName,SeriesUsed,Typ) " +
						"SELECT StepResponseModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,Voltage,DiodenTemperatur,MaxCurrent,SamplingInterval,DataSheetName,MeasuredResistance,MeasureTime,DiodenBlock,SaturationCurrent,EmissionCoefficient,SeriesNumber,MeasuringChannel,SeriesName,SeriesUsed,1 FROM inserted" +
						" END;"
						;
					cmd.ExecuteNonQuery();
					cmd.CommandText = "IF EXISTS(SELECT * FROM sys.triggers WHERE object_id = object_id('dbo.Delete_StepResponseModule') AND NAME ='Delete_StepResponseModule')DROP TRIGGER dbo.Delete_StepResponseModule;";
					cmd.ExecuteNonQuery();
					cmd.CommandText = "CREATE TRIGGER dbo.Delete_StepResponseModule ON dbo.StepResponseModule " +
						" INSTEAD OF DELETE\tAS BEGIN " +
						"DELETE FROM dbo.Measurements WHERE ModuleGUID IN (SELECT StepResponseModuleGUID FROM deleted) END;";
					cmd.ExecuteNonQuery();

					cmd.CommandText = "IF EXISTS(SELECT * FROM sys.triggers WHERE object_id = object_id('dbo.Insert_Characteristic') AND NAME ='Insert_Characteristic')DROP TRIGGER dbo.Insert_Characteristic;";
					cmd.ExecuteNonQuery();
					// Inserted rows go to Characteristic2 without CharacteristicID, so each one
					// gets the next identity value.
					cmd.CommandText = "CREATE TRIGGER dbo.Insert_Characteristic ON Characteristic " +
						" INSTEAD OF INSERT AS BEGIN " +
						"INSERT INTO Characteristic2(ModuleGUID,CharacteristicGUID,Display,MakeDate,ChangeDate,IsPermanent,PartOfDataSheet,Comment,coAverage,coAveragePoints,coPeak,coGraphAdjust,coGraphAdjustNK,coCenter,coDataReduction,coDataReductionTol,coChartType,SeriesCount,Title,TitleX,TitleY,Color,LegendStyle) " +
						" SELECT ModuleGUID,CharacteristicGUID,Display,MakeDate,ChangeDate,IsPermanent,PartOfDataSheet,Comment,coAverage,coAveragePoints,coPeak,coGraphAdjust,coGraphAdjustNK,coCenter,coDataReduction,coDataReductionTol,coChartType,SeriesCount,Title,TitleX,TitleY,Color, LegendStyle FROM inserted" +
						" END;";
					cmd.ExecuteNonQuery();
					cmd.CommandText = "IF EXISTS(SELECT * FROM sys.triggers WHERE object_id = object_id('dbo.Delete_Characteristic') AND NAME ='Delete_Characteristic')DROP TRIGGER dbo.Delete_Characteristic;";
					cmd.ExecuteNonQuery();
					cmd.CommandText = "CREATE TRIGGER dbo.Delete_Characteristic ON Characteristic " +
						" INSTEAD OF DELETE AS BEGIN " +
						"DELETE FROM Characteristic2 WHERE CharacteristicGUID IN (SELECT CharacteristicGUID FROM deleted) END";
					cmd.ExecuteNonQuery();

					cmd.CommandText = "IF EXISTS(SELECT * FROM sys.triggers WHERE object_id = object_id('dbo.Insert_Charts') AND NAME ='Insert_Charts')DROP TRIGGER dbo.Insert_Charts;";
					cmd.ExecuteNonQuery();
					// The id comes from a subquery on ChartsGUID. If no Characteristic2 row
					// matches, the subquery yields NULL and the insert fails on the NOT NULL id
					// column. Counter is stored as given, without the SeriesID*65536 part that the
					// view adds.
					cmd.CommandText = "CREATE TRIGGER dbo.Insert_Charts ON Charts " +
						" INSTEAD OF INSERT AS BEGIN " +
						"INSERT INTO Charts2(id,SeriesID,[Counter],xValue,yValue) " +
						" SELECT (SELECT CharacteristicID FROM Characteristic2 WHERE CharacteristicGUID=ChartsGUID),SeriesID,[Counter],xValue,yValue FROM inserted" +
						" END;";
					cmd.ExecuteNonQuery();
					cmd.CommandText = "IF EXISTS(SELECT * FROM sys.triggers WHERE object_id = object_id('dbo.Delete_Charts') AND NAME ='Delete_Charts')DROP TRIGGER dbo.Delete_Charts;";
					cmd.ExecuteNonQuery();
					// This removes every Charts2 row of the matching characteristics across all
					// series, not just the rows named in deleted.
					cmd.CommandText = "CREATE TRIGGER dbo.Delete_Charts ON Charts " +
						" INSTEAD OF DELETE AS BEGIN " +
						" DELETE FROM Charts2 WHERE id IN (SELECT CharacteristicID FROM Characteristic2 WHERE CharacteristicGUID IN (SELECT ChartsGUID FROM deleted)) END;";
					cmd.ExecuteNonQuery();

					cmd.CommandText = "IF EXISTS(SELECT * FROM sys.triggers WHERE object_id = object_id('dbo.Update_Measurement_IsPermanent') AND NAME ='Update_Measurement_IsPermanent')DROP TRIGGER dbo.Update_Measurement_IsPermanent;";
					cmd.ExecuteNonQuery();
					// After an update that touches IsPermanent on Measurements, the new flag is
					// copied to every Characteristic2 row of the same module. The Charts view
					// reads IsPermanent from Characteristic2, so it follows as well.
					cmd.CommandText = "CREATE TRIGGER Update_Measurement_IsPermanent " +
						"ON dbo.Measurements " +
						"AFTER UPDATE " +
						"AS " +
						" SET NOCOUNT ON " +
						"BEGIN " +
						" IF UPDATE(IsPermanent)" +
						"\tBEGIN " +
						" UPDATE Characteristic2 SET Characteristic2.IsPermanent=inserted.IsPermanent " +
						"FROM Characteristic2 inner join inserted on Characteristic2.ModuleGUID=inserted.ModuleGUID " +
						"END " +
						"END;";
					cmd.ExecuteNonQuery();
					#endregion
				}
				catch (Microsoft.Data.SqlClient.SqlException e)
				{
					Console.WriteLine(e.Message);
					messages.Add(enumMessageTypes.MsgWarning, LocalText.getLocalString("String113"), "", "");
					return false;
				}
			}
			// A failure here ends the method with false, after a warning.
			if (createForeignKeys)
			{
				try
				{
					// Rows without a parent are deleted first, because adding a foreign key fails
					// while violating rows exist. Characteristic2 orphans are removed before the
					// Charts2 cleanup, so chart rows of the characteristics deleted here are
					// caught in the same pass.
					cmd.CommandText = "DELETE FROM Characteristic2 WHERE ModuleGUID NOT IN (SELECT ModuleGUID FROM Measurements); DELETE FROM CommonInfo WHERE CommonInfoGUID NOT IN (SELECT ModuleGUID FROM Measurements);" +
						"DELETE FROM Charts2 WHERE id NOT IN (SELECT CharacteristicID FROM Characteristic2);";
					cmd.ExecuteNonQuery();
					// All three keys cascade on delete, from Measurements to Characteristic2 and
					// CommonInfo, and from Characteristic2 to Charts2. The CommonInfo key is added
					// only if that table exists.
					cmd.CommandText = "IF NOT EXISTS(SELECT * FROM sys.foreign_keys WHERE object_id = object_id('dbo.Characteristic2_Measurement_FK') AND NAME ='Characteristic2_Measurement_FK')ALTER TABLE Characteristic2 ADD CONSTRAINT Characteristic2_Measurement_FK FOREIGN KEY (ModuleGUID) REFERENCES Measurements(ModuleGUID) ON DELETE CASCADE;" +
						"IF EXISTS(SELECT * FROM sys.tables WHERE object_id = object_id('dbo.CommonInfo') AND NAME ='CommonInfo')IF NOT EXISTS(SELECT * FROM sys.foreign_keys WHERE object_id = object_id('dbo.CommonInfo_Measurement_FK') AND NAME ='CommonInfo_Measurement_FK')ALTER TABLE CommonInfo ADD CONSTRAINT CommonInfo_Measurement_FK FOREIGN KEY (CommonInfoGUID) REFERENCES Measurements(ModuleGUID) ON DELETE CASCADE;" +
						"IF NOT EXISTS(SELECT * FROM sys.foreign_keys WHERE object_id = object_id('dbo.Charts2_Characteristic2_FK') AND NAME ='Charts2_Characteristic2_FK')ALTER TABLE Charts2 ADD CONSTRAINT Charts2_Characteristic2_FK FOREIGN KEY (id) REFERENCES Characteristic2(CharacteristicID) ON DELETE CASCADE;";
					cmd.ExecuteNonQuery();
				}
				catch (Microsoft.Data.SqlClient.SqlException e)
				{
					Console.WriteLine(e.Message);
					messages.Add(enumMessageTypes.MsgWarning, LocalText.getLocalString("String113"), "", "");
					return false;
				}
			}
			// This block runs last among the repairs and only posts an error on failure, without
			// ending the method.
			if (bDuplicates)
			{
				try
				{
					// ROW_NUMBER numbers the rows of each id/SeriesID/Counter group from 1, and
					// deleting through the CTE removes every row after the first. A group of three
					// gets RN 1, 2 and 3, and two rows are deleted.
					cmd.CommandText = "WITH CTE AS (" +
						"  SELECT [id], [SeriesID], [Counter], [xValue], [yValue], RN = ROW_NUMBER() OVER (PARTITION BY id,SeriesID,[Counter] ORDER BY id)" +
						" FROM dbo.Charts2 )" +
						"  DELETE FROM CTE WHERE RN > 1";
					cmd.ExecuteNonQuery();
				}
				catch (Microsoft.Data.SqlClient.SqlException e)
				{
					messages.Add(enumMessageTypes.MsgError, LocalText.getLocalString("String113"), "", "");
					Console.WriteLine(e.Message);
				}
			}

			// DBVersion is 0 on the marker-missing path and the stored value otherwise, and
			// UpdateDB receives it only while it is below indented_DB_Version.
			if (DBVersion < indented_DB_Version) UpdateDB(DBVersion);

			// CheckExtendDB receives the command while its connection is still open, so Close must
			// stay after this call.
			CheckExtendDB(cmd);

			// The timeout is set back to 30, then the connection is closed and both objects are
			// disposed before the method reports success.
			cmd.CommandTimeout = 30;
			cmd.Connection.Close();
			cmd.Dispose();
			conn.Dispose();
			return true;
		}
	}
}
