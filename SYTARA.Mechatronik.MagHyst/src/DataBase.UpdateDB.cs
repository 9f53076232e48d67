/*
 * Migrates the SQL Server schema and data of the measurement database step by step, from the
 * version passed in up to 2212. A single SqlCommand on one open connection runs every statement.
 * Each version block runs only when the incoming version is below the block's threshold and no
 * earlier block has set the local error flag. Most blocks end by writing their number into the
 * DBVersion row of MagHystInfo, so a failed block leaves the stored version at the last finished
 * step. From the 2103 block on, the local DBVersion follows the steps that succeed and feeds the
 * closing OK or warning message, while the shared finalShrink field, set by the 2113 and 2114
 * blocks, leads to one Shrink(true) call after all blocks. The views HysteresisModule and
 * StepResponseModule split Measurements by Typ 0 and 1, and they are dropped and rebuilt with
 * their INSTEAD OF INSERT triggers each time Measurements gains columns.
 */
using System;
using System.Data;
using Microsoft.Data.SqlClient;
using SYTARA.Mechatronik.Interfaces;

namespace SYTARA.Mechatronik.MagHyst
{
	internal partial class DataBase
	{
		/// <summary>
		/// Update Datenbank auf die Version (Algorithmus ab 1.7)
		/// </summary>
		/// <param name="DBVersion">Alte Version</param>
		private static void UpdateDB(int DBVersion)
		{
			// Once set, every later version block is skipped, Shrink is not called and the closing
			// message becomes the warning. The catch blocks of the 1610.3 through 1906 steps, and
			// every catch around a version-row write, report the failure without setting it, so
			// execution carries on past them.
			bool error = false;
			// Prüfung auf Inhalt notwendig -> in Debug-Umgebung in VS wird DataSettings.Default.ConnectionString auf "" gesetzt, bevor dies abgefragt werden kann
			if (ConnectionString == "")
			{
				// Returns before a message service is created or a connection is opened, so an
				// empty connection string ends the update without any message.
				return;
			}
			// The factory result is cast with as, so messageService is null when the created
			// object is not an IMessageService. The calls written with ?. then simply send no
			// message.
			IMessageService messageService = RaldeVel.RAM.ObjectFactory.CreateInstance(typeof(IMessageService), "MessageService") as IMessageService;
			// The connection stays open for the whole run and is closed and disposed only at the
			// very end. Every statement below, including the two SqlDataAdapter reads, goes
			// through it.
			SqlConnection conn = new SqlConnection(ConnectionString);
			// This one command object is reused for every step. Only CommandText, Parameters and
			// CommandTimeout change between statements, so a value set for one step carries over
			// to the next until it is overwritten.
			SqlCommand command = new SqlCommand
			{
				Connection = conn
			};
			command.Connection.Open();

			// If the state is not Open here, an error message is raised and both objects are
			// disposed before returning, so no version block runs at all.
			if (command.Connection.State != ConnectionState.Open)
			{
				messageService?.Add(enumMessageTypes.Error, LocalText.getLocalString("String123"), "", "");
				// Disposed here because this path returns before the cleanup at the end of the
				// method.
				command.Dispose();
				conn.Dispose();

				return;
			}
			//Update auf DB-Version 1610.3
			if ((DBVersion < 1612) && (!error))
			{
				#region Update DB auf Version 1610.3
				try
				{
					// sys.columns lists the columns of tables and views. SELECT 1 yields 1 when
					// MeasureTime2 exists in Measurements and no row otherwise; Convert.ToBoolean
					// turns the resulting null into false, so the branch runs only when the column
					// is missing.
					command.CommandText = "SELECT 1 FROM sys.columns WHERE Name = N'MeasureTime2' AND object_id = object_id('dbo.Measurements')";
					if (!Convert.ToBoolean(command.ExecuteScalar()))
					{
						// The UPDATE on the next line writes MeasureTime2, so it depends on that
						// column existing once this call returns.
						CheckColumn("Measurements", "MeasureTime2", "REAL");
						// Copies MeasureTime into MeasureTime2 only for Typ 1 rows, which are the
						// rows the StepResponseModule view shows.
						command.CommandText = "UPDATE dbo.Measurements SET MeasureTime2=MeasureTime WHERE Typ=1";
						command.ExecuteNonQuery();
					}
					// The same existence test, but against the StepResponseModule view. If the
					// view does not yet expose MeasureTime2 it is redefined; ALTER VIEW needs the
					// view to exist already.
					command.CommandText = "SELECT 1 FROM sys.columns WHERE Name = N'MeasureTime2' AND object_id = object_id('dbo.StepResponseModule')";
					if (!Convert.ToBoolean(command.ExecuteScalar()))
					{
						// The view presents the Typ 1 rows of Measurements under step-response
						// names. It renames base columns (Temperature to DiodenTemperatur, Option1
						// through Option5 to DiodenBlock through MeasuringChannel) and prepends
						// fixed literal columns that no base column backs.
						command.CommandText = "ALTER VIEW dbo.StepResponseModule AS SELECT 1 AS Version,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS MakeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ChangeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ComputerName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS DomainName, 'AABBCCDDEEFF' AS MACAddress,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS HDDSerial, 0 AS IsValid, 0 AS IsDeleted, 0 AS UndoCounter,ModuleGUID AS StepResponseModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,Voltage,Temperature AS DiodenTemperatur,MaxCurrent,SamplingInterval,DataSheetName,MeasuredResistance,MeasureTime,MeasureTime2,Option1 AS DiodenBlock,Option2 AS SaturationCurrent,Option3 AS EmissionCoefficient,Option4 AS SeriesNumber,Option5 AS MeasuringChannel,SeriesName,SeriesUsed,Typ FROM dbo.Measurements WHERE Typ=1;";
						command.ExecuteNonQuery();
					}
					// CREATE TRIGGER must be the first statement of its batch, so dropping the old
					// trigger and creating the new one are sent as two separate commands. IF
					// EXISTS keeps the drop from failing when no trigger exists yet.
					command.CommandText = "IF EXISTS(SELECT * FROM sys.triggers WHERE object_id = object_id('dbo.Insert_StepResponseModule') AND NAME ='Insert_StepResponseModule')DROP TRIGGER dbo.Insert_StepResponseModule;";
					command.ExecuteNonQuery();
					// This INSTEAD OF INSERT trigger makes the view insertable. It maps the
					// renamed view columns back to their Measurements columns, ignores the literal
					// columns and forces Typ to 1. Example: inserting a row with DiodenBlock=3
					// into the view stores Option1=3 and Typ=1 in Measurements.
					command.CommandText = "CREATE TRIGGER dbo.Insert_StepResponseModule ON dbo.StepResponseModule " +
											" INSTEAD OF INSERT AS BEGIN " +
											" INSERT INTO dbo.Measurements(ModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,Voltage,Temperature,MaxCurrent,SamplingInterval,DataSheetName,MeasuredResistance,MeasureTime,MeasureTime2,Option1,Option2,Option3,Option4,Option5,SeriesName,SeriesUsed,Typ) SELECT StepResponseModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,Voltage,DiodenTemperatur,MaxCurrent,SamplingInterval,DataSheetName,MeasuredResistance,MeasureTime,MeasureTime2,DiodenBlock,SaturationCurrent,EmissionCoefficient,SeriesNumber,MeasuringChannel,SeriesName,SeriesUsed,1 FROM inserted END;";
					command.ExecuteNonQuery();
				}
				catch (SqlException e)
				{
					// A failure in this block is reported, but error stays false, so the following
					// blocks still run. This block writes no version row on either path.
					messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
					Console.WriteLine(e.Message);
				}
				#endregion Update DB auf Version 1610.3
			}
			//Update auf DB-Version 1710
			if ((DBVersion < 1710) && (!error))
			{
				#region Update DB auf Version 1710

				try
				{
					// SerNum is turned into a text column in four steps: add SerNumTemp, fill it
					// from SerNum, drop SerNum, rename SerNumTemp. The fill must come before the
					// drop, or the values would be gone.
					CheckColumn("CommonInfo", "SerNumTemp", "NVARCHAR(50)");
					// A serial number of 0 becomes an empty string and any other value becomes its
					// text form. For example, 4711 becomes '4711' and 0 becomes ''.
					command.CommandText = "UPDATE dbo.CommonInfo SET SerNumTemp=(SELECT CASE WHEN SerNum=0 THEN '' ELSE CAST(SerNum as nvarChar(50)) END)";
					command.ExecuteNonQuery();
					command.CommandText = "ALTER TABLE dbo.CommonInfo DROP COLUMN SerNum";
					command.ExecuteNonQuery();
					// sp_rename takes the qualified old column name, the bare new name and the
					// object type 'COLUMN'.
					command.CommandText = "EXEC sp_rename 'dbo.CommonInfo.SerNumTemp','SerNum','COLUMN'";
					command.ExecuteNonQuery();
					// This sits inside the same try, so the version row moves to 1710 only when
					// all four statements above succeeded.
					command.CommandText = "UPDATE MagHystInfo SET Value=1710 WHERE Parameter='DBVersion'";
					command.ExecuteNonQuery();
				}
				catch (SqlException e)
				{
					// As in the block before, the failure is reported without setting error, so
					// 1903 and later still run.
					messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
					Console.WriteLine(e.Message);
				}
				#endregion Update DB auf Version 1710
			}
			//Update auf DB-Version 1903
			if ((DBVersion < 1903) && (!error))
			{
				#region Update DB auf Version 1903

				try
				{
					// The new column must exist before the view in the next statement can select
					// it.
					CheckColumn("Measurements", "StrayFieldCoefficient", "REAL");
					// ALTER VIEW replaces the HysteresisModule definition in place and adds
					// StrayFieldCoefficient. The view shows Typ 0 rows and renames Voltage,
					// Temperature, MinCurrent, MaxCurrent and Option1 through Option5 to
					// hysteresis-specific names.
					command.CommandText = "ALTER VIEW dbo.HysteresisModule AS SELECT 1 AS Version,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS MakeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ChangeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ComputerName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS DomainName, 'AABBCCDDEEFF' AS MACAddress,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS HDDSerial, 0 AS IsValid, 0 AS IsDeleted, 0 AS UndoCounter,ModuleGUID AS HysteresisModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,	OuterDiameter,InnerDiameter,HeightOrLength,IronTrackLength,IronCrossSectionArea,PrimaryWindingCount,SecondaryWindingCount,Voltage AS InductiveVoltage,Temperature AS ActualTemperature,MinCurrent AS MinMeasuringCurrent,MaxCurrent AS MaxMeasuringCurrent,RemanenceFluxDensity,CoerciveFieldStrength,MaxRealtivePermeability,FieldStrengthMyMax,MaxFieldStrength,MaxFluxDensity,MaxMagneticPolarisation,SamplingInterval,InternalResistance,ChoseConnection,ChoseResistance,ChoseGeometry,ChoseCharacteristic,DataSheetName,MeasuredResistance,MeasureTime,HallCoefficient,StrayFieldCoefficient,MaxRelativePermeability,Option1 AS CustomBridgeCurrentEnabled,Option2 AS CustomBridgeBalanceCurrent,Option3 AS BridgeBalancingDelay,Option4 AS BridgeBalancing,Option5 AS BridgeBalancingFeedbackSwitch,BridgeBalancingSamples1,BridgeBalancingSamples2,MeasurementTimeout,Typ FROM dbo.Measurements WHERE Typ=0;";
					command.ExecuteNonQuery();
					// Written only after the view change has succeeded, inside the same try.
					command.CommandText = "UPDATE MagHystInfo SET Value=1903 WHERE Parameter='DBVersion'";
					command.ExecuteNonQuery();
				}
				catch (SqlException e)
				{
					// Reported without setting error, like the earlier blocks.
					messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
					Console.WriteLine(e.Message);
				}
				#endregion Update DB auf Version 1903
			}
			//Update auf DB-Version 1906
			if ((DBVersion < 1906) && (!error))
			{
				#region Update DB auf Version 1906

				try
				{
					// xtype 'U' limits the check to user tables, so Projects is created only once.
					// parent_id refers back to Projects.id, which lets one project sit under
					// another, and created_at is filled by GETDATE() when no value is given.
					command.CommandText = "IF NOT EXISTS (SELECT * from sysobjects WHERE name='Projects' AND xtype='U') CREATE TABLE Projects (id INT IDENTITY(1,1) PRIMARY KEY, projectName TEXT, parent_id INT, created_at DATETIME DEFAULT GETDATE(), FOREIGN KEY (parent_id) REFERENCES Projects(id))";
					command.ExecuteNonQuery();
					// Application.CurrentCulture is compared by exact name. Only de-DE gets the
					// German default name; de-AT or en-US, for example, get the English one.
					if (System.Windows.Forms.Application.CurrentCulture.Name == "de-DE")
					{
						DefaultProjectName = "Hauptprojekt";
					}
					else
					{
						DefaultProjectName = "Main project";
					}
					// The default project row is inserted each time this block runs. On a freshly
					// created Projects table it receives identity value 1.
					command.CommandText = $"INSERT INTO Projects(projectName) VALUES ('{DefaultProjectName}')";
					command.ExecuteNonQuery();
					// Project_ID is needed by the triggers, the foreign key and the views created
					// further down in this block.
					CheckColumn("Measurements", "Project_ID", "INT");
					// The trigger is created through EXECUTE inside IF NOT EXISTS because CREATE
					// TRIGGER cannot follow other statements in the same batch. On a project
					// delete, it collects the project's measurement GUIDs in a table variable. It
					// then deletes their Charts2, Characteristic2, CommonInfo and Measurements
					// rows in that order, and finally deletes the project row itself; @id is read
					// from deleted as a single value.
					command.CommandText = "IF NOT EXISTS (select * from sys.objects where type = 'TR' and name = 'delete_Project') " +
											" BEGIN " +
											" EXECUTE('" +
											"CREATE TRIGGER delete_Project ON Projects INSTEAD OF DELETE AS " +
											"BEGIN " +
											" DECLARE @id INT; " +
											"DECLARE @moduleIDs TABLE(moduleIDs uniqueidentifier); " +
											 "SET @id = (SELECT id FROM deleted);" +
											 "INSERT @moduleIDs SELECT ModuleGUID FROM Measurements WHERE Project_ID=(@id); " +
											 "DELETE FROM Charts2 WHERE id IN (SELECT CharacteristicID FROM Characteristic2 WHERE ModuleGUID IN (SELECT * FROM @moduleIDs)); " +
											 "DELETE FROM Characteristic2 WHERE ModuleGUID IN (SELECT * FROM @moduleIDs);" +
											 "DELETE FROM CommonInfo WHERE CommonInfoGUID IN (SELECT * FROM @moduleIDs); " +
											 "DELETE FROM Measurements WHERE Project_ID=(@id);" +
											 "DELETE FROM Projects WHERE id=(@id);" +
											 "END" +
											"');" +
											" END";
					command.ExecuteNonQuery();
					// After an insert into Measurements whose Project_ID is NULL, this trigger
					// sets every Measurements row still lacking a project to Project_ID 1, the
					// first identity value of Projects. Example: a measurement inserted without a
					// project ends up under project 1 once the statement completes.
					command.CommandText = "IF NOT EXISTS (select * from sys.objects where type = 'TR' and name = 'after_insert_Measurements') " +
											" BEGIN " +
											" EXECUTE('" +
											"CREATE TRIGGER after_insert_Measurements ON Measurements AFTER INSERT AS " +
											" IF ((SELECT Project_ID FROM inserted) IS NULL) " +
											" UPDATE Measurements SET Project_ID=1 WHERE Project_ID IS NULL" +
											"');" +
											" END";
					command.ExecuteNonQuery();
					// The foreign key is added once Project_ID exists. Rows that are still NULL
					// pass, because a foreign key does not check NULL values.
					command.CommandText = "ALTER TABLE Measurements ADD FOREIGN KEY (Project_ID) REFERENCES Projects(id)";
					command.ExecuteNonQuery();
					// projectName is TEXT, which cannot be compared with =, so it is converted to
					// VARCHAR first; both default names are shorter than the 30 characters
					// CONVERT(VARCHAR, ...) keeps by default. TOP 1 with ORDER BY id picks the
					// oldest project with that name, and every Measurements row is assigned to it,
					// whatever its current Project_ID.
					command.CommandText = $"UPDATE Measurements SET Project_ID=(SELECT TOP 1 id FROM Projects WHERE CONVERT(VARCHAR,projectName)='{DefaultProjectName}' ORDER BY id)";
					command.ExecuteNonQuery();
					// The views are dropped and created again rather than altered, and their
					// insert triggers are handled the same way right after. The new definitions
					// add Project_ID at the end of both views.
					command.CommandText = "IF EXISTS(SELECT * FROM sys.views WHERE object_id = object_id('dbo.HysteresisModule') AND NAME ='HysteresisModule')DROP VIEW dbo.HysteresisModule;";
					command.ExecuteNonQuery();
					// Same HysteresisModule column list as the 1903 step, with Project_ID
					// appended.
					command.CommandText = "CREATE VIEW dbo.HysteresisModule AS SELECT 1 AS Version,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS MakeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ChangeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ComputerName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS DomainName, 'AABBCCDDEEFF' AS MACAddress,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS HDDSerial, 0 AS IsValid, 0 AS IsDeleted, 0 AS UndoCounter,ModuleGUID AS HysteresisModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,	OuterDiameter,InnerDiameter,HeightOrLength,IronTrackLength,IronCrossSectionArea,PrimaryWindingCount,SecondaryWindingCount,Voltage AS InductiveVoltage,Temperature AS ActualTemperature,MinCurrent AS MinMeasuringCurrent,MaxCurrent AS MaxMeasuringCurrent,RemanenceFluxDensity,CoerciveFieldStrength,MaxRealtivePermeability,FieldStrengthMyMax,MaxFieldStrength,MaxFluxDensity,MaxMagneticPolarisation,SamplingInterval,InternalResistance,ChoseConnection,ChoseResistance,ChoseGeometry,ChoseCharacteristic,DataSheetName,MeasuredResistance,MeasureTime,HallCoefficient,StrayFieldCoefficient,MaxRelativePermeability,Option1 AS CustomBridgeCurrentEnabled,Option2 AS CustomBridgeBalanceCurrent,Option3 AS BridgeBalancingDelay,Option4 AS BridgeBalancing,Option5 AS BridgeBalancingFeedbackSwitch,BridgeBalancingSamples1,BridgeBalancingSamples2,MeasurementTimeout,Typ,Project_ID FROM dbo.Measurements WHERE Typ=0;";
					command.ExecuteNonQuery();
					command.CommandText = "IF EXISTS(SELECT * FROM sys.views WHERE object_id = object_id('dbo.StepResponseModule') AND NAME ='StepResponseModule')DROP VIEW dbo.StepResponseModule;";
					command.ExecuteNonQuery();
					// Same StepResponseModule column list as before, with Project_ID appended.
					command.CommandText = "CREATE VIEW dbo.StepResponseModule AS SELECT 1 AS Version,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS MakeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ChangeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ComputerName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS DomainName, 'AABBCCDDEEFF' AS MACAddress,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS HDDSerial, 0 AS IsValid, 0 AS IsDeleted, 0 AS UndoCounter,ModuleGUID AS StepResponseModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,Voltage,Temperature AS DiodenTemperatur,MaxCurrent,SamplingInterval,DataSheetName,MeasuredResistance,MeasureTime,MeasureTime2,Option1 AS DiodenBlock,Option2 AS SaturationCurrent,Option3 AS EmissionCoefficient,Option4 AS SeriesNumber,Option5 AS MeasuringChannel,SeriesName,SeriesUsed,Typ,Project_ID FROM dbo.Measurements WHERE Typ=1;";
					command.ExecuteNonQuery();
					command.CommandText = "IF EXISTS(SELECT * FROM sys.triggers WHERE object_id = object_id('dbo.Insert_HysteresisModule') AND NAME ='Insert_HysteresisModule')DROP TRIGGER dbo.Insert_HysteresisModule;";
					command.ExecuteNonQuery();
					// The hysteresis insert trigger maps the renamed view columns back
					// (InductiveVoltage to Voltage, CustomBridgeCurrentEnabled to Option1 and so
					// on), forces Typ to 0 and passes Project_ID through. A NULL Project_ID is
					// then handled by after_insert_Measurements.
					command.CommandText = "CREATE TRIGGER dbo.Insert_HysteresisModule ON dbo.HysteresisModule INSTEAD OF INSERT AS BEGIN  INSERT INTO dbo.Measurements(ModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,OuterDiameter,InnerDiameter,HeightOrLength,IronTrackLength,IronCrossSectionArea,PrimaryWindingCount,SecondaryWindingCount,Voltage,Temperature,MinCurrent,MaxCurrent,RemanenceFluxDensity,CoerciveFieldStrength,MaxRealtivePermeability,FieldStrengthMyMax,MaxFieldStrength,MaxFluxDensity,MaxMagneticPolarisation,SamplingInterval,InternalResistance,ChoseConnection,ChoseResistance,ChoseGeometry,ChoseCharacteristic,DataSheetName,MeasuredResistance,MeasureTime,HallCoefficient,StrayFieldCoefficient,MaxRelativePermeability,Option1,Option2,Option3,Option4,Option5,BridgeBalancingSamples1,BridgeBalancingSamples2,MeasurementTimeout,Typ,Project_ID) SELECT HysteresisModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,OuterDiameter,InnerDiameter,HeightOrLength,IronTrackLength,IronCrossSectionArea,PrimaryWindingCount,SecondaryWindingCount,InductiveVoltage,ActualTemperature,MinMeasuringCurrent,MaxMeasuringCurrent,RemanenceFluxDensity,CoerciveFieldStrength,MaxRealtivePermeability,FieldStrengthMyMax,MaxFieldStrength,MaxFluxDensity,MaxMagneticPolarisation,SamplingInterval,InternalResistance,ChoseConnection,ChoseResistance,ChoseGeometry,ChoseCharacteristic,DataSheetName,MeasuredResistance,MeasureTime,HallCoefficient,StrayFieldCoefficient,MaxRelativePermeability,CustomBridgeCurrentEnabled,CustomBridgeBalanceCurrent,BridgeBalancingDelay,BridgeBalancing,BridgeBalancingFeedbackSwitch,BridgeBalancingSamples1,BridgeBalancingSamples2,MeasurementTimeout,0,Project_ID FROM inserted END;";
					command.ExecuteNonQuery();
					command.CommandText = "IF EXISTS(SELECT * FROM sys.triggers WHERE object_id = object_id('dbo.Insert_StepResponseModule') AND NAME ='Insert_StepResponseModule')DROP TRIGGER dbo.Insert_StepResponseModule;";
					command.ExecuteNonQuery();
					// Recreated so that inserts through the step-response view carry Project_ID as
					// well; Typ stays fixed at 1.
					command.CommandText = "CREATE TRIGGER dbo.Insert_StepResponseModule ON dbo.StepResponseModule " +
											" INSTEAD OF INSERT AS BEGIN " +
											" INSERT INTO dbo.Measurements(ModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,Voltage,Temperature,MaxCurrent,SamplingInterval,DataSheetName,MeasuredResistance,MeasureTime,MeasureTime2,Option1,Option2,Option3,Option4,Option5,SeriesName,SeriesUsed,Typ,Project_ID) SELECT StepResponseModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,Voltage,DiodenTemperatur,MaxCurrent,SamplingInterval,DataSheetName,MeasuredResistance,MeasureTime,MeasureTime2,DiodenBlock,SaturationCurrent,EmissionCoefficient,SeriesNumber,MeasuringChannel,SeriesName,SeriesUsed,1,Project_ID FROM inserted END;";
					command.ExecuteNonQuery();
					// The stored version becomes 1906 only after every statement above has
					// succeeded.
					command.CommandText = "UPDATE MagHystInfo SET Value=1906 WHERE Parameter='DBVersion'";
					command.ExecuteNonQuery();
				}
				catch (SqlException e)
				{
					// Again error is not set here, so the 1910 block and later blocks still run
					// even if this block stopped part way.
					messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
					Console.WriteLine(e.Message);
				}
				#endregion Update DB auf Version 1906
			}
			//Update auf DB-Version 1910
			if ((DBVersion < 1910) && (!error))
			{
				#region Update DB auf Version 1910
				try
				{
					#region Code in Metadaten IF NOT EXISTS
					try
					{
						// Metadata holds one text row per measurement and field name. It replaces
						// the wide CommonInfo table with key/value pairs and is created only when
						// it is missing.
						command.CommandText = "IF NOT EXISTS(SELECT * FROM sys.tables WHERE object_id = object_id('dbo.Metadata') AND NAME ='Metadata') " +
								"CREATE TABLE [dbo].[Metadata]( " +
								" [measurement_guid] [uniqueidentifier] NOT NULL, " +
								" [parameter] [nvarchar](max) NOT NULL, " +
								" [value] [nvarchar](max) NOT NULL)";
						command.ExecuteNonQuery();
					}
					catch (SqlException e)
					{
						// From here on each step sets error on failure and the next steps check
						// it. The CommonInfo table is therefore dropped only if the table
						// creation, the copy and the trigger before it all worked.
						error = true;
						messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
						Console.WriteLine(e.Message);
					}
					// The IF EXISTS around the SELECT means no result set comes back when no
					// CommonInfo table or view exists. The DataSet then holds no tables and the
					// copy loop does nothing. CommonInfoGUID is selected first so that
					// ItemArray[0] below is the row's key.
					SqlDataAdapter adap = new SqlDataAdapter("IF (EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES "+
						"WHERE TABLE_SCHEMA = 'dbo' AND TABLE_NAME = 'CommonInfo')) "+
						" BEGIN "+
						"SELECT CommonInfoGUID,CustomerNumber,OrderNumber,ProbeNumber,ProbeType,DateTime,Material,MaterialManufacturer,DataFile,Comment,Gauger,Storage,VentilArt,ArtNr,Hersteller,ReihenmessungNr,ReihenmessungVar_Wert,ReihenmessungStartwert,ReihenmessungEndwert,ReihenmessungSchritt,Druck,Temperatur,Durchfluss,SerNum FROM CommonInfo END;",conn);
					DataSet ds = new DataSet();
					adap.Fill(ds);
					
					// Each CommonInfo row becomes one multi-row INSERT into Metadata, with one
					// (guid, column name, value) triple for each non-empty column.
					foreach (DataTable j in ds.Tables)
					{
						foreach (DataRow dr in j.Rows)
						{
							// The GUID is passed as a string parameter, and SQL Server converts it
							// to uniqueidentifier on insert.
							string id = dr.ItemArray[0].ToString();
							string querry = "";
							int p = 0;
							// The parameter names @p0, @v0, ... restart at 0 for every row, so the
							// previous row's parameters are removed first.
							command.Parameters.Clear();
							command.Parameters.AddWithValue("@id", id);
							foreach (DataColumn c in j.Columns)
							{
								// Database NULLs arrive as DBNull, which is not null but whose
								// ToString() is empty, so the length test drops them along with
								// empty strings; the key column is skipped. Example:
								// CustomerNumber 'K1', Comment '' and Material 'Fe' give querry
								// '(@id,@p0,@v0),(@id,@p1,@v1),' with @p0='CustomerNumber',
								// @v0='K1', @p1='Material', @v1='Fe'.
								if ((dr[c] != null) && (c.ToString() != "CommonInfoGUID") && (dr[c].ToString().Length > 0))
								{
									// Only placeholders go into the SQL text; column names and
									// values travel as parameters.
									querry += "(@id,@p" + p + ",@v" + p + "),";
									command.Parameters.AddWithValue("@p" + p, c.ToString());
									command.Parameters.AddWithValue("@v" + p, dr[c].ToString());
									p++;
								}
							}
							// A row with no non-empty column produces no INSERT at all.
							if (querry.Length > 0)
							{
								try
								{
									// Remove(Length - 1) strips the trailing comma, which leaves a
									// valid VALUES list.
									command.CommandText = "INSERT INTO Metadata(measurement_guid,parameter,value) VALUES " + querry.Remove(querry.Length - 1);
									command.ExecuteNonQuery();
								}
								catch (SqlException e)
								{
									// A failed row sets error but the loop goes on with the
									// remaining rows. The steps after the loop then do not run.
									error = true;
									messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
									Console.WriteLine(e.Message);
								}
							}
						}
					}
					// Cleared so that the schema statements below are sent without the last row's
					// parameters.
					command.Parameters.Clear();
					if (!error)
					{
						try
						{
							// The trigger is created after the copy, so the copied rows are
							// inserted without passing through it. From then on, inserting a
							// measurement_guid and parameter pair that already exists leaves the
							// stored value unchanged.
							command.CommandText = "CREATE TRIGGER [dbo].[Insert_Metadata] ON [dbo].[Metadata] " +
														" INSTEAD OF INSERT AS " +
														" BEGIN " +
														" IF NOT EXISTS (SELECT value FROM Metadata WHERE measurement_guid=(SELECT measurement_guid FROM inserted) AND parameter=(SELECT parameter FROM inserted))" +
														"INSERT INTO Metadata(measurement_guid,parameter,value) SELECT measurement_guid,parameter,value FROM inserted;" +
														" END";
							command.ExecuteNonQuery();
						}

						catch (SqlException e)
						{
							error = true;
							messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
							Console.WriteLine(e.Message);
						}
					}
					if (!error)
					{
						try
						{
							// Drops the foreign key from CommonInfo if it is present, before the
							// table itself is dropped. IF EXISTS keeps the step from failing when
							// there is no such key.
							command.CommandText =
							"IF EXISTS(SELECT * FROM sys.foreign_keys WHERE object_id = object_id('dbo.CommonInfo_Measurement_FK') AND NAME ='CommonInfo_Measurement_FK')" +
							" ALTER TABLE CommonInfo DROP CONSTRAINT CommonInfo_Measurement_FK";
							command.ExecuteNonQuery();
						}

						catch (SqlException e)
						{
							error = true;
							messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
							Console.WriteLine(e.Message);
						}
					}
					if (!error)
					{
						try
						{
							// type 'U' makes sure only a base table named CommonInfo is dropped.
							// Its data now lives in Metadata.
							command.CommandText = "IF EXISTS(SELECT 1 FROM sys.objects where name = 'CommonInfo' AND type = 'U') DROP TABLE CommonInfo";
							command.ExecuteNonQuery();
						}

						catch (SqlException e)
						{
							error = true;
							messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
							Console.WriteLine(e.Message);
						}
					}
					if (!error)
					{
						try
						{
							// CommonInfo comes back as a view with the old name. Metadata is
							// pivoted to one row per measurement_guid, with MAX(value) collapsing
							// each field, and left-joined to Measurements, so every measurement
							// appears even without metadata. Example: rows (g,'Material','Fe') and
							// (g,'Comment','x') give one row for g with Material 'Fe', Comment 'x'
							// and NULL in the other columns.
							command.CommandText =
							"CREATE VIEW CommonInfo AS " +
							" SELECT ModuleGUID as CommonInfoGUID,a.Version,a.Display,a.MakeDate,a.MakeUserName,a.ChangeDate,a.ChangeUserName,a.IsPermanent,a.IsValid,a.IsDeleted,a.UndoCounter, " +
							" a.ComputerName,a.DomainName,a.MACAddress,a.HDDSerial,a.CustomerNumber,a.OrderNumber,a.ProbeNumber,a.ProbeType,a.Material, " +
							" a.MaterialManufacturer,a.DataFile,a.Comment,a.DateTime,a.Gauger,a.Storage,a.Color,a.SerNum,a.VentilArt,a.ArtNr,a.Hersteller, " +
							" a.ReihenmessungNr,a.ReihenmessungVar_Wert,a.ReihenmessungStartwert,a.ReihenmessungEndwert, a.ReihenmessungSchritt,a.Druck, " +
							" a.Temperatur,a.Durchfluss FROM Measurements LEFT JOIN ( " +
							" SELECT * FROM ( " +
							" SELECT measurement_guid,parameter,value FROM Metadata " +
							" ) AS SourceTable " +
							" PIVOT ( " +
							" MAX(value) " +
							" FOR parameter IN ( " +
							" [Version],[Display],[MakeDate],[MakeUserName],[ChangeDate],[ChangeUserName],[IsPermanent],[IsValid],[IsDeleted],[UndoCounter], " +
							" [ComputerName],[DomainName],[MACAddress],[HDDSerial],[CustomerNumber],[OrderNumber],[ProbeNumber],[ProbeType],[Material], " +
							" [MaterialManufacturer],[DataFile],[Comment],[DateTime],[Gauger],[Storage],[Color],[SerNum],[VentilArt],[ArtNr],[Hersteller], " +
							" [ReihenmessungNr],[ReihenmessungVar_Wert],[ReihenmessungStartwert],[ReihenmessungEndwert], [ReihenmessungSchritt],[Druck], " +
							" [Temperatur],[Durchfluss])" +
							" ) AS pvt ) as A ON ModuleGUID = a.measurement_guid";
							command.ExecuteNonQuery();
						}

						catch (SqlException e)
						{
							error = true;
							messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
							Console.WriteLine(e.Message);
						}
					}
					if (!error)
					{
						try
						{
							// Deleting through the view removes only the Metadata rows of the
							// deleted GUIDs; the Measurements rows behind the view stay.
							command.CommandText = " CREATE TRIGGER dbo.Delete_CommonInfo ON dbo.CommonInfo " +
						 " INSTEAD OF DELETE AS BEGIN DELETE FROM dbo.Metadata WHERE measurement_guid IN (SELECT CommonInfoGUID FROM deleted) END;";
							command.ExecuteNonQuery();
						}

						catch (SqlException e)
						{
							error = true;
							messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
							Console.WriteLine(e.Message);
						}
					}
					if (!error)
					{
						try
						{
							// A view built on a join and a pivot cannot take inserts directly, so
							// this trigger writes one Metadata row for each listed field that is
							// neither NULL nor empty, reading each field from inserted as a single
							// value. Fields the view shows but the trigger does not list, such as
							// Display or MakeDate, are not stored. Example: inserting GUID g with
							// Material 'Fe' and Comment '' adds only (g,'Material','Fe').
							command.CommandText = "CREATE TRIGGER dbo.Insert_CommonInfo ON dbo.CommonInfo " +
					" INSTEAD OF INSERT AS BEGIN " +
					" DECLARE @measurement_guid uniqueidentifier; " +
					" DECLARE @CustomerNumber VARCHAR(max), @OrderNumber varchar(max), @ProbeNumber varchar(max),@ProbeType varchar(max),@Material varchar(max), " +
					" @MaterialManufacturer varchar(max),@DataFile varchar(max),@Comment varchar(max),@DateTime varchar(max),@Gauger varchar(max),@Storage varchar(max), " +
					" @SerNum varchar(max),@VentilArt varchar(max),@ArtNr varchar(max),@Color varchar(max),@Hersteller varchar(max),@ReihenmessungNr varchar(max), " +
					" @ReihenmessungVar_Wert varchar(max),@ReihenmessungStartwert varchar(max),@ReihenmessungEndwert varchar(max),@ReihenmessungSchritt varchar(max), " +
					" @Druck varchar(max),@Temperatur varchar(max),@Durchfluss varchar(max),@Version varchar(max); " +
					" SET @measurement_guid = (SELECT CommonInfoGUID FROM inserted); " +
					" SET @Version = (SELECT Version FROM inserted); " +
					" SET @CustomerNumber = (SELECT CustomerNumber FROM inserted); " +
					" SET @OrderNumber = (SELECT OrderNumber FROM inserted); " +
					" SET @ProbeNumber = (SELECT ProbeNumber FROM inserted); " +
					" SET @ProbeType = (SELECT ProbeType FROM inserted); " +
					" SET @Material = (SELECT Material FROM inserted); " +
					" SET @MaterialManufacturer = (SELECT MaterialManufacturer FROM inserted); " +
					" SET @DataFile = (SELECT DataFile FROM inserted); " +
					" SET @Comment = (SELECT Comment FROM inserted); " +
					" SET @DateTime = (SELECT DateTime FROM inserted); " +
					" SET @Gauger = (SELECT Gauger FROM inserted); " +
					" SET @Storage = (SELECT Storage FROM inserted); " +
					" SET @SerNum = (SELECT SerNum FROM inserted); " +
					" SET @VentilArt = (SELECT VentilArt FROM inserted); " +
					" SET @ArtNr = (SELECT ArtNr FROM inserted); " +
					" SET @Color = (SELECT Color FROM inserted); " +
					" SET @Hersteller = (SELECT Hersteller FROM inserted); " +
					" SET @ReihenmessungNr = (SELECT ReihenmessungNr FROM inserted); " +
					" SET @ReihenmessungVar_Wert = (SELECT ReihenmessungVar_Wert FROM inserted); " +
					" SET @ReihenmessungStartwert = (SELECT ReihenmessungStartwert FROM inserted); " +
					" SET @ReihenmessungEndwert = (SELECT ReihenmessungEndwert FROM inserted); " +
					" SET @ReihenmessungSchritt = (SELECT ReihenmessungSchritt FROM inserted); " +
					" SET @Druck = (SELECT Druck FROM inserted); " +
					" SET @Temperatur = (SELECT Temperatur FROM inserted); " +
					" SET @Durchfluss = (SELECT Durchfluss FROM inserted); " +

					" IF @Version IS NOT NULL AND @Version != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'Version',@Version) " +

					" IF @CustomerNumber IS NOT NULL AND @CustomerNumber != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'CustomerNumber',@CustomerNumber) " +

					" IF @OrderNumber IS NOT NULL AND @OrderNumber != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'OrderNumber',@OrderNumber) " +

					" IF @ProbeNumber IS NOT NULL AND @ProbeNumber != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'ProbeNumber',@ProbeNumber) " +

					" IF @ProbeType IS NOT NULL AND @ProbeType != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'ProbeType',@ProbeType) " +

					" IF @Material IS NOT NULL AND @Material != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'Material',@Material) " +

					" IF @MaterialManufacturer IS NOT NULL AND @MaterialManufacturer != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'MaterialManufacturer',@MaterialManufacturer) " +

					" IF @DataFile IS NOT NULL AND @DataFile != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'DataFile',@DataFile) " +

					" IF @Comment IS NOT NULL AND @Comment != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'Comment',@Comment) " +

					" IF @DateTime IS NOT NULL AND @DateTime != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'DateTime',@DateTime) " +

					" IF @Gauger IS NOT NULL AND @Gauger != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'Gauger',@Gauger) " +

					" IF @Storage IS NOT NULL AND @Storage != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'Storage',@Storage) " +

					" IF @SerNum IS NOT NULL AND @SerNum != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'SerNum',@SerNum) " +

					" IF @VentilArt IS NOT NULL AND @VentilArt != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'VentilArt',@VentilArt) " +

					" IF @ArtNr IS NOT NULL AND @ArtNr != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'ArtNr',@ArtNr) " +

					" IF @Color IS NOT NULL AND @Color != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'Color',@Color) " +

					" IF @Hersteller IS NOT NULL AND @Hersteller != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'Hersteller',@Hersteller) " +

					" IF @ReihenmessungNr IS NOT NULL AND @ReihenmessungNr != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'ReihenmessungNr',@ReihenmessungNr) " +

					" IF @ReihenmessungVar_Wert IS NOT NULL AND @ReihenmessungVar_Wert != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'ReihenmessungVar_Wert',@ReihenmessungVar_Wert) " +

					" IF @ReihenmessungStartwert IS NOT NULL AND @ReihenmessungStartwert != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'ReihenmessungStartwert',@ReihenmessungStartwert) " +

					" IF @ReihenmessungEndwert IS NOT NULL AND @ReihenmessungEndwert != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'ReihenmessungEndwert',@ReihenmessungEndwert) " +

					" IF @ReihenmessungSchritt IS NOT NULL AND @ReihenmessungSchritt != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'ReihenmessungSchritt',@ReihenmessungSchritt) " +

					" IF @Druck IS NOT NULL AND @Druck != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'Druck',@Druck) " +

					" IF @Temperatur IS NOT NULL AND @Temperatur != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'Temperatur',@Temperatur) " +

					" IF @Durchfluss IS NOT NULL AND @Durchfluss != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'Durchfluss',@Durchfluss) " +
					" END;";
							command.ExecuteNonQuery();
						}
						catch (SqlException e)
						{
							error = true;
							messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
							Console.WriteLine(e.Message);
						}
					}
					if (!error)
					{
						try
						{
							// metadata_upsert updates the value when the guid and parameter pair
							// exists and inserts it otherwise. The update trigger created next
							// calls it for every field.
							command.CommandText = "CREATE PROCEDURE metadata_upsert " +
												" @uid uniqueidentifier, @parameter VARCHAR(max), @value VARCHAR(max) AS " +
												" BEGIN " +
												" IF EXISTS (SELECT value FROM Metadata WHERE measurement_guid=@uid AND parameter=@parameter) " +
												" UPDATE Metadata SET value=@value WHERE measurement_guid=@uid AND parameter=@parameter; " +
												" ELSE " +
												" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@uid,@parameter,@value); " +
												" END";
							command.ExecuteNonQuery();
						}

						catch (SqlException e)
						{
							error = true;
							messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
							Console.WriteLine(e.Message);
						}
					}
					if (!error)
					{
						try
						{
							// For an update through the view, each listed field is upserted when
							// its new value is non-empty, and its Metadata row is deleted when the
							// value is NULL or empty. Example: setting Comment to '' for
							// measurement g removes g's Comment row, while setting Material to
							// 'Cu' changes or creates (g,'Material','Cu').
							command.CommandText = "CREATE TRIGGER dbo.Update_CommonInfo ON dbo.CommonInfo " +
						 " INSTEAD OF UPDATE AS BEGIN " +
						 " DECLARE @measurement_guid uniqueidentifier;DECLARE @CustomerNumber VARCHAR(max), @OrderNumber varchar(max), @ProbeNumber varchar(max),@ProbeType varchar(max),@Material varchar(max), @MaterialManufacturer varchar(max),@DataFile varchar(max),@Comment varchar(max),@DateTime varchar(max),@Gauger varchar(max),@Storage varchar(max), @SerNum varchar(max),@VentilArt varchar(max),@ArtNr varchar(max),@Color varchar(max),@Hersteller varchar(max),@ReihenmessungNr varchar(max), @ReihenmessungVar_Wert varchar(max),@ReihenmessungStartwert varchar(max),@ReihenmessungEndwert varchar(max),@ReihenmessungSchritt varchar(max), @Druck varchar(max),@Temperatur varchar(max),@Durchfluss varchar(max),@Version varchar(max); " +
						 " SET @measurement_guid = (SELECT CommonInfoGUID FROM inserted);" +
						 " SET @Version = (SELECT Version FROM inserted); " +
						 " SET @CustomerNumber = (SELECT CustomerNumber FROM inserted); " +
						 " SET @OrderNumber = (SELECT OrderNumber FROM inserted); " +
						 " SET @ProbeNumber = (SELECT ProbeNumber FROM inserted); " +
						 " SET @ProbeType = (SELECT ProbeType FROM inserted); " +
						 " SET @Material = (SELECT Material FROM inserted); " +
						 " SET @MaterialManufacturer = (SELECT MaterialManufacturer FROM inserted); " +
						 " SET @DataFile = (SELECT DataFile FROM inserted); " +
						 " SET @Comment = (SELECT Comment FROM inserted); " +
						 " SET @DateTime = (SELECT DateTime FROM inserted); " +
						 " SET @Gauger = (SELECT Gauger FROM inserted); " +
						 " SET @Storage = (SELECT Storage FROM inserted); " +
						 " SET @SerNum = (SELECT SerNum FROM inserted); " +
						 " SET @VentilArt = (SELECT VentilArt FROM inserted); " +
						 " SET @ArtNr = (SELECT ArtNr FROM inserted); " +
						 " SET @Color = (SELECT Color FROM inserted); " +
						 " SET @Hersteller = (SELECT Hersteller FROM inserted); " +
						 " SET @ReihenmessungNr = (SELECT ReihenmessungNr FROM inserted); " +
						 " SET @ReihenmessungVar_Wert = (SELECT ReihenmessungVar_Wert FROM inserted); " +
						 " SET @ReihenmessungStartwert = (SELECT ReihenmessungStartwert FROM inserted); " +
						 " SET @ReihenmessungEndwert = (SELECT ReihenmessungEndwert FROM inserted); " +
						 " SET @ReihenmessungSchritt = (SELECT ReihenmessungSchritt FROM inserted); " +
						 " SET @Druck = (SELECT Druck FROM inserted); " +
						 " SET @Temperatur = (SELECT Temperatur FROM inserted); " +
						 " SET @Durchfluss = (SELECT Durchfluss FROM inserted); " +
						 " IF @Version IS NOT NULL AND @Version != '' EXECUTE dbo.metadata_upsert @measurement_guid,'Version',@version; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='Version'; " +

						 " IF @CustomerNumber IS NOT NULL AND @CustomerNumber != '' EXECUTE dbo.metadata_upsert @measurement_guid,'CustomerNumber',@CustomerNumber; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='CustomerNumber'; " +

						 " IF @OrderNumber IS NOT NULL AND @OrderNumber != '' EXECUTE dbo.metadata_upsert @measurement_guid,'OrderNumber',@OrderNumber; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='OrderNumber'; " +

						 " IF @ProbeNumber IS NOT NULL AND @ProbeNumber != '' EXECUTE dbo.metadata_upsert @measurement_guid,'ProbeNumber',@ProbeNumber; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='ProbeNumber'; " +

						 " IF @ProbeType IS NOT NULL AND @ProbeType != '' EXECUTE dbo.metadata_upsert @measurement_guid,'ProbeType',@ProbeType; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='ProbeType'; " +

						 " IF @Material IS NOT NULL AND @Material != '' EXECUTE dbo.metadata_upsert @measurement_guid,'Material',@Material; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='Material'; " +

						 " IF @MaterialManufacturer IS NOT NULL AND @MaterialManufacturer != '' EXECUTE dbo.metadata_upsert @measurement_guid,'MaterialManufacturer',@MaterialManufacturer; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='MaterialManufacturer'; " +

						 " IF @DataFile IS NOT NULL AND @DataFile != '' EXECUTE dbo.metadata_upsert @measurement_guid,'DataFile',@DataFile; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='DataFile'; " +

						 " IF @Comment IS NOT NULL AND @Comment != '' EXECUTE dbo.metadata_upsert @measurement_guid,'Comment',@Comment; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='Comment'; " +

						 " IF @DateTime IS NOT NULL AND @DateTime != '' EXECUTE dbo.metadata_upsert @measurement_guid,'DateTime',@DateTime; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='DateTime'; " +

						 " IF @Gauger IS NOT NULL AND @Gauger != '' EXECUTE dbo.metadata_upsert @measurement_guid,'Gauger',@Gauger; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='Gauger'; " +

						 " IF @Storage IS NOT NULL AND @Storage != '' EXECUTE dbo.metadata_upsert @measurement_guid,'Storage',@Storage; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='Storage'; " +

						 " IF @SerNum IS NOT NULL AND @SerNum != '' EXECUTE dbo.metadata_upsert @measurement_guid,'SerNum',@SerNum; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='SerNum'; " +

						 " IF @VentilArt IS NOT NULL AND @VentilArt != '' EXECUTE dbo.metadata_upsert @measurement_guid,'VentilArt',@VentilArt; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='VentilArt'; " +

						 " IF @ArtNr IS NOT NULL AND @ArtNr != '' EXECUTE dbo.metadata_upsert @measurement_guid,'ArtNr',@ArtNr; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='ArtNr'; " +

						 " IF @Color IS NOT NULL AND @Color != '' EXECUTE dbo.metadata_upsert @measurement_guid,'Color',@Color; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='Color'; " +

						 " IF @Hersteller IS NOT NULL AND @Hersteller != '' EXECUTE dbo.metadata_upsert @measurement_guid,'Hersteller',@Hersteller; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='Hersteller'; " +

						 " IF @ReihenmessungNr IS NOT NULL AND @ReihenmessungNr != '' EXECUTE dbo.metadata_upsert @measurement_guid,'ReihenmessungNr',@ReihenmessungNr; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='ReihenmessungNr'; " +

						 " IF @ReihenmessungVar_Wert IS NOT NULL AND @ReihenmessungVar_Wert != '' EXECUTE dbo.metadata_upsert @measurement_guid,'ReihenmessungVar_Wert',@ReihenmessungVar_Wert; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='ReihenmessungVar_Wert'; " +

						 " IF @ReihenmessungStartwert IS NOT NULL AND @ReihenmessungStartwert != '' EXECUTE dbo.metadata_upsert @measurement_guid,'ReihenmessungStartwert',@ReihenmessungStartwert; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='ReihenmessungStartwert'; " +

						 " IF @ReihenmessungEndwert IS NOT NULL AND @ReihenmessungEndwert != '' EXECUTE dbo.metadata_upsert @measurement_guid,'ReihenmessungEndwert',@ReihenmessungEndwert; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='ReihenmessungEndwert'; " +

						 " IF @ReihenmessungSchritt IS NOT NULL AND @ReihenmessungSchritt != '' EXECUTE dbo.metadata_upsert @measurement_guid,'ReihenmessungSchritt',@ReihenmessungSchritt; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='ReihenmessungSchritt'; " +

						 " IF @Druck IS NOT NULL AND @Druck != '' EXECUTE dbo.metadata_upsert @measurement_guid,'Druck',@Druck; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='Druck'; " +

						 " IF @Temperatur IS NOT NULL AND @Temperatur != '' EXECUTE dbo.metadata_upsert @measurement_guid,'Temperatur',@Temperatur; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='Temperatur'; " +

						 " IF @Durchfluss IS NOT NULL AND @Durchfluss != '' EXECUTE dbo.metadata_upsert @measurement_guid,'Durchfluss',@Durchfluss;  ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='Durchfluss'; " +

						 " END;";
							command.ExecuteNonQuery();
						}

						catch (SqlException e)
						{
							error = true;
							messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
							Console.WriteLine(e.Message);
						}
					}
					#endregion Code in Metadaten IF NOT EXISTS

					if (!error)
					{
						try
						{
							// The version row moves to 1910 only if every step above succeeded. A
							// failed write here is reported but does not set error.
							command.CommandText = "UPDATE MagHystInfo SET Value=1910 WHERE Parameter='DBVersion'";
							command.ExecuteNonQuery();
						}

						catch (SqlException e)
						{
							messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
							Console.WriteLine(e.Message);
						}
					}
				}
				catch (SqlException e)
				{
					// Catches SqlExceptions that the inner catches do not handle, such as one
					// thrown by the adapter's Fill. These are reported without setting error.
					messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
					Console.WriteLine(e.Message);
				}
				#endregion Update DB auf Version 1910
			}
			//Update auf DB-Version 1911
			if ((DBVersion < 1911) && (!error))
			{
				#region Update DB auf Version 1911
				try
				{
					// Resets the series settings of all step-response rows (Typ 1): SeriesUsed to
					// 0 and SeriesName to an empty string.
					command.CommandText = "UPDATE measurements SET SeriesUsed=0 WHERE Typ=1";
					command.ExecuteNonQuery();
					command.CommandText = "UPDATE measurements SET SeriesName='' WHERE Typ=1";
					command.ExecuteNonQuery();
				}
				catch (SqlException e)
				{
					// From this block on, every failed migration step sets error. The remaining
					// blocks are then skipped and the stored version stays at the last finished
					// step.
					error = true;
					messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
					Console.WriteLine(e.Message);
				}
				if (!error)
				{
					try
					{
						// The version row is written in its own try. A failure there is reported
						// but, unlike a failed migration step, does not set error, so the next
						// block still runs.
						command.CommandText = "UPDATE MagHystInfo SET Value=1911 WHERE Parameter='DBVersion'";
						command.ExecuteNonQuery();
					}
					catch (SqlException e)
					{
						messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
						Console.WriteLine(e.Message);
					}
				}
				#endregion Update DB auf Version 1911
			}
			//Update auf DB-Version 2004;
			if ((DBVersion < 2004) && (!error))
			{
				#region Update DB auf Version 2004
				try
				{
					// Changing the type of Counter can touch every Charts2 row, so the timeout is
					// raised to 600 seconds for this one statement.
					command.CommandTimeout = 600; //10 min Timeout
					command.CommandText = "ALTER TABLE Charts2 ALTER COLUMN Counter INT";
					command.ExecuteNonQuery();
					// 30 seconds is the SqlCommand default. If the ALTER fails this reset is
					// skipped, but error is then set and no further block runs.
					command.CommandTimeout = 30; //Back to default
				}
				catch (SqlException e)
				{
					error = true;
					messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
					Console.WriteLine(e.Message);
				}
				if (!error)
				{
					try
					{
						command.CommandText = "UPDATE MagHystInfo SET Value=2004 WHERE Parameter='DBVersion'";
						command.ExecuteNonQuery();
					}
					catch (SqlException e)
					{
						messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
						Console.WriteLine(e.Message);
					}
				}
				#endregion Update DB auf Version 2004
			}
			//Update auf DB-Version 2011;
			if ((DBVersion < 2011) && (!error))
			{
				#region Update DB auf Version 2011
				try
				{
					// Clears coCenter and coGraphAdjust for every characteristic whose chart type
					// is not 'Hysteresis'.
					command.CommandText = "UPDATE Characteristic2 SET coCenter=0,coGraphAdjust=0 WHERE coChartType!='Hysteresis'";
					command.ExecuteNonQuery();
				}
				catch (SqlException e)
				{
					error = true;
					messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
					Console.WriteLine(e.Message);
				}
				if (!error)
				{
					try
					{
						command.CommandText = "UPDATE MagHystInfo SET Value=2011 WHERE Parameter='DBVersion'";
						command.ExecuteNonQuery();
					}
					catch (SqlException e)
					{
						messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
						Console.WriteLine(e.Message);
					}
				}
				#endregion Update DB auf Version 2011
			}
			//Update auf DB-Version 2012;
			if ((DBVersion < 2012) && (!error))
			{
				#region Update DB auf Version 2012
				try
				{
					// Only geometry choice 1 combined with a zero CoerciveFieldStrength is
					// switched to 2; all other rows keep their value.
					command.CommandText = "UPDATE Measurements SET ChoseGeometry=2 WHERE ChoseGeometry=1 AND CoerciveFieldStrength=0";
					command.ExecuteNonQuery();
				}
				catch (SqlException e)
				{
					error = true;
					messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
					Console.WriteLine(e.Message);
				}
				if (!error)
				{
					try
					{
						command.CommandText = "UPDATE MagHystInfo SET Value=2012 WHERE Parameter='DBVersion'";
						command.ExecuteNonQuery();
					}
					catch (SqlException e)
					{
						messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
						Console.WriteLine(e.Message);
					}
				}
				#endregion Update DB auf Version 2012
			}
			//Update auf DB-Version 2101;
			if ((DBVersion < 2101) && (!error))
			{
				#region Update DB auf Version 2101
				try
				{
					// Both columns are added before the view and trigger below refer to them.
					CheckColumn("Measurements", "NominalVoltage", "REAL");
					CheckColumn("Measurements", "CoilWindings", "REAL");
					// HysteresisModule is dropped and created again. The new view appends
					// NominalVoltage and CoilWindings, and the new trigger passes both through to
					// Measurements.
					command.CommandText = "IF EXISTS(SELECT * FROM sys.views WHERE object_id = object_id('dbo.HysteresisModule') AND NAME ='HysteresisModule')DROP VIEW dbo.HysteresisModule;";
					command.ExecuteNonQuery();
					command.CommandText = "CREATE VIEW dbo.HysteresisModule AS SELECT 1 AS Version,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS MakeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ChangeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ComputerName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS DomainName, 'AABBCCDDEEFF' AS MACAddress,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS HDDSerial, 0 AS IsValid, 0 AS IsDeleted, 0 AS UndoCounter,ModuleGUID AS HysteresisModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,	OuterDiameter,InnerDiameter,HeightOrLength,IronTrackLength,IronCrossSectionArea,PrimaryWindingCount,SecondaryWindingCount,Voltage AS InductiveVoltage,Temperature AS ActualTemperature,MinCurrent AS MinMeasuringCurrent,MaxCurrent AS MaxMeasuringCurrent,RemanenceFluxDensity,CoerciveFieldStrength,MaxRealtivePermeability,FieldStrengthMyMax,MaxFieldStrength,MaxFluxDensity,MaxMagneticPolarisation,SamplingInterval,InternalResistance,ChoseConnection,ChoseResistance,ChoseGeometry,ChoseCharacteristic,DataSheetName,MeasuredResistance,MeasureTime,HallCoefficient,StrayFieldCoefficient,MaxRelativePermeability,Option1 AS CustomBridgeCurrentEnabled,Option2 AS CustomBridgeBalanceCurrent,Option3 AS BridgeBalancingDelay,Option4 AS BridgeBalancing,Option5 AS BridgeBalancingFeedbackSwitch,BridgeBalancingSamples1,BridgeBalancingSamples2,MeasurementTimeout,Typ,Project_ID,NominalVoltage,CoilWindings FROM dbo.Measurements WHERE Typ=0;";
					command.ExecuteNonQuery();
					command.CommandText = "IF EXISTS(SELECT * FROM sys.triggers WHERE object_id = object_id('dbo.Insert_HysteresisModule') AND NAME ='Insert_HysteresisModule')DROP TRIGGER dbo.Insert_HysteresisModule;";
					command.ExecuteNonQuery();
					command.CommandText = "CREATE TRIGGER dbo.Insert_HysteresisModule ON dbo.HysteresisModule INSTEAD OF INSERT AS BEGIN  INSERT INTO dbo.Measurements(ModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,OuterDiameter,InnerDiameter,HeightOrLength,IronTrackLength,IronCrossSectionArea,PrimaryWindingCount,SecondaryWindingCount,Voltage,Temperature,MinCurrent,MaxCurrent,RemanenceFluxDensity,CoerciveFieldStrength,MaxRealtivePermeability,FieldStrengthMyMax,MaxFieldStrength,MaxFluxDensity,MaxMagneticPolarisation,SamplingInterval,InternalResistance,ChoseConnection,ChoseResistance,ChoseGeometry,ChoseCharacteristic,DataSheetName,MeasuredResistance,MeasureTime,HallCoefficient,StrayFieldCoefficient,MaxRelativePermeability,Option1,Option2,Option3,Option4,Option5,BridgeBalancingSamples1,BridgeBalancingSamples2,MeasurementTimeout,Typ,Project_ID,NominalVoltage,CoilWindings) SELECT HysteresisModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,OuterDiameter,InnerDiameter,HeightOrLength,IronTrackLength,IronCrossSectionArea,PrimaryWindingCount,SecondaryWindingCount,InductiveVoltage,ActualTemperature,MinMeasuringCurrent,MaxMeasuringCurrent,RemanenceFluxDensity,CoerciveFieldStrength,MaxRealtivePermeability,FieldStrengthMyMax,MaxFieldStrength,MaxFluxDensity,MaxMagneticPolarisation,SamplingInterval,InternalResistance,ChoseConnection,ChoseResistance,ChoseGeometry,ChoseCharacteristic,DataSheetName,MeasuredResistance,MeasureTime,HallCoefficient,StrayFieldCoefficient,MaxRelativePermeability,CustomBridgeCurrentEnabled,CustomBridgeBalanceCurrent,BridgeBalancingDelay,BridgeBalancing,BridgeBalancingFeedbackSwitch,BridgeBalancingSamples1,BridgeBalancingSamples2,MeasurementTimeout,0,Project_ID,NominalVoltage,CoilWindings FROM inserted END;";
					command.ExecuteNonQuery();
				}
				catch (SqlException e)
				{
					error = true;
					messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
					Console.WriteLine(e.Message);
				}
				if (!error)
				{
					try
					{
						command.CommandText = "UPDATE MagHystInfo SET Value=2101 WHERE Parameter='DBVersion'";
						command.ExecuteNonQuery();
					}
					catch (SqlException e)
					{
						messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
						Console.WriteLine(e.Message);
					}
				}
				#endregion Update DB auf Version 2101
			}
			//Update auf DB-Version 2102;
			if ((DBVersion < 2102) && (!error))
			{
				#region Update DB auf Version 2102
				try
				{
					// Drops whatever StepResponseModule definition exists and recreates it and its
					// insert trigger with the same column lists as the 1906 step.
					command.CommandText = "IF EXISTS(SELECT * FROM sys.views WHERE object_id = object_id('dbo.StepResponseModule') AND NAME ='StepResponseModule')DROP VIEW dbo.StepResponseModule;";
					command.ExecuteNonQuery();
					command.CommandText = "CREATE VIEW dbo.StepResponseModule AS SELECT 1 AS Version,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS MakeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ChangeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ComputerName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS DomainName, 'AABBCCDDEEFF' AS MACAddress,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS HDDSerial, 0 AS IsValid, 0 AS IsDeleted, 0 AS UndoCounter,ModuleGUID AS StepResponseModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,Voltage,Temperature AS DiodenTemperatur,MaxCurrent,SamplingInterval,DataSheetName,MeasuredResistance,MeasureTime,MeasureTime2,Option1 AS DiodenBlock,Option2 AS SaturationCurrent,Option3 AS EmissionCoefficient,Option4 AS SeriesNumber,Option5 AS MeasuringChannel,SeriesName,SeriesUsed,Typ,Project_ID FROM dbo.Measurements WHERE Typ=1;";
					command.ExecuteNonQuery();
					command.CommandText = "IF EXISTS(SELECT * FROM sys.triggers WHERE object_id = object_id('dbo.Insert_StepResponseModule') AND NAME ='Insert_StepResponseModule')DROP TRIGGER dbo.Insert_StepResponseModule;";
					command.ExecuteNonQuery();
					command.CommandText = "CREATE TRIGGER dbo.Insert_StepResponseModule ON dbo.StepResponseModule " +
											" INSTEAD OF INSERT AS BEGIN " +
											" INSERT INTO dbo.Measurements(ModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,Voltage,Temperature,MaxCurrent,SamplingInterval,DataSheetName,MeasuredResistance,MeasureTime,MeasureTime2,Option1,Option2,Option3,Option4,Option5,SeriesName,SeriesUsed,Typ,Project_ID) SELECT StepResponseModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,Voltage,DiodenTemperatur,MaxCurrent,SamplingInterval,DataSheetName,MeasuredResistance,MeasureTime,MeasureTime2,DiodenBlock,SaturationCurrent,EmissionCoefficient,SeriesNumber,MeasuringChannel,SeriesName,SeriesUsed,1,Project_ID FROM inserted END;";
					command.ExecuteNonQuery();
				}
				catch (SqlException e)
				{
					error = true;
					messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
					Console.WriteLine(e.Message);
				}
				if (!error)
				{
					try
					{
						command.CommandText = "UPDATE MagHystInfo SET Value=2102 WHERE Parameter='DBVersion'";
						command.ExecuteNonQuery();
					}
					catch (SqlException e)
					{
						messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
						Console.WriteLine(e.Message);
					}
				}
				#endregion Update DB auf Version 2102
			}
			//Update auf DB-Version 2103;
			if ((DBVersion < 2103) && (!error))
			{
				#region Update DB auf Version 2103
				try
				{
					// postMeasurementParameterChange is TEXT and is added to both views and both
					// insert triggers below, so both kinds of measurement can carry it.
					CheckColumn("Measurements", "postMeasurementParameterChange", "TEXT");
					command.CommandText = "IF EXISTS(SELECT * FROM sys.views WHERE object_id = object_id('dbo.HysteresisModule') AND NAME ='HysteresisModule')DROP VIEW dbo.HysteresisModule;";
					command.ExecuteNonQuery();
					command.CommandText = "CREATE VIEW dbo.HysteresisModule AS SELECT 1 AS Version,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS MakeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ChangeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ComputerName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS DomainName, 'AABBCCDDEEFF' AS MACAddress,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS HDDSerial, 0 AS IsValid, 0 AS IsDeleted, 0 AS UndoCounter,ModuleGUID AS HysteresisModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,	OuterDiameter,InnerDiameter,HeightOrLength,IronTrackLength,IronCrossSectionArea,PrimaryWindingCount,SecondaryWindingCount,Voltage AS InductiveVoltage,Temperature AS ActualTemperature,MinCurrent AS MinMeasuringCurrent,MaxCurrent AS MaxMeasuringCurrent,RemanenceFluxDensity,CoerciveFieldStrength,MaxRealtivePermeability,FieldStrengthMyMax,MaxFieldStrength,MaxFluxDensity,MaxMagneticPolarisation,SamplingInterval,InternalResistance,ChoseConnection,ChoseResistance,ChoseGeometry,ChoseCharacteristic,DataSheetName,MeasuredResistance,MeasureTime,HallCoefficient,StrayFieldCoefficient,MaxRelativePermeability,Option1 AS CustomBridgeCurrentEnabled,Option2 AS CustomBridgeBalanceCurrent,Option3 AS BridgeBalancingDelay,Option4 AS BridgeBalancing,Option5 AS BridgeBalancingFeedbackSwitch,BridgeBalancingSamples1,BridgeBalancingSamples2,MeasurementTimeout,Typ,Project_ID,NominalVoltage,CoilWindings,postMeasurementParameterChange FROM dbo.Measurements WHERE Typ=0;";
					command.ExecuteNonQuery();
					command.CommandText = "IF EXISTS(SELECT * FROM sys.triggers WHERE object_id = object_id('dbo.Insert_HysteresisModule') AND NAME ='Insert_HysteresisModule')DROP TRIGGER dbo.Insert_HysteresisModule;";
					command.ExecuteNonQuery();
					command.CommandText = "CREATE TRIGGER dbo.Insert_HysteresisModule ON dbo.HysteresisModule INSTEAD OF INSERT AS BEGIN  INSERT INTO dbo.Measurements(ModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,OuterDiameter,InnerDiameter,HeightOrLength,IronTrackLength,IronCrossSectionArea,PrimaryWindingCount,SecondaryWindingCount,Voltage,Temperature,MinCurrent,MaxCurrent,RemanenceFluxDensity,CoerciveFieldStrength,MaxRealtivePermeability,FieldStrengthMyMax,MaxFieldStrength,MaxFluxDensity,MaxMagneticPolarisation,SamplingInterval,InternalResistance,ChoseConnection,ChoseResistance,ChoseGeometry,ChoseCharacteristic,DataSheetName,MeasuredResistance,MeasureTime,HallCoefficient,StrayFieldCoefficient,MaxRelativePermeability,Option1,Option2,Option3,Option4,Option5,BridgeBalancingSamples1,BridgeBalancingSamples2,MeasurementTimeout,Typ,Project_ID,NominalVoltage,CoilWindings,postMeasurementParameterChange) SELECT HysteresisModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,OuterDiameter,InnerDiameter,HeightOrLength,IronTrackLength,IronCrossSectionArea,PrimaryWindingCount,SecondaryWindingCount,InductiveVoltage,ActualTemperature,MinMeasuringCurrent,MaxMeasuringCurrent,RemanenceFluxDensity,CoerciveFieldStrength,MaxRealtivePermeability,FieldStrengthMyMax,MaxFieldStrength,MaxFluxDensity,MaxMagneticPolarisation,SamplingInterval,InternalResistance,ChoseConnection,ChoseResistance,ChoseGeometry,ChoseCharacteristic,DataSheetName,MeasuredResistance,MeasureTime,HallCoefficient,StrayFieldCoefficient,MaxRelativePermeability,CustomBridgeCurrentEnabled,CustomBridgeBalanceCurrent,BridgeBalancingDelay,BridgeBalancing,BridgeBalancingFeedbackSwitch,BridgeBalancingSamples1,BridgeBalancingSamples2,MeasurementTimeout,0,Project_ID,NominalVoltage,CoilWindings,postMeasurementParameterChange FROM inserted END;";
					command.ExecuteNonQuery();
					command.CommandText = "IF EXISTS(SELECT * FROM sys.views WHERE object_id = object_id('dbo.StepResponseModule') AND NAME ='StepResponseModule')DROP VIEW dbo.StepResponseModule;";
					command.ExecuteNonQuery();
					command.CommandText = "CREATE VIEW dbo.StepResponseModule AS SELECT 1 AS Version,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS MakeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ChangeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ComputerName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS DomainName, 'AABBCCDDEEFF' AS MACAddress,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS HDDSerial, 0 AS IsValid, 0 AS IsDeleted, 0 AS UndoCounter,ModuleGUID AS StepResponseModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,Voltage,Temperature AS DiodenTemperatur,MaxCurrent,SamplingInterval,DataSheetName,MeasuredResistance,MeasureTime,MeasureTime2,Option1 AS DiodenBlock,Option2 AS SaturationCurrent,Option3 AS EmissionCoefficient,Option4 AS SeriesNumber,Option5 AS MeasuringChannel,SeriesName,SeriesUsed,Typ,Project_ID,postMeasurementParameterChange FROM dbo.Measurements WHERE Typ=1;";
					command.ExecuteNonQuery();
					command.CommandText = "IF EXISTS(SELECT * FROM sys.triggers WHERE object_id = object_id('dbo.Insert_StepResponseModule') AND NAME ='Insert_StepResponseModule')DROP TRIGGER dbo.Insert_StepResponseModule;";
					command.ExecuteNonQuery();
					command.CommandText = "CREATE TRIGGER dbo.Insert_StepResponseModule ON dbo.StepResponseModule " +
											" INSTEAD OF INSERT AS BEGIN " +
											" INSERT INTO dbo.Measurements(ModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,Voltage,Temperature,MaxCurrent,SamplingInterval,DataSheetName,MeasuredResistance,MeasureTime,MeasureTime2,Option1,Option2,Option3,Option4,Option5,SeriesName,SeriesUsed,Typ,Project_ID,postMeasurementParameterChange) SELECT StepResponseModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,Voltage,DiodenTemperatur,MaxCurrent,SamplingInterval,DataSheetName,MeasuredResistance,MeasureTime,MeasureTime2,DiodenBlock,SaturationCurrent,EmissionCoefficient,SeriesNumber,MeasuringChannel,SeriesName,SeriesUsed,1,Project_ID,postMeasurementParameterChange FROM inserted END;";
					command.ExecuteNonQuery();
				}
				catch (SqlException e)
				{
					error = true;
					messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
					Console.WriteLine(e.Message);
				}
				if (!error)
				{
					try
					{
						command.CommandText = "UPDATE MagHystInfo SET Value=2103 WHERE Parameter='DBVersion'";
						command.ExecuteNonQuery();
						// From here on the local DBVersion follows each finished step, so the
						// closing message reports the version actually reached. Earlier blocks
						// leave it unchanged; every later threshold is higher anyway, so the older
						// value still lets those blocks through.
						DBVersion = 2103;
					}
					catch (SqlException e)
					{
						messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
						Console.WriteLine(e.Message);
					}
				}
				#endregion Update DB auf Version 2103
			}
			//Update auf DB-Version 2106;
			if ((DBVersion < 2106) && (!error))
			{
				#region Update DB auf Version 2106
				try
				{
					// The new filter columns are NOT NULL with defaults, so existing
					// Characteristic2 rows get FALSE and 0. The IF NOT EXISTS guards let the
					// statement run again without error.
					command.CommandText = "IF NOT EXISTS(SELECT * FROM sys.columns WHERE [name] = N'coFilter' AND [object_id] = OBJECT_ID(N'Characteristic2')) BEGIN ALTER TABLE Characteristic2 ADD coFilter bit DEFAULT 'FALSE' NOT NULL END";
					command.ExecuteNonQuery();
					command.CommandText = "IF NOT EXISTS(SELECT * FROM sys.columns WHERE [name] = N'coFilterType' AND [object_id] = OBJECT_ID(N'Characteristic2')) BEGIN ALTER TABLE Characteristic2 ADD coFilterType int DEFAULT 0 NOT NULL END";
					command.ExecuteNonQuery();
					// The Characteristic view over Characteristic2 is rebuilt so that it exposes
					// coFilter and coFilterType.
					command.CommandText = "IF EXISTS(SELECT * FROM sys.views WHERE object_id = object_id('dbo.Characteristic') AND NAME ='Characteristic')DROP VIEW dbo.Characteristic;";
					command.ExecuteNonQuery();
					command.CommandText = "CREATE VIEW dbo.Characteristic AS SELECT 1 AS Version,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS MakeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ChangeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ComputerName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS DomainName, 'AABBCCDDEEFF' AS MACAddress,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS HDDSerial, 0 AS IsValid, 0 AS IsDeleted, 0 AS UndoCounter,ModuleGUID,CharacteristicGUID,Display,MakeDate,ChangeDate,IsPermanent,PartOfDataSheet,Comment,coAverage,coAveragePoints,coPeak,coGraphAdjust,coGraphAdjustNK,coCenter,coDataReduction,coDataReductionTol,coChartType,SeriesCount,Title,TitleX,TitleY,Color,LegendStyle,coFilter,coFilterType FROM Characteristic2;";
					command.ExecuteNonQuery();
					command.CommandText = "IF EXISTS(SELECT * FROM sys.triggers WHERE object_id = object_id('dbo.Insert_Characteristic') AND NAME ='Insert_Characteristic')DROP TRIGGER dbo.Insert_Characteristic;";
					command.ExecuteNonQuery();
					// An insert through the view that leaves out the filter columns reaches this
					// trigger with NULL in them, and an explicit NULL is not replaced by a
					// default. ISNULL supplies false and 0 so the NOT NULL columns accept the row.
					command.CommandText = "CREATE TRIGGER dbo.Insert_Characteristic ON Characteristic " +
											" INSTEAD OF INSERT AS BEGIN" +
											" INSERT INTO Characteristic2(ModuleGUID,CharacteristicGUID,Display,MakeDate,ChangeDate,IsPermanent,PartOfDataSheet,Comment,coAverage,coAveragePoints,coPeak,coGraphAdjust,coGraphAdjustNK,coCenter,coDataReduction,coDataReductionTol,coChartType,SeriesCount,Title,TitleX,TitleY,Color,LegendStyle,coFilter,coFilterType) "+
											" SELECT ModuleGUID,CharacteristicGUID,Display,MakeDate,ChangeDate,IsPermanent,PartOfDataSheet,Comment,coAverage,coAveragePoints,coPeak,coGraphAdjust,coGraphAdjustNK,coCenter,coDataReduction,coDataReductionTol,coChartType,SeriesCount,Title,TitleX,TitleY,Color, LegendStyle,ISNULL(coFilter, 'false'),ISNULL(coFilterType,'0') FROM inserted END;";
					command.ExecuteNonQuery();
				}
				catch (SqlException e)
				{
					error = true;
					messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
					Console.WriteLine(e.Message);
				}
				if (!error)
				{
					try
					{
						command.CommandText = "UPDATE MagHystInfo SET Value=2106 WHERE Parameter='DBVersion'";
						command.ExecuteNonQuery();
						DBVersion = 2106;
					}
					catch (SqlException e)
					{
						messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
						Console.WriteLine(e.Message);
					}
				}
				#endregion Update DB auf Version 2106
			}
			//Update auf DB-Version 2109;
			if ((DBVersion < 2109) && (!error))
			{
				#region Update DB auf Version 2109
				try
				{
					// These updates go through the Characteristic view, which reads from a single
					// table. They replace long chart names in Display and Title with short symbols
					// and leave rows with any other text alone. Example: Display 'I(t)-Kennlinie'
					// becomes 'I(t)'.
					command.CommandText = "UPDATE Characteristic SET Display='U(t)' WHERE Display='Ausgangsspannung U(t)-Kennlinie'";
					command.ExecuteNonQuery();
					command.CommandText = "UPDATE Characteristic SET Display='I(t)' WHERE Display='I(t)-Kennlinie'";
					command.ExecuteNonQuery();
					command.CommandText = "UPDATE Characteristic SET Display='Psi(i)' WHERE Display='Psi(i)-Kennlinie'";
					command.ExecuteNonQuery();
					command.CommandText = "UPDATE Characteristic SET Display='Uind1(t)' WHERE Display='Primärspannung (Gegenkopplung) U(t)-Kennlinie'";
					command.ExecuteNonQuery();
					command.CommandText = "UPDATE Characteristic SET Title='U(t)' WHERE Title='Ausgangsspannung U(t)-Kennlinie'";
					command.ExecuteNonQuery();
					command.CommandText = "UPDATE Characteristic SET Title='I(t)' WHERE Title='I(t)-Kennlinie'";
					command.ExecuteNonQuery();
					command.CommandText = "UPDATE Characteristic SET Title='Psi(i)' WHERE Title='Psi(i)-Kennlinie'";
					command.ExecuteNonQuery();
					command.CommandText = "UPDATE Characteristic SET Title='Uind1(t)' WHERE Title='Primärspannung (Gegenkopplung) U(t)-Kennlinie'";
					command.ExecuteNonQuery();
				}
				catch (SqlException e)
				{
					error = true;
					messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
					Console.WriteLine(e.Message);
				}
				if (!error)
				{
					try
					{
						command.CommandText = "UPDATE MagHystInfo SET Value=2109 WHERE Parameter='DBVersion'";
						command.ExecuteNonQuery();
						DBVersion = 2109;
					}
					catch (SqlException e)
					{
						messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
						Console.WriteLine(e.Message);
					}
				}
				#endregion Update DB auf Version 2109
			}
			//Update auf DB-Version 2110;
			if ((DBVersion < 2110) && (!error))
			{
				#region Update DB auf Version 2110
				try
				{
					// Renames Display and Title values 'Uind(t)' to 'Uind1(t)', the form the 2109
					// step also produces.
					command.CommandText = "UPDATE Characteristic SET Display='Uind1(t)' WHERE Display='Uind(t)'";
					command.ExecuteNonQuery();
					command.CommandText = "UPDATE Characteristic SET Title='Uind1(t)' WHERE Title='Uind(t)'";
					command.ExecuteNonQuery();
				}
				catch (SqlException e)
				{
					error = true;
					messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
					Console.WriteLine(e.Message);
				}
				if (!error)
				{
					try
					{
						command.CommandText = "UPDATE MagHystInfo SET Value=2110 WHERE Parameter='DBVersion'";
						command.ExecuteNonQuery();
						DBVersion = 2110;
					}
					catch (SqlException e)
					{
						messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
						Console.WriteLine(e.Message);
					}
				}
				#endregion Update DB auf Version 2110
			}
			//Update auf DB-Version 2111;
			if ((DBVersion < 2111) && (!error))
			{
				#region Update DB auf Version 2111
				try
				{
					// Same pattern for B(H), Phi(Theta) and the secondary-voltage chart, which
					// becomes 'Uind2(t)'.
					command.CommandText = "UPDATE Characteristic SET Display='B(H)' WHERE Display='B(H)-Kennlinie'";
					command.ExecuteNonQuery();
					command.CommandText = "UPDATE Characteristic SET Title='B(H)' WHERE Title='B(H)-Kennlinie'";
					command.ExecuteNonQuery();
					command.CommandText = "UPDATE Characteristic SET Display='Phi(Theta)' WHERE Display='Phi(Theta)-Kennlinie'";
					command.ExecuteNonQuery();
					command.CommandText = "UPDATE Characteristic SET Title='Phi(Theta)' WHERE Title='Phi(Theta)-Kennlinie'";
					command.ExecuteNonQuery();
					command.CommandText = "UPDATE Characteristic SET Display='Uind2(t)' WHERE Display='Sekundärspannung U(t)-Kennlinie'";
					command.ExecuteNonQuery();
					command.CommandText = "UPDATE Characteristic SET Title='Uind2(t)' WHERE Title='Sekundärspannung U(t)-Kennlinie'";
					command.ExecuteNonQuery();
				}
				catch (SqlException e)
				{
					error = true;
					messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
					Console.WriteLine(e.Message);
				}
				if (!error)
				{
					try
					{
						command.CommandText = "UPDATE MagHystInfo SET Value=2111 WHERE Parameter='DBVersion'";
						command.ExecuteNonQuery();
						DBVersion = 2111;
					}
					catch (SqlException e)
					{
						messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
						Console.WriteLine(e.Message);
					}
				}
				#endregion Update DB auf Version 2111
			}
			//Update auf DB-Version 2112;
			if ((DBVersion < 2112) && (!error))
			{
				#region Update DB auf Version 2112
				try
				{
					// The N prefix makes the literal Unicode so that the Greek Ψ is compared as
					// written. Without it, the character would be converted to the database code
					// page and might not match.
					command.CommandText = "UPDATE Characteristic SET Display='Psi(i)' WHERE Display=N'Ψ(i)'";
					command.ExecuteNonQuery();
					command.CommandText = "UPDATE Characteristic SET Title='Psi(i)' WHERE Title=N'Ψ(i)'";
					command.ExecuteNonQuery();
					command.CommandText = "UPDATE Characteristic SET Display='H(t)' WHERE Display='Feldstärke A/m(t)-Kennlinie'";
					command.ExecuteNonQuery();
					command.CommandText = "UPDATE Characteristic SET Title='H(t)' WHERE Title='Feldstärke A/m(t)-Kennlinie'";
					command.ExecuteNonQuery();
				}
				catch (SqlException e)
				{
					error = true;
					messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
					Console.WriteLine(e.Message);
				}
				if (!error)
				{
					try
					{
						command.CommandText = "UPDATE MagHystInfo SET Value=2112 WHERE Parameter='DBVersion'";
						command.ExecuteNonQuery();
						DBVersion = 2112;
					}
					catch (SqlException e)
					{
						messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
						Console.WriteLine(e.Message);
					}
				}
				#endregion Update DB auf Version 2112
			}
			//Update auf DB-Version 2113;
			if ((DBVersion < 2113) && (!error))
			{
				#region Update DB auf Version 2113
				try
				{
					// The table rebuild below copies all chart points, so the timeout is raised to
					// 600 seconds. It is not reset in this block and stays at that value for the
					// statements of all later blocks.
					command.CommandTimeout = 600; //10 min Timeout
					// The foreign key created further down references
					// Characteristic2(CharacteristicID), which needs a unique index on that
					// column. This creates the index if it is missing.
					command.CommandText = "IF NOT EXISTS(SELECT * FROM sys.indexes WHERE object_id = object_id('dbo.Characteristic2') AND NAME ='Index_Characteristic2')CREATE UNIQUE INDEX Index_Characteristic2 ON dbo.Characteristic2(CharacteristicID);";
					command.ExecuteNonQuery();
					// A Charts_temp left behind by an earlier interrupted run is dropped so that
					// the CREATE TABLE below does not fail.
					command.CommandText = "IF OBJECT_ID(N'Charts_temp', N'U') IS NOT NULL DROP TABLE Charts_temp;";
					command.ExecuteNonQuery();
					// The new table has explicit NOT NULL columns, with id as smallint, SeriesID
					// as tinyint and Counter as int. The copy fails if Charts2 holds NULLs or
					// values outside these ranges, such as an id above 32767 or a SeriesID above
					// 255.
					command.CommandText = "CREATE TABLE Charts_temp (id smallint NOT NULL, SeriesID tinyint NOT NULL, Counter int NOT NULL, xValue float(15) NOT NULL,yValue float(15) NOT NULL);";
					command.ExecuteNonQuery();
					command.CommandText = "INSERT INTO Charts_temp(id,SeriesID,Counter,xValue,yValue) SELECT id,SeriesID,Counter,xValue,yValue FROM Charts2;";
					command.ExecuteNonQuery();
					// Charts2 is dropped only after the copy has succeeded, since any failure
					// jumps to the catch first. sp_rename then gives the copy the old name.
					command.CommandText = "DROP TABLE Charts2;";
					command.ExecuteNonQuery();
					command.CommandText = "EXEC sp_rename 'Charts_temp', 'Charts2';";
					command.ExecuteNonQuery();
					// ON DELETE CASCADE removes a characteristic's chart points when its
					// Characteristic2 row is deleted.
					command.CommandText = "IF NOT EXISTS(SELECT * FROM sys.foreign_keys WHERE object_id = object_id('dbo.Charts2_Characteristic2_FK') AND NAME ='Charts2_Characteristic2_FK')ALTER TABLE Charts2 ADD CONSTRAINT Charts2_Characteristic2_FK FOREIGN KEY (id) REFERENCES Characteristic2(CharacteristicID) ON DELETE CASCADE;";
					command.ExecuteNonQuery();
					// A clustered index on id stores the chart points ordered by characteristic,
					// so the points of one chart sit together.
					command.CommandText = "IF NOT EXISTS(SELECT * FROM sys.indexes WHERE object_id = object_id('dbo.Charts2') AND NAME ='Index_Charts2')CREATE CLUSTERED INDEX Index_Charts2 ON dbo.Charts2(id);";
					command.ExecuteNonQuery();
				}
				catch (SqlException e)
				{
					error = true;
					messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
					Console.WriteLine(e.Message);
				}
				if (!error)
				{
					try
					{
						command.CommandText = "UPDATE MagHystInfo SET Value=2113 WHERE Parameter='DBVersion';";
						command.ExecuteNonQuery();
						DBVersion = 2113;
						// Recorded in the shared finalShrink field so that Shrink(true) runs once
						// after all blocks, and only if none of them failed.
						finalShrink = true;
					}
					catch (SqlException e)
					{
						messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
						Console.WriteLine(e.Message);
					}
				}
				#endregion Update DB auf Version 2113
			}
			//Update auf DB-Version 2114;
			if ((DBVersion < 2114) && (!error))
			{
				#region Update DB auf Version 2114
				try
				{
					// Only a CommonInfo that is still a base table is converted. If it is already
					// a view, TABLE_TYPE is 'VIEW', the query returns no row and
					// Convert.ToBoolean(null) gives false, so the whole branch is skipped.
					command.CommandText = "IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = N'CommonInfo' AND TABLE_TYPE=N'BASE TABLE') SELECT 1;";
					if (Convert.ToBoolean(command.ExecuteScalar()))
					{
						// Putting CommonInfoGUID in front of * returns that column twice, and the
						// DataTable names the second copy CommonInfoGUID1. That is why the filter
						// below skips both names, and why ItemArray[0] is the GUID.
						SqlDataAdapter adap = new SqlDataAdapter("SELECT CommonInfoGUID,* FROM CommonInfo;", conn);
						DataSet ds = new DataSet();
						adap.Fill(ds);

						foreach (DataTable j in ds.Tables)
						{
							foreach (DataRow dr in j.Rows)
							{
								string id = dr.ItemArray[0].ToString();
								string querry = "";
								int p = 0;
								// Cleared for every row for the same reason as in the 1910 copy:
								// parameter names restart at @p0.
								command.Parameters.Clear();
								command.Parameters.AddWithValue("@id", id);
								foreach (DataColumn c in j.Columns)
								{
									// Example: if Gauger 'A' is the only non-empty column besides
									// the two GUID columns, querry becomes '(@id,@p0,@v0),' with
									// @p0='Gauger' and @v0='A'.
									if ((dr[c] != null) && (c.ToString() != "CommonInfoGUID") && (c.ToString()!= "CommonInfoGUID1") && (dr[c].ToString().Length > 0))
									{
										querry += "(@id,@p" + p + ",@v" + p + "),";
										command.Parameters.AddWithValue("@p" + p, c.ToString());
										command.Parameters.AddWithValue("@v" + p, dr[c].ToString());
										p++;
									}
								}
								if (querry.Length > 0)
								{
									try
									{
										command.CommandText = "INSERT INTO Metadata(measurement_guid,parameter,value) VALUES " + querry.Remove(querry.Length - 1);
										command.ExecuteNonQuery();
									}
									catch (SqlException e)
									{
										// A failed row sets error, but the statements after the
										// loop inside this try still run. The flag then blocks the
										// version write and all later blocks.
										error = true;
										messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
										Console.WriteLine(e.Message);
									}
								}
							}
						}
						command.Parameters.Clear();
						// Here the trigger is dropped first if it exists, so the CREATE TRIGGER
						// below does not collide with one left by the 1910 step.
						command.CommandText = "IF EXISTS(SELECT * FROM sys.triggers WHERE object_id = object_id('dbo.Insert_Metadata') AND NAME ='Insert_Metadata')DROP TRIGGER dbo.Insert_Metadata;";
						command.ExecuteNonQuery();

						command.CommandText = "CREATE TRIGGER dbo.Insert_Metadata ON dbo.Metadata " +
														" INSTEAD OF INSERT AS " +
														" BEGIN " +
														" IF NOT EXISTS (SELECT value FROM Metadata WHERE measurement_guid=(SELECT measurement_guid FROM inserted) AND parameter=(SELECT parameter FROM inserted))" +
														"INSERT INTO Metadata(measurement_guid,parameter,value) SELECT measurement_guid,parameter,value FROM inserted;" +
														" END";
						command.ExecuteNonQuery();
						// From here on the sequence follows the 1910 conversion. It drops the
						// foreign key and the table, recreates CommonInfo as the pivot view over
						// Metadata, and then adds its delete, insert and update triggers and the
						// metadata_upsert procedure the update trigger calls.
						command.CommandText =
							"IF EXISTS(SELECT * FROM sys.foreign_keys WHERE object_id = object_id('dbo.CommonInfo_Measurement_FK') AND NAME ='CommonInfo_Measurement_FK')" +
							" ALTER TABLE CommonInfo DROP CONSTRAINT CommonInfo_Measurement_FK";
						command.ExecuteNonQuery();
						command.CommandText = "IF EXISTS(SELECT 1 FROM sys.objects where name = 'CommonInfo' AND type = 'U') DROP TABLE CommonInfo";
						command.ExecuteNonQuery();
						// Same view definition as in the 1910 step: one row per Measurements row,
						// with metadata fields pivoted into columns.
						command.CommandText =
							"CREATE VIEW CommonInfo AS " +
							" SELECT ModuleGUID as CommonInfoGUID,a.Version,a.Display,a.MakeDate,a.MakeUserName,a.ChangeDate,a.ChangeUserName,a.IsPermanent,a.IsValid,a.IsDeleted,a.UndoCounter, " +
							" a.ComputerName,a.DomainName,a.MACAddress,a.HDDSerial,a.CustomerNumber,a.OrderNumber,a.ProbeNumber,a.ProbeType,a.Material, " +
							" a.MaterialManufacturer,a.DataFile,a.Comment,a.DateTime,a.Gauger,a.Storage,a.Color,a.SerNum,a.VentilArt,a.ArtNr,a.Hersteller, " +
							" a.ReihenmessungNr,a.ReihenmessungVar_Wert,a.ReihenmessungStartwert,a.ReihenmessungEndwert, a.ReihenmessungSchritt,a.Druck, " +
							" a.Temperatur,a.Durchfluss FROM Measurements LEFT JOIN ( " +
							" SELECT * FROM ( " +
							" SELECT measurement_guid,parameter,value FROM Metadata " +
							" ) AS SourceTable " +
							" PIVOT ( " +
							" MAX(value) " +
							" FOR parameter IN ( " +
							" [Version],[Display],[MakeDate],[MakeUserName],[ChangeDate],[ChangeUserName],[IsPermanent],[IsValid],[IsDeleted],[UndoCounter], " +
							" [ComputerName],[DomainName],[MACAddress],[HDDSerial],[CustomerNumber],[OrderNumber],[ProbeNumber],[ProbeType],[Material], " +
							" [MaterialManufacturer],[DataFile],[Comment],[DateTime],[Gauger],[Storage],[Color],[SerNum],[VentilArt],[ArtNr],[Hersteller], " +
							" [ReihenmessungNr],[ReihenmessungVar_Wert],[ReihenmessungStartwert],[ReihenmessungEndwert], [ReihenmessungSchritt],[Druck], " +
							" [Temperatur],[Durchfluss])" +
							" ) AS pvt ) as A ON ModuleGUID = a.measurement_guid";
						command.ExecuteNonQuery();

						// As before, deleting through the view removes only the matching Metadata
						// rows.
						command.CommandText = " CREATE TRIGGER dbo.Delete_CommonInfo ON dbo.CommonInfo " +
						 " INSTEAD OF DELETE AS BEGIN DELETE FROM dbo.Metadata WHERE measurement_guid IN (SELECT CommonInfoGUID FROM deleted) END;";
						command.ExecuteNonQuery();

						// Same insert logic as the 1910 trigger: only non-NULL, non-empty listed
						// fields become Metadata rows.
						command.CommandText = "CREATE TRIGGER dbo.Insert_CommonInfo ON dbo.CommonInfo " +
					" INSTEAD OF INSERT AS BEGIN " +
					" DECLARE @measurement_guid uniqueidentifier; " +
					" DECLARE @CustomerNumber VARCHAR(max), @OrderNumber varchar(max), @ProbeNumber varchar(max),@ProbeType varchar(max),@Material varchar(max), " +
					" @MaterialManufacturer varchar(max),@DataFile varchar(max),@Comment varchar(max),@DateTime varchar(max),@Gauger varchar(max),@Storage varchar(max), " +
					" @SerNum varchar(max),@VentilArt varchar(max),@ArtNr varchar(max),@Color varchar(max),@Hersteller varchar(max),@ReihenmessungNr varchar(max), " +
					" @ReihenmessungVar_Wert varchar(max),@ReihenmessungStartwert varchar(max),@ReihenmessungEndwert varchar(max),@ReihenmessungSchritt varchar(max), " +
					" @Druck varchar(max),@Temperatur varchar(max),@Durchfluss varchar(max),@Version varchar(max); " +
					" SET @measurement_guid = (SELECT CommonInfoGUID FROM inserted); " +
					" SET @Version = (SELECT Version FROM inserted); " +
					" SET @CustomerNumber = (SELECT CustomerNumber FROM inserted); " +
					" SET @OrderNumber = (SELECT OrderNumber FROM inserted); " +
					" SET @ProbeNumber = (SELECT ProbeNumber FROM inserted); " +
					" SET @ProbeType = (SELECT ProbeType FROM inserted); " +
					" SET @Material = (SELECT Material FROM inserted); " +
					" SET @MaterialManufacturer = (SELECT MaterialManufacturer FROM inserted); " +
					" SET @DataFile = (SELECT DataFile FROM inserted); " +
					" SET @Comment = (SELECT Comment FROM inserted); " +
					" SET @DateTime = (SELECT DateTime FROM inserted); " +
					" SET @Gauger = (SELECT Gauger FROM inserted); " +
					" SET @Storage = (SELECT Storage FROM inserted); " +
					" SET @SerNum = (SELECT SerNum FROM inserted); " +
					" SET @VentilArt = (SELECT VentilArt FROM inserted); " +
					" SET @ArtNr = (SELECT ArtNr FROM inserted); " +
					" SET @Color = (SELECT Color FROM inserted); " +
					" SET @Hersteller = (SELECT Hersteller FROM inserted); " +
					" SET @ReihenmessungNr = (SELECT ReihenmessungNr FROM inserted); " +
					" SET @ReihenmessungVar_Wert = (SELECT ReihenmessungVar_Wert FROM inserted); " +
					" SET @ReihenmessungStartwert = (SELECT ReihenmessungStartwert FROM inserted); " +
					" SET @ReihenmessungEndwert = (SELECT ReihenmessungEndwert FROM inserted); " +
					" SET @ReihenmessungSchritt = (SELECT ReihenmessungSchritt FROM inserted); " +
					" SET @Druck = (SELECT Druck FROM inserted); " +
					" SET @Temperatur = (SELECT Temperatur FROM inserted); " +
					" SET @Durchfluss = (SELECT Durchfluss FROM inserted); " +

					" IF @Version IS NOT NULL AND @Version != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'Version',@Version) " +

					" IF @CustomerNumber IS NOT NULL AND @CustomerNumber != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'CustomerNumber',@CustomerNumber) " +

					" IF @OrderNumber IS NOT NULL AND @OrderNumber != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'OrderNumber',@OrderNumber) " +

					" IF @ProbeNumber IS NOT NULL AND @ProbeNumber != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'ProbeNumber',@ProbeNumber) " +

					" IF @ProbeType IS NOT NULL AND @ProbeType != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'ProbeType',@ProbeType) " +

					" IF @Material IS NOT NULL AND @Material != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'Material',@Material) " +

					" IF @MaterialManufacturer IS NOT NULL AND @MaterialManufacturer != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'MaterialManufacturer',@MaterialManufacturer) " +

					" IF @DataFile IS NOT NULL AND @DataFile != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'DataFile',@DataFile) " +

					" IF @Comment IS NOT NULL AND @Comment != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'Comment',@Comment) " +

					" IF @DateTime IS NOT NULL AND @DateTime != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'DateTime',@DateTime) " +

					" IF @Gauger IS NOT NULL AND @Gauger != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'Gauger',@Gauger) " +

					" IF @Storage IS NOT NULL AND @Storage != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'Storage',@Storage) " +

					" IF @SerNum IS NOT NULL AND @SerNum != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'SerNum',@SerNum) " +

					" IF @VentilArt IS NOT NULL AND @VentilArt != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'VentilArt',@VentilArt) " +

					" IF @ArtNr IS NOT NULL AND @ArtNr != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'ArtNr',@ArtNr) " +

					" IF @Color IS NOT NULL AND @Color != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'Color',@Color) " +

					" IF @Hersteller IS NOT NULL AND @Hersteller != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'Hersteller',@Hersteller) " +

					" IF @ReihenmessungNr IS NOT NULL AND @ReihenmessungNr != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'ReihenmessungNr',@ReihenmessungNr) " +

					" IF @ReihenmessungVar_Wert IS NOT NULL AND @ReihenmessungVar_Wert != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'ReihenmessungVar_Wert',@ReihenmessungVar_Wert) " +

					" IF @ReihenmessungStartwert IS NOT NULL AND @ReihenmessungStartwert != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'ReihenmessungStartwert',@ReihenmessungStartwert) " +

					" IF @ReihenmessungEndwert IS NOT NULL AND @ReihenmessungEndwert != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'ReihenmessungEndwert',@ReihenmessungEndwert) " +

					" IF @ReihenmessungSchritt IS NOT NULL AND @ReihenmessungSchritt != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'ReihenmessungSchritt',@ReihenmessungSchritt) " +

					" IF @Druck IS NOT NULL AND @Druck != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'Druck',@Druck) " +

					" IF @Temperatur IS NOT NULL AND @Temperatur != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'Temperatur',@Temperatur) " +

					" IF @Durchfluss IS NOT NULL AND @Durchfluss != '' " +
					" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@measurement_guid,'Durchfluss',@Durchfluss) " +
					" END;";
						command.ExecuteNonQuery();
						// The procedure is created before Update_CommonInfo, whose body calls it
						// for every field.
						command.CommandText = "CREATE PROCEDURE metadata_upsert " +
												" @uid uniqueidentifier, @parameter VARCHAR(max), @value VARCHAR(max) AS " +
												" BEGIN " +
												" IF EXISTS (SELECT value FROM Metadata WHERE measurement_guid=@uid AND parameter=@parameter) " +
												" UPDATE Metadata SET value=@value WHERE measurement_guid=@uid AND parameter=@parameter; " +
												" ELSE " +
												" INSERT INTO Metadata(measurement_guid,parameter,value) VALUES (@uid,@parameter,@value); " +
												" END";
						command.ExecuteNonQuery();

						// Same update logic as the 1910 trigger: non-empty values are upserted and
						// NULL or empty values remove their Metadata row.
						command.CommandText = "CREATE TRIGGER dbo.Update_CommonInfo ON dbo.CommonInfo " +
						 " INSTEAD OF UPDATE AS BEGIN " +
						 " DECLARE @measurement_guid uniqueidentifier;DECLARE @CustomerNumber VARCHAR(max), @OrderNumber varchar(max), @ProbeNumber varchar(max),@ProbeType varchar(max),@Material varchar(max), @MaterialManufacturer varchar(max),@DataFile varchar(max),@Comment varchar(max),@DateTime varchar(max),@Gauger varchar(max),@Storage varchar(max), @SerNum varchar(max),@VentilArt varchar(max),@ArtNr varchar(max),@Color varchar(max),@Hersteller varchar(max),@ReihenmessungNr varchar(max), @ReihenmessungVar_Wert varchar(max),@ReihenmessungStartwert varchar(max),@ReihenmessungEndwert varchar(max),@ReihenmessungSchritt varchar(max), @Druck varchar(max),@Temperatur varchar(max),@Durchfluss varchar(max),@Version varchar(max); " +
						 " SET @measurement_guid = (SELECT CommonInfoGUID FROM inserted);" +
						 " SET @Version = (SELECT Version FROM inserted); " +
						 " SET @CustomerNumber = (SELECT CustomerNumber FROM inserted); " +
						 " SET @OrderNumber = (SELECT OrderNumber FROM inserted); " +
						 " SET @ProbeNumber = (SELECT ProbeNumber FROM inserted); " +
						 " SET @ProbeType = (SELECT ProbeType FROM inserted); " +
						 " SET @Material = (SELECT Material FROM inserted); " +
						 " SET @MaterialManufacturer = (SELECT MaterialManufacturer FROM inserted); " +
						 " SET @DataFile = (SELECT DataFile FROM inserted); " +
						 " SET @Comment = (SELECT Comment FROM inserted); " +
						 " SET @DateTime = (SELECT DateTime FROM inserted); " +
						 " SET @Gauger = (SELECT Gauger FROM inserted); " +
						 " SET @Storage = (SELECT Storage FROM inserted); " +
						 " SET @SerNum = (SELECT SerNum FROM inserted); " +
						 " SET @VentilArt = (SELECT VentilArt FROM inserted); " +
						 " SET @ArtNr = (SELECT ArtNr FROM inserted); " +
						 " SET @Color = (SELECT Color FROM inserted); " +
						 " SET @Hersteller = (SELECT Hersteller FROM inserted); " +
						 " SET @ReihenmessungNr = (SELECT ReihenmessungNr FROM inserted); " +
						 " SET @ReihenmessungVar_Wert = (SELECT ReihenmessungVar_Wert FROM inserted); " +
						 " SET @ReihenmessungStartwert = (SELECT ReihenmessungStartwert FROM inserted); " +
						 " SET @ReihenmessungEndwert = (SELECT ReihenmessungEndwert FROM inserted); " +
						 " SET @ReihenmessungSchritt = (SELECT ReihenmessungSchritt FROM inserted); " +
						 " SET @Druck = (SELECT Druck FROM inserted); " +
						 " SET @Temperatur = (SELECT Temperatur FROM inserted); " +
						 " SET @Durchfluss = (SELECT Durchfluss FROM inserted); " +
						 " IF @Version IS NOT NULL AND @Version != '' EXECUTE dbo.metadata_upsert @measurement_guid,'Version',@version; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='Version'; " +

						 " IF @CustomerNumber IS NOT NULL AND @CustomerNumber != '' EXECUTE dbo.metadata_upsert @measurement_guid,'CustomerNumber',@CustomerNumber; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='CustomerNumber'; " +

						 " IF @OrderNumber IS NOT NULL AND @OrderNumber != '' EXECUTE dbo.metadata_upsert @measurement_guid,'OrderNumber',@OrderNumber; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='OrderNumber'; " +

						 " IF @ProbeNumber IS NOT NULL AND @ProbeNumber != '' EXECUTE dbo.metadata_upsert @measurement_guid,'ProbeNumber',@ProbeNumber; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='ProbeNumber'; " +

						 " IF @ProbeType IS NOT NULL AND @ProbeType != '' EXECUTE dbo.metadata_upsert @measurement_guid,'ProbeType',@ProbeType; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='ProbeType'; " +

						 " IF @Material IS NOT NULL AND @Material != '' EXECUTE dbo.metadata_upsert @measurement_guid,'Material',@Material; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='Material'; " +

						 " IF @MaterialManufacturer IS NOT NULL AND @MaterialManufacturer != '' EXECUTE dbo.metadata_upsert @measurement_guid,'MaterialManufacturer',@MaterialManufacturer; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='MaterialManufacturer'; " +

						 " IF @DataFile IS NOT NULL AND @DataFile != '' EXECUTE dbo.metadata_upsert @measurement_guid,'DataFile',@DataFile; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='DataFile'; " +

						 " IF @Comment IS NOT NULL AND @Comment != '' EXECUTE dbo.metadata_upsert @measurement_guid,'Comment',@Comment; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='Comment'; " +

						 " IF @DateTime IS NOT NULL AND @DateTime != '' EXECUTE dbo.metadata_upsert @measurement_guid,'DateTime',@DateTime; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='DateTime'; " +

						 " IF @Gauger IS NOT NULL AND @Gauger != '' EXECUTE dbo.metadata_upsert @measurement_guid,'Gauger',@Gauger; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='Gauger'; " +

						 " IF @Storage IS NOT NULL AND @Storage != '' EXECUTE dbo.metadata_upsert @measurement_guid,'Storage',@Storage; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='Storage'; " +

						 " IF @SerNum IS NOT NULL AND @SerNum != '' EXECUTE dbo.metadata_upsert @measurement_guid,'SerNum',@SerNum; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='SerNum'; " +

						 " IF @VentilArt IS NOT NULL AND @VentilArt != '' EXECUTE dbo.metadata_upsert @measurement_guid,'VentilArt',@VentilArt; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='VentilArt'; " +

						 " IF @ArtNr IS NOT NULL AND @ArtNr != '' EXECUTE dbo.metadata_upsert @measurement_guid,'ArtNr',@ArtNr; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='ArtNr'; " +

						 " IF @Color IS NOT NULL AND @Color != '' EXECUTE dbo.metadata_upsert @measurement_guid,'Color',@Color; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='Color'; " +

						 " IF @Hersteller IS NOT NULL AND @Hersteller != '' EXECUTE dbo.metadata_upsert @measurement_guid,'Hersteller',@Hersteller; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='Hersteller'; " +

						 " IF @ReihenmessungNr IS NOT NULL AND @ReihenmessungNr != '' EXECUTE dbo.metadata_upsert @measurement_guid,'ReihenmessungNr',@ReihenmessungNr; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='ReihenmessungNr'; " +

						 " IF @ReihenmessungVar_Wert IS NOT NULL AND @ReihenmessungVar_Wert != '' EXECUTE dbo.metadata_upsert @measurement_guid,'ReihenmessungVar_Wert',@ReihenmessungVar_Wert; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='ReihenmessungVar_Wert'; " +

						 " IF @ReihenmessungStartwert IS NOT NULL AND @ReihenmessungStartwert != '' EXECUTE dbo.metadata_upsert @measurement_guid,'ReihenmessungStartwert',@ReihenmessungStartwert; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='ReihenmessungStartwert'; " +

						 " IF @ReihenmessungEndwert IS NOT NULL AND @ReihenmessungEndwert != '' EXECUTE dbo.metadata_upsert @measurement_guid,'ReihenmessungEndwert',@ReihenmessungEndwert; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='ReihenmessungEndwert'; " +

						 " IF @ReihenmessungSchritt IS NOT NULL AND @ReihenmessungSchritt != '' EXECUTE dbo.metadata_upsert @measurement_guid,'ReihenmessungSchritt',@ReihenmessungSchritt; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='ReihenmessungSchritt'; " +

						 " IF @Druck IS NOT NULL AND @Druck != '' EXECUTE dbo.metadata_upsert @measurement_guid,'Druck',@Druck; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='Druck'; " +

						 " IF @Temperatur IS NOT NULL AND @Temperatur != '' EXECUTE dbo.metadata_upsert @measurement_guid,'Temperatur',@Temperatur; ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='Temperatur'; " +

						 " IF @Durchfluss IS NOT NULL AND @Durchfluss != '' EXECUTE dbo.metadata_upsert @measurement_guid,'Durchfluss',@Durchfluss;  ELSE " +
						 " DELETE FROM Metadata WHERE measurement_guid=@measurement_guid AND parameter='Durchfluss'; " +
						 " END;";
						command.ExecuteNonQuery();
						// Set only when the base table was converted. When CommonInfo was already
						// a view, this block only writes the version row.
						finalShrink = true;
					}
				}
				catch (SqlException e)
				{
					error = true;
					messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
					Console.WriteLine(e.Message);
				}
				if (!error)
				{
					try
					{
						command.CommandText = "UPDATE MagHystInfo SET Value=2114 WHERE Parameter='DBVersion';";
						command.ExecuteNonQuery();
						// The local version is read back through GetDBVersion instead of being
						// assigned, and the following blocks test that value.
						DBVersion = GetDBVersion();
					}
					catch (SqlException e)
					{
						messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
						Console.WriteLine(e.Message);
					}
				}
				#endregion Update DB auf Version 2114
			}
			//Update auf DB-Version 2115;
			if ((DBVersion < 2115) && (!error))
			{
				#region Update DB auf Version 2115
				try
				{
					// Adding a NOT NULL column with default 0 fills 0 into every existing
					// Measurements row.
					command.CommandText = "IF NOT EXISTS(SELECT * FROM sys.columns WHERE [name] = N'additionalMeasurementChannels' AND [object_id] = OBJECT_ID(N'Measurements')) BEGIN ALTER TABLE Measurements ADD additionalMeasurementChannels INT DEFAULT 0 NOT NULL END";
					command.ExecuteNonQuery();


					command.CommandText = "IF EXISTS(SELECT * FROM sys.views WHERE object_id = object_id('dbo.HysteresisModule') AND NAME ='HysteresisModule')DROP VIEW dbo.HysteresisModule;";
					command.ExecuteNonQuery();
					command.CommandText = "CREATE VIEW dbo.HysteresisModule AS SELECT 1 AS Version,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS MakeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ChangeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ComputerName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS DomainName, 'AABBCCDDEEFF' AS MACAddress,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS HDDSerial, 0 AS IsValid, 0 AS IsDeleted, 0 AS UndoCounter,ModuleGUID AS HysteresisModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,OuterDiameter,InnerDiameter,HeightOrLength,IronTrackLength,IronCrossSectionArea,PrimaryWindingCount,SecondaryWindingCount,Voltage AS InductiveVoltage,Temperature AS ActualTemperature,MinCurrent AS MinMeasuringCurrent,MaxCurrent AS MaxMeasuringCurrent,RemanenceFluxDensity,CoerciveFieldStrength,MaxRealtivePermeability,FieldStrengthMyMax,MaxFieldStrength,MaxFluxDensity,MaxMagneticPolarisation,SamplingInterval,InternalResistance,ChoseConnection,ChoseResistance,ChoseGeometry,ChoseCharacteristic,DataSheetName,MeasuredResistance,MeasureTime,HallCoefficient,StrayFieldCoefficient,MaxRelativePermeability,Option1 AS CustomBridgeCurrentEnabled,Option2 AS CustomBridgeBalanceCurrent,Option3 AS BridgeBalancingDelay,Option4 AS BridgeBalancing,Option5 AS BridgeBalancingFeedbackSwitch,BridgeBalancingSamples1,BridgeBalancingSamples2,MeasurementTimeout,Typ,Project_ID,NominalVoltage,CoilWindings,postMeasurementParameterChange,additionalMeasurementChannels FROM dbo.Measurements WHERE Typ=0;";
					command.ExecuteNonQuery();
					command.CommandText = "IF EXISTS(SELECT * FROM sys.triggers WHERE object_id = object_id('dbo.Insert_HysteresisModule') AND NAME ='Insert_HysteresisModule')DROP TRIGGER dbo.Insert_HysteresisModule;";
					command.ExecuteNonQuery();
					// ISNULL(additionalMeasurementChannels,0) is needed because rows inserted
					// through the view without that column reach the trigger as NULL, and the NOT
					// NULL column would reject an explicit NULL.
					command.CommandText = "CREATE TRIGGER dbo.Insert_HysteresisModule ON dbo.HysteresisModule INSTEAD OF INSERT AS BEGIN  INSERT INTO dbo.Measurements(ModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,OuterDiameter,InnerDiameter,HeightOrLength,IronTrackLength,IronCrossSectionArea,PrimaryWindingCount,SecondaryWindingCount,Voltage,Temperature,MinCurrent,MaxCurrent,RemanenceFluxDensity,CoerciveFieldStrength,MaxRealtivePermeability,FieldStrengthMyMax,MaxFieldStrength,MaxFluxDensity,MaxMagneticPolarisation,SamplingInterval,InternalResistance,ChoseConnection,ChoseResistance,ChoseGeometry,ChoseCharacteristic,DataSheetName,MeasuredResistance,MeasureTime,HallCoefficient,StrayFieldCoefficient,MaxRelativePermeability,Option1,Option2,Option3,Option4,Option5,BridgeBalancingSamples1,BridgeBalancingSamples2,MeasurementTimeout,Typ,Project_ID,NominalVoltage,CoilWindings,postMeasurementParameterChange,additionalMeasurementChannels) SELECT HysteresisModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,OuterDiameter,InnerDiameter,HeightOrLength,IronTrackLength,IronCrossSectionArea,PrimaryWindingCount,SecondaryWindingCount,InductiveVoltage,ActualTemperature,MinMeasuringCurrent,MaxMeasuringCurrent,RemanenceFluxDensity,CoerciveFieldStrength,MaxRealtivePermeability,FieldStrengthMyMax,MaxFieldStrength,MaxFluxDensity,MaxMagneticPolarisation,SamplingInterval,InternalResistance,ChoseConnection,ChoseResistance,ChoseGeometry,ChoseCharacteristic,DataSheetName,MeasuredResistance,MeasureTime,HallCoefficient,StrayFieldCoefficient,MaxRelativePermeability,CustomBridgeCurrentEnabled,CustomBridgeBalanceCurrent,BridgeBalancingDelay,BridgeBalancing,BridgeBalancingFeedbackSwitch,BridgeBalancingSamples1,BridgeBalancingSamples2,MeasurementTimeout,0,Project_ID,NominalVoltage,CoilWindings,postMeasurementParameterChange,ISNULL(additionalMeasurementChannels,0) FROM inserted END;";
					command.ExecuteNonQuery();
					command.CommandText = "IF EXISTS(SELECT * FROM sys.views WHERE object_id = object_id('dbo.StepResponseModule') AND NAME ='StepResponseModule')DROP VIEW dbo.StepResponseModule;";
					command.ExecuteNonQuery();
					// The step-response view and its trigger get the same column and the same
					// ISNULL fallback.
					command.CommandText = "CREATE VIEW dbo.StepResponseModule AS SELECT 1 AS Version,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS MakeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ChangeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ComputerName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS DomainName, 'AABBCCDDEEFF' AS MACAddress,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS HDDSerial, 0 AS IsValid, 0 AS IsDeleted, 0 AS UndoCounter,ModuleGUID AS StepResponseModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,Voltage,Temperature AS DiodenTemperatur,MaxCurrent,SamplingInterval,DataSheetName,MeasuredResistance,MeasureTime,MeasureTime2,Option1 AS DiodenBlock,Option2 AS SaturationCurrent,Option3 AS EmissionCoefficient,Option4 AS SeriesNumber,Option5 AS MeasuringChannel,SeriesName,SeriesUsed,Typ,Project_ID,postMeasurementParameterChange,additionalMeasurementChannels FROM dbo.Measurements WHERE Typ=1;";
					command.ExecuteNonQuery();
					command.CommandText = "IF EXISTS(SELECT * FROM sys.triggers WHERE object_id = object_id('dbo.Insert_StepResponseModule') AND NAME ='Insert_StepResponseModule')DROP TRIGGER dbo.Insert_StepResponseModule;";
					command.ExecuteNonQuery();
					command.CommandText = "CREATE TRIGGER dbo.Insert_StepResponseModule ON dbo.StepResponseModule " +
											" INSTEAD OF INSERT AS BEGIN " +
											" INSERT INTO dbo.Measurements(ModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,Voltage,Temperature,MaxCurrent,SamplingInterval,DataSheetName,MeasuredResistance,MeasureTime,MeasureTime2,Option1,Option2,Option3,Option4,Option5,SeriesName,SeriesUsed,Typ,Project_ID,postMeasurementParameterChange,additionalMeasurementChannels) SELECT StepResponseModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,Voltage,DiodenTemperatur,MaxCurrent,SamplingInterval,DataSheetName,MeasuredResistance,MeasureTime,MeasureTime2,DiodenBlock,SaturationCurrent,EmissionCoefficient,SeriesNumber,MeasuringChannel,SeriesName,SeriesUsed,1,Project_ID,postMeasurementParameterChange,ISNULL(additionalMeasurementChannels,0) FROM inserted END;";
					command.ExecuteNonQuery();
				}
				catch (SqlException e)
				{
					error = true;
					messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
					Console.WriteLine(e.Message);
				}
				if (!error)
				{
					try
					{
						command.CommandText = "UPDATE MagHystInfo SET Value=2115 WHERE Parameter='DBVersion'";
						command.ExecuteNonQuery();
						DBVersion = 2115;
					}
					catch (SqlException e)
					{
						messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
						Console.WriteLine(e.Message);
					}
				}
				#endregion Update DB auf Version 2115
			}
			//Update auf DB-Version 2207;
			if ((DBVersion < 2207) && (!error))
			{
				#region Update DB auf Version 2207
				try
				{
					command.CommandText = "IF EXISTS(SELECT * FROM sys.views WHERE object_id = object_id('dbo.StepResponseModule') AND NAME ='StepResponseModule')DROP VIEW dbo.StepResponseModule;";
					command.ExecuteNonQuery();
					// Adds CoilWindings, which HysteresisModule already exposes, to
					// StepResponseModule and its insert trigger.
					command.CommandText = "CREATE VIEW dbo.StepResponseModule AS SELECT 1 AS Version,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS MakeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ChangeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ComputerName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS DomainName, 'AABBCCDDEEFF' AS MACAddress,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS HDDSerial, 0 AS IsValid, 0 AS IsDeleted, 0 AS UndoCounter,ModuleGUID AS StepResponseModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,Voltage,Temperature AS DiodenTemperatur,MaxCurrent,SamplingInterval,DataSheetName,MeasuredResistance,MeasureTime,MeasureTime2,Option1 AS DiodenBlock,Option2 AS SaturationCurrent,Option3 AS EmissionCoefficient,Option4 AS SeriesNumber,Option5 AS MeasuringChannel,SeriesName,SeriesUsed,Typ,Project_ID,postMeasurementParameterChange,additionalMeasurementChannels,CoilWindings FROM dbo.Measurements WHERE Typ=1;";
					command.ExecuteNonQuery();
					command.CommandText = "IF EXISTS(SELECT * FROM sys.triggers WHERE object_id = object_id('dbo.Insert_StepResponseModule') AND NAME ='Insert_StepResponseModule')DROP TRIGGER dbo.Insert_StepResponseModule;";
					command.ExecuteNonQuery();
					command.CommandText = "CREATE TRIGGER dbo.Insert_StepResponseModule ON dbo.StepResponseModule " +
											" INSTEAD OF INSERT AS BEGIN " +
											" INSERT INTO dbo.Measurements(ModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,Voltage,Temperature,MaxCurrent,SamplingInterval,DataSheetName,MeasuredResistance,MeasureTime,MeasureTime2,Option1,Option2,Option3,Option4,Option5,SeriesName,SeriesUsed,Typ,Project_ID,postMeasurementParameterChange,additionalMeasurementChannels,CoilWindings) SELECT StepResponseModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,Voltage,DiodenTemperatur,MaxCurrent,SamplingInterval,DataSheetName,MeasuredResistance,MeasureTime,MeasureTime2,DiodenBlock,SaturationCurrent,EmissionCoefficient,SeriesNumber,MeasuringChannel,SeriesName,SeriesUsed,1,Project_ID,postMeasurementParameterChange,ISNULL(additionalMeasurementChannels,0),CoilWindings FROM inserted END;";
					command.ExecuteNonQuery();
				}
				catch (SqlException e)
				{
					error = true;
					messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
					Console.WriteLine(e.Message);
				}
				if (!error)
				{
					try
					{
						command.CommandText = "UPDATE MagHystInfo SET Value=2207 WHERE Parameter='DBVersion'";
						command.ExecuteNonQuery();
						DBVersion = 2207;
					}
					catch (SqlException e)
					{
						messageService.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
						Console.WriteLine(e.Message);
					}
				}
				#endregion Update DB auf Version 2207
			}
			//Update auf DB-Version 2212;
			if ((DBVersion < 2212) && (!error))
			{
				#region Update DB auf Version 2212
				try
				{
					// A primary key column must be NOT NULL, so Parameter is first changed to
					// VARCHAR(50) NOT NULL. The key added next stops two rows from sharing a
					// parameter name; adding it fails if duplicate names already exist.
					command.CommandText = "ALTER TABLE MagHystInfo ALTER COLUMN Parameter VARCHAR(50) NOT NULL";
					command.ExecuteNonQuery();
					command.CommandText = "ALTER TABLE MagHystInfo ADD CONSTRAINT MagHystInfo_PK PRIMARY KEY (Parameter)";
					command.ExecuteNonQuery();
					// The data type of Charts2.id decides which DBLimit value is stored next. The
					// 2113 rebuild creates id as smallint.
					command.CommandText = "SELECT DATA_TYPE FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'Charts2' AND COLUMN_NAME = 'id'";
					string idType = command.ExecuteScalar().ToString();
					// Example: after the 2113 rebuild idType is 'smallint', so DBLimit '16' is
					// stored together with the DBExtendAsk and DBExtendAnswer rows, whose values
					// are NULL.
					if (idType == "smallint")
					{
						command.CommandText = "INSERT INTO MagHystInfo(Parameter, Value) VALUES ('DBLimit', '16'),('DBExtendAsk', null),('DBExtendAnswer', null)";
						command.ExecuteNonQuery();
					}
					else if (idType == "int")
					{
						command.CommandText = "INSERT INTO MagHystInfo(Parameter, Value) VALUES ('DBLimit', '32'),('DBExtendAsk', null),('DBExtendAnswer', null)";
						command.ExecuteNonQuery();
					}
					else
					{
						// Any other type stops the migration with error set but raises no message
						// of its own; only the closing warning reports it.
						error = true;
					}
				}
				catch (SqlException firstTry)
				{
					error = true;
					messageService?.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
					Console.WriteLine(firstTry.Message);
				}
				if (!error)
				{
					try
					{
						command.CommandText = "UPDATE MagHystInfo SET Value=2212 WHERE Parameter='DBVersion'";
						command.ExecuteNonQuery();
						DBVersion = 2212;
					}
					catch (SqlException e)
					{
						messageService?.Add(enumMessageTypes.Error, LocalText.getLocalString("String113"), "", "");
						Console.WriteLine(e.Message);
					}
				}
				#endregion Update DB auf Version 2212
			}

			// Runs only when the 2113 or 2114 block set the flag and no later step failed.
			if (finalShrink && !error)
			{
				Shrink(true);
			}
			// The reported number is the local DBVersion, which the later blocks keep equal to the
			// stored version. After a failure it shows the last version reached. Example: if 2207
			// fails after 2115 succeeded, the warning shows 2115.
			if (error)
			{
				messageService?.Add(enumMessageTypes.Warning, string.Format(LocalText.getLocalString("String342"), DBVersion.ToString()), "", "");
			}
			else
			{
				messageService?.Add(enumMessageTypes.OK, string.Format(LocalText.getLocalString("String341"), DBVersion.ToString()), "", "");
			}
			// Cleanup on the normal path. The earlier return after a failed open disposes both
			// objects itself.
			command.Connection.Close();
			command.Dispose();
			conn.Dispose();
		}
	}
}
