-- Empty MagHyst project database at DB version 2212, in SQLite's dialect, for the SqlClient stand-in
-- (stubs/SqlClient). Written from the T-SQL that DataBase.CheckDatabase (DataBase.CheckDatabase.cs) and
-- DataBase.UpdateDB (DataBase.UpdateDB.cs) run on a new SQL Server database. Build: sqlite3 MaghystEmpty.mdf < MaghystEmpty.sql
-- SQL Server types keep their names, so values come back with SqlClient's CLR types (uniqueidentifier stored
-- as text). Text columns compare case-insensitively as under SQL Server's default collation. IDENTITY
-- columns are INTEGER PRIMARY KEY AUTOINCREMENT; CharacteristicID and Charts2.id are int (DBLimit 32).
-- Views are made writable by INSTEAD OF triggers: those the code creates, plus the UPDATE/DELETE that
-- SQL Server performs on its updatable views by itself.
BEGIN;

CREATE TABLE MagHystInfo (
  Parameter varchar(50) NOT NULL COLLATE NOCASE,
  Value nvarchar COLLATE NOCASE,
  CONSTRAINT MagHystInfo_PK PRIMARY KEY (Parameter));

CREATE TABLE Projects (
  id INTEGER PRIMARY KEY AUTOINCREMENT,
  projectName text COLLATE NOCASE,
  parent_id int REFERENCES Projects(id),
  created_at datetime DEFAULT (datetime('now','localtime')));

CREATE TABLE Measurements (
  ModuleGUID uniqueidentifier NOT NULL COLLATE NOCASE, Display nvarchar NOT NULL COLLATE NOCASE, MakeDate datetime NOT NULL, ChangeDate datetime NOT NULL, IsPermanent bit NOT NULL,
  OuterDiameter real, InnerDiameter real, HeightOrLength real, IronTrackLength real, IronCrossSectionArea real, PrimaryWindingCount real, SecondaryWindingCount real,
  Voltage real, Temperature real, MinCurrent real, MaxCurrent real, RemanenceFluxDensity real, CoerciveFieldStrength real, MaxRealtivePermeability real, FieldStrengthMyMax real,
  MaxFieldStrength real, MaxFluxDensity real, MaxMagneticPolarisation real, SamplingInterval real, InternalResistance real,
  ChoseConnection int, ChoseResistance int, ChoseGeometry int, ChoseCharacteristic int, DataSheetName nvarchar COLLATE NOCASE,
  MeasuredResistance real, MeasureTime real, MeasureTime2 real, HallCoefficient real, StrayFieldCoefficient real, MaxRelativePermeability real,
  Option1 bit, Option2 real, Option3 real, Option4 int, Option5 int, BridgeBalancingSamples1 int, BridgeBalancingSamples2 int, MeasurementTimeout real,
  SeriesName nvarchar COLLATE NOCASE, SeriesUsed bit, Typ tinyint,
  Project_ID int REFERENCES Projects(id), NominalVoltage real, CoilWindings real, postMeasurementParameterChange text COLLATE NOCASE,
  additionalMeasurementChannels int NOT NULL DEFAULT 0,
  CONSTRAINT PK_Measurements PRIMARY KEY (ModuleGUID));

CREATE TABLE Characteristic2 (
  ModuleGUID uniqueidentifier NOT NULL COLLATE NOCASE, CharacteristicGUID uniqueidentifier NOT NULL COLLATE NOCASE, CharacteristicID INTEGER PRIMARY KEY AUTOINCREMENT,
  Display nvarchar NOT NULL COLLATE NOCASE, MakeDate datetime NOT NULL, ChangeDate datetime NOT NULL, IsPermanent bit NOT NULL, PartOfDataSheet bit DEFAULT 1,
  Comment nvarchar COLLATE NOCASE, coAverage bit, coAveragePoints int, coPeak bit, coGraphAdjust bit, coGraphAdjustNK bit, coCenter bit, coDataReduction bit,
  coDataReductionTol real, coChartType nvarchar(50) COLLATE NOCASE, SeriesCount tinyint, Title nvarchar(50) COLLATE NOCASE, TitleX nvarchar(50) COLLATE NOCASE,
  TitleY nvarchar(50) COLLATE NOCASE, Color int, LegendStyle tinyint, coFilter bit NOT NULL DEFAULT 0, coFilterType int NOT NULL DEFAULT 0,
  CONSTRAINT Characteristic2_Measurement_FK FOREIGN KEY (ModuleGUID) REFERENCES Measurements(ModuleGUID) ON DELETE CASCADE);
CREATE INDEX Characteristic2_Index ON Characteristic2(ModuleGUID);
CREATE UNIQUE INDEX Index_Characteristic2 ON Characteristic2(CharacteristicID);
-- lookups by GUID (Charts triggers, deletes through the Characteristic view)
CREATE INDEX Characteristic2_GUID_Index ON Characteristic2(CharacteristicGUID);

CREATE TABLE Charts2 (
  id int NOT NULL, SeriesID tinyint NOT NULL, Counter int NOT NULL, xValue real NOT NULL, yValue real NOT NULL,
  CONSTRAINT Charts2_Characteristic2_FK FOREIGN KEY (id) REFERENCES Characteristic2(CharacteristicID) ON DELETE CASCADE);
CREATE INDEX Index_Charts2 ON Charts2(id);

CREATE TABLE Metadata (
  measurement_guid uniqueidentifier NOT NULL COLLATE NOCASE, parameter nvarchar NOT NULL COLLATE NOCASE, value nvarchar NOT NULL COLLATE NOCASE);
-- Insert_Metadata keeps one row per (measurement_guid, parameter); the index makes that a rule the CommonInfo view can rely on.
CREATE UNIQUE INDEX Metadata_Index ON Metadata(measurement_guid, parameter);

-- Insert_Metadata: an existing (measurement_guid, parameter) pair is not inserted again.
CREATE TRIGGER Insert_Metadata BEFORE INSERT ON Metadata
WHEN EXISTS (SELECT value FROM Metadata WHERE measurement_guid=NEW.measurement_guid AND parameter=NEW.parameter)
BEGIN SELECT RAISE(IGNORE); END;

-- after_insert_Measurements: a measurement without project goes to project 1.
CREATE TRIGGER after_insert_Measurements AFTER INSERT ON Measurements WHEN NEW.Project_ID IS NULL
BEGIN UPDATE Measurements SET Project_ID=1 WHERE Project_ID IS NULL; END;

-- Update_Measurement_IsPermanent: IsPermanent of a measurement is copied to its characteristics.
CREATE TRIGGER Update_Measurement_IsPermanent AFTER UPDATE OF IsPermanent ON Measurements
BEGIN UPDATE Characteristic2 SET IsPermanent=NEW.IsPermanent WHERE ModuleGUID=NEW.ModuleGUID; END;

-- delete_Project: a project is deleted together with its measurements and their data.
CREATE TRIGGER delete_Project BEFORE DELETE ON Projects BEGIN
  DELETE FROM Charts2 WHERE id IN (SELECT CharacteristicID FROM Characteristic2 WHERE ModuleGUID IN (SELECT ModuleGUID FROM Measurements WHERE Project_ID=OLD.id));
  DELETE FROM Characteristic2 WHERE ModuleGUID IN (SELECT ModuleGUID FROM Measurements WHERE Project_ID=OLD.id);
  DELETE FROM Metadata WHERE measurement_guid IN (SELECT ModuleGUID FROM Measurements WHERE Project_ID=OLD.id);
  DELETE FROM Measurements WHERE Project_ID=OLD.id;
END;

CREATE VIEW HysteresisModule AS SELECT 1 AS Version,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS MakeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ChangeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ComputerName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS DomainName,'AABBCCDDEEFF' AS MACAddress,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS HDDSerial,0 AS IsValid,0 AS IsDeleted,0 AS UndoCounter,ModuleGUID AS HysteresisModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,OuterDiameter,InnerDiameter,HeightOrLength,IronTrackLength,IronCrossSectionArea,PrimaryWindingCount,SecondaryWindingCount,Voltage AS InductiveVoltage,Temperature AS ActualTemperature,MinCurrent AS MinMeasuringCurrent,MaxCurrent AS MaxMeasuringCurrent,RemanenceFluxDensity,CoerciveFieldStrength,MaxRealtivePermeability,FieldStrengthMyMax,MaxFieldStrength,MaxFluxDensity,MaxMagneticPolarisation,SamplingInterval,InternalResistance,ChoseConnection,ChoseResistance,ChoseGeometry,ChoseCharacteristic,DataSheetName,MeasuredResistance,MeasureTime,HallCoefficient,StrayFieldCoefficient,MaxRelativePermeability,Option1 AS CustomBridgeCurrentEnabled,Option2 AS CustomBridgeBalanceCurrent,Option3 AS BridgeBalancingDelay,Option4 AS BridgeBalancing,Option5 AS BridgeBalancingFeedbackSwitch,BridgeBalancingSamples1,BridgeBalancingSamples2,MeasurementTimeout,Typ,Project_ID,NominalVoltage,CoilWindings,postMeasurementParameterChange,additionalMeasurementChannels FROM Measurements WHERE Typ=0;
CREATE TRIGGER Insert_HysteresisModule INSTEAD OF INSERT ON HysteresisModule BEGIN
  INSERT INTO Measurements(ModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,OuterDiameter,InnerDiameter,HeightOrLength,IronTrackLength,IronCrossSectionArea,PrimaryWindingCount,SecondaryWindingCount,Voltage,Temperature,MinCurrent,MaxCurrent,RemanenceFluxDensity,CoerciveFieldStrength,MaxRealtivePermeability,FieldStrengthMyMax,MaxFieldStrength,MaxFluxDensity,MaxMagneticPolarisation,SamplingInterval,InternalResistance,ChoseConnection,ChoseResistance,ChoseGeometry,ChoseCharacteristic,DataSheetName,MeasuredResistance,MeasureTime,HallCoefficient,StrayFieldCoefficient,MaxRelativePermeability,Option1,Option2,Option3,Option4,Option5,BridgeBalancingSamples1,BridgeBalancingSamples2,MeasurementTimeout,Project_ID,NominalVoltage,CoilWindings,postMeasurementParameterChange,additionalMeasurementChannels,Typ)
  VALUES (NEW.HysteresisModuleGUID,NEW.Display,NEW.MakeDate,NEW.ChangeDate,NEW.IsPermanent,NEW.OuterDiameter,NEW.InnerDiameter,NEW.HeightOrLength,NEW.IronTrackLength,NEW.IronCrossSectionArea,NEW.PrimaryWindingCount,NEW.SecondaryWindingCount,NEW.InductiveVoltage,NEW.ActualTemperature,NEW.MinMeasuringCurrent,NEW.MaxMeasuringCurrent,NEW.RemanenceFluxDensity,NEW.CoerciveFieldStrength,NEW.MaxRealtivePermeability,NEW.FieldStrengthMyMax,NEW.MaxFieldStrength,NEW.MaxFluxDensity,NEW.MaxMagneticPolarisation,NEW.SamplingInterval,NEW.InternalResistance,NEW.ChoseConnection,NEW.ChoseResistance,NEW.ChoseGeometry,NEW.ChoseCharacteristic,NEW.DataSheetName,NEW.MeasuredResistance,NEW.MeasureTime,NEW.HallCoefficient,NEW.StrayFieldCoefficient,NEW.MaxRelativePermeability,NEW.CustomBridgeCurrentEnabled,NEW.CustomBridgeBalanceCurrent,NEW.BridgeBalancingDelay,NEW.BridgeBalancing,NEW.BridgeBalancingFeedbackSwitch,NEW.BridgeBalancingSamples1,NEW.BridgeBalancingSamples2,NEW.MeasurementTimeout,NEW.Project_ID,NEW.NominalVoltage,NEW.CoilWindings,NEW.postMeasurementParameterChange,IFNULL(NEW.additionalMeasurementChannels,0),0);
END;
CREATE TRIGGER Update_HysteresisModule INSTEAD OF UPDATE ON HysteresisModule BEGIN
  UPDATE Measurements SET ModuleGUID=NEW.HysteresisModuleGUID,Display=NEW.Display,MakeDate=NEW.MakeDate,ChangeDate=NEW.ChangeDate,OuterDiameter=NEW.OuterDiameter,InnerDiameter=NEW.InnerDiameter,HeightOrLength=NEW.HeightOrLength,IronTrackLength=NEW.IronTrackLength,IronCrossSectionArea=NEW.IronCrossSectionArea,PrimaryWindingCount=NEW.PrimaryWindingCount,SecondaryWindingCount=NEW.SecondaryWindingCount,Voltage=NEW.InductiveVoltage,Temperature=NEW.ActualTemperature,MinCurrent=NEW.MinMeasuringCurrent,MaxCurrent=NEW.MaxMeasuringCurrent,RemanenceFluxDensity=NEW.RemanenceFluxDensity,CoerciveFieldStrength=NEW.CoerciveFieldStrength,MaxRealtivePermeability=NEW.MaxRealtivePermeability,FieldStrengthMyMax=NEW.FieldStrengthMyMax,MaxFieldStrength=NEW.MaxFieldStrength,MaxFluxDensity=NEW.MaxFluxDensity,MaxMagneticPolarisation=NEW.MaxMagneticPolarisation,SamplingInterval=NEW.SamplingInterval,InternalResistance=NEW.InternalResistance,ChoseConnection=NEW.ChoseConnection,ChoseResistance=NEW.ChoseResistance,ChoseGeometry=NEW.ChoseGeometry,ChoseCharacteristic=NEW.ChoseCharacteristic,DataSheetName=NEW.DataSheetName,MeasuredResistance=NEW.MeasuredResistance,MeasureTime=NEW.MeasureTime,HallCoefficient=NEW.HallCoefficient,StrayFieldCoefficient=NEW.StrayFieldCoefficient,MaxRelativePermeability=NEW.MaxRelativePermeability,Option1=NEW.CustomBridgeCurrentEnabled,Option2=NEW.CustomBridgeBalanceCurrent,Option3=NEW.BridgeBalancingDelay,Option4=NEW.BridgeBalancing,Option5=NEW.BridgeBalancingFeedbackSwitch,BridgeBalancingSamples1=NEW.BridgeBalancingSamples1,BridgeBalancingSamples2=NEW.BridgeBalancingSamples2,MeasurementTimeout=NEW.MeasurementTimeout,Typ=NEW.Typ,Project_ID=NEW.Project_ID,NominalVoltage=NEW.NominalVoltage,CoilWindings=NEW.CoilWindings,postMeasurementParameterChange=NEW.postMeasurementParameterChange,additionalMeasurementChannels=NEW.additionalMeasurementChannels
  WHERE ModuleGUID=OLD.HysteresisModuleGUID;
END;
CREATE TRIGGER Update_HysteresisModule_IsPermanent INSTEAD OF UPDATE OF IsPermanent ON HysteresisModule BEGIN
  UPDATE Measurements SET IsPermanent=NEW.IsPermanent WHERE ModuleGUID IN (OLD.HysteresisModuleGUID,NEW.HysteresisModuleGUID);
END;
CREATE TRIGGER Delete_HysteresisModule INSTEAD OF DELETE ON HysteresisModule BEGIN
  DELETE FROM Measurements WHERE ModuleGUID=OLD.HysteresisModuleGUID;
END;

CREATE VIEW StepResponseModule AS SELECT 1 AS Version,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS MakeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ChangeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ComputerName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS DomainName,'AABBCCDDEEFF' AS MACAddress,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS HDDSerial,0 AS IsValid,0 AS IsDeleted,0 AS UndoCounter,ModuleGUID AS StepResponseModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,Voltage,Temperature AS DiodenTemperatur,MaxCurrent,SamplingInterval,DataSheetName,MeasuredResistance,MeasureTime,MeasureTime2,Option1 AS DiodenBlock,Option2 AS SaturationCurrent,Option3 AS EmissionCoefficient,Option4 AS SeriesNumber,Option5 AS MeasuringChannel,SeriesName,SeriesUsed,Typ,Project_ID,postMeasurementParameterChange,additionalMeasurementChannels,CoilWindings FROM Measurements WHERE Typ=1;
CREATE TRIGGER Insert_StepResponseModule INSTEAD OF INSERT ON StepResponseModule BEGIN
  INSERT INTO Measurements(ModuleGUID,Display,MakeDate,ChangeDate,IsPermanent,Voltage,Temperature,MaxCurrent,SamplingInterval,DataSheetName,MeasuredResistance,MeasureTime,MeasureTime2,Option1,Option2,Option3,Option4,Option5,SeriesName,SeriesUsed,Project_ID,postMeasurementParameterChange,additionalMeasurementChannels,CoilWindings,Typ)
  VALUES (NEW.StepResponseModuleGUID,NEW.Display,NEW.MakeDate,NEW.ChangeDate,NEW.IsPermanent,NEW.Voltage,NEW.DiodenTemperatur,NEW.MaxCurrent,NEW.SamplingInterval,NEW.DataSheetName,NEW.MeasuredResistance,NEW.MeasureTime,NEW.MeasureTime2,NEW.DiodenBlock,NEW.SaturationCurrent,NEW.EmissionCoefficient,NEW.SeriesNumber,NEW.MeasuringChannel,NEW.SeriesName,NEW.SeriesUsed,NEW.Project_ID,NEW.postMeasurementParameterChange,IFNULL(NEW.additionalMeasurementChannels,0),NEW.CoilWindings,1);
END;
CREATE TRIGGER Update_StepResponseModule INSTEAD OF UPDATE ON StepResponseModule BEGIN
  UPDATE Measurements SET ModuleGUID=NEW.StepResponseModuleGUID,Display=NEW.Display,MakeDate=NEW.MakeDate,ChangeDate=NEW.ChangeDate,Voltage=NEW.Voltage,Temperature=NEW.DiodenTemperatur,MaxCurrent=NEW.MaxCurrent,SamplingInterval=NEW.SamplingInterval,DataSheetName=NEW.DataSheetName,MeasuredResistance=NEW.MeasuredResistance,MeasureTime=NEW.MeasureTime,MeasureTime2=NEW.MeasureTime2,Option1=NEW.DiodenBlock,Option2=NEW.SaturationCurrent,Option3=NEW.EmissionCoefficient,Option4=NEW.SeriesNumber,Option5=NEW.MeasuringChannel,SeriesName=NEW.SeriesName,SeriesUsed=NEW.SeriesUsed,Typ=NEW.Typ,Project_ID=NEW.Project_ID,postMeasurementParameterChange=NEW.postMeasurementParameterChange,additionalMeasurementChannels=NEW.additionalMeasurementChannels,CoilWindings=NEW.CoilWindings
  WHERE ModuleGUID=OLD.StepResponseModuleGUID;
END;
CREATE TRIGGER Update_StepResponseModule_IsPermanent INSTEAD OF UPDATE OF IsPermanent ON StepResponseModule BEGIN
  UPDATE Measurements SET IsPermanent=NEW.IsPermanent WHERE ModuleGUID IN (OLD.StepResponseModuleGUID,NEW.StepResponseModuleGUID);
END;
CREATE TRIGGER Delete_StepResponseModule INSTEAD OF DELETE ON StepResponseModule BEGIN
  DELETE FROM Measurements WHERE ModuleGUID=OLD.StepResponseModuleGUID;
END;

CREATE VIEW Characteristic AS SELECT 1 AS Version,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS MakeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ChangeUserName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS ComputerName,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS DomainName,'AABBCCDDEEFF' AS MACAddress,'PlatzhalterPlatzhalterPlatzhalterPlatzhalterPlatzh' AS HDDSerial,0 AS IsValid,0 AS IsDeleted,0 AS UndoCounter,ModuleGUID,CharacteristicGUID,Display,MakeDate,ChangeDate,IsPermanent,PartOfDataSheet,Comment,coAverage,coAveragePoints,coPeak,coGraphAdjust,coGraphAdjustNK,coCenter,coDataReduction,coDataReductionTol,coChartType,SeriesCount,Title,TitleX,TitleY,Color,LegendStyle,coFilter,coFilterType FROM Characteristic2;
CREATE TRIGGER Insert_Characteristic INSTEAD OF INSERT ON Characteristic BEGIN
  INSERT INTO Characteristic2(ModuleGUID,CharacteristicGUID,Display,MakeDate,ChangeDate,IsPermanent,PartOfDataSheet,Comment,coAverage,coAveragePoints,coPeak,coGraphAdjust,coGraphAdjustNK,coCenter,coDataReduction,coDataReductionTol,coChartType,SeriesCount,Title,TitleX,TitleY,Color,LegendStyle,coFilter,coFilterType)
  VALUES (NEW.ModuleGUID,NEW.CharacteristicGUID,NEW.Display,NEW.MakeDate,NEW.ChangeDate,NEW.IsPermanent,NEW.PartOfDataSheet,NEW.Comment,NEW.coAverage,NEW.coAveragePoints,NEW.coPeak,NEW.coGraphAdjust,NEW.coGraphAdjustNK,NEW.coCenter,NEW.coDataReduction,NEW.coDataReductionTol,NEW.coChartType,NEW.SeriesCount,NEW.Title,NEW.TitleX,NEW.TitleY,NEW.Color,NEW.LegendStyle,IFNULL(NEW.coFilter,0),IFNULL(NEW.coFilterType,0));
END;
CREATE TRIGGER Update_Characteristic INSTEAD OF UPDATE ON Characteristic BEGIN
  UPDATE Characteristic2 SET ModuleGUID=NEW.ModuleGUID,CharacteristicGUID=NEW.CharacteristicGUID,Display=NEW.Display,MakeDate=NEW.MakeDate,ChangeDate=NEW.ChangeDate,IsPermanent=NEW.IsPermanent,PartOfDataSheet=NEW.PartOfDataSheet,Comment=NEW.Comment,coAverage=NEW.coAverage,coAveragePoints=NEW.coAveragePoints,coPeak=NEW.coPeak,coGraphAdjust=NEW.coGraphAdjust,coGraphAdjustNK=NEW.coGraphAdjustNK,coCenter=NEW.coCenter,coDataReduction=NEW.coDataReduction,coDataReductionTol=NEW.coDataReductionTol,coChartType=NEW.coChartType,SeriesCount=NEW.SeriesCount,Title=NEW.Title,TitleX=NEW.TitleX,TitleY=NEW.TitleY,Color=NEW.Color,LegendStyle=NEW.LegendStyle,coFilter=NEW.coFilter,coFilterType=NEW.coFilterType
  WHERE CharacteristicGUID=OLD.CharacteristicGUID;
END;
CREATE TRIGGER Delete_Characteristic INSTEAD OF DELETE ON Characteristic BEGIN
  DELETE FROM Characteristic2 WHERE CharacteristicGUID=OLD.CharacteristicGUID;
END;

CREATE VIEW Charts AS SELECT CharacteristicGUID AS ChartsGUID,SeriesID,(SeriesID*65536+Counter) AS Counter,IsPermanent,xValue,yValue FROM Charts2 LEFT JOIN Characteristic2 ON id=CharacteristicID;
CREATE TRIGGER Insert_Charts INSTEAD OF INSERT ON Charts BEGIN
  INSERT INTO Charts2(id,SeriesID,Counter,xValue,yValue)
  VALUES ((SELECT CharacteristicID FROM Characteristic2 WHERE CharacteristicGUID=NEW.ChartsGUID),NEW.SeriesID,NEW.Counter,NEW.xValue,NEW.yValue);
END;
CREATE TRIGGER Delete_Charts INSTEAD OF DELETE ON Charts BEGIN
  DELETE FROM Charts2 WHERE id IN (SELECT CharacteristicID FROM Characteristic2 WHERE CharacteristicGUID=OLD.ChartsGUID);
END;
CREATE TRIGGER Update_Charts_IsPermanent INSTEAD OF UPDATE OF IsPermanent ON Charts BEGIN
  UPDATE Characteristic2 SET IsPermanent=NEW.IsPermanent WHERE CharacteristicGUID=OLD.ChartsGUID;
END;

-- CommonInfo: one column per Metadata parameter (the PIVOT of the T-SQL view).
CREATE VIEW CommonInfo AS SELECT ModuleGUID AS CommonInfoGUID,m0.value AS Version,m1.value AS Display,m2.value AS MakeDate,m3.value AS MakeUserName,m4.value AS ChangeDate,m5.value AS ChangeUserName,m6.value AS IsPermanent,m7.value AS IsValid,m8.value AS IsDeleted,m9.value AS UndoCounter,m10.value AS ComputerName,m11.value AS DomainName,m12.value AS MACAddress,m13.value AS HDDSerial,m14.value AS CustomerNumber,m15.value AS OrderNumber,m16.value AS ProbeNumber,m17.value AS ProbeType,m18.value AS Material,m19.value AS MaterialManufacturer,m20.value AS DataFile,m21.value AS Comment,m22.value AS DateTime,m23.value AS Gauger,m24.value AS Storage,m25.value AS Color,m26.value AS SerNum,m27.value AS VentilArt,m28.value AS ArtNr,m29.value AS Hersteller,m30.value AS ReihenmessungNr,m31.value AS ReihenmessungVar_Wert,m32.value AS ReihenmessungStartwert,m33.value AS ReihenmessungEndwert,m34.value AS ReihenmessungSchritt,m35.value AS Druck,m36.value AS Temperatur,m37.value AS Durchfluss
  FROM Measurements
  LEFT JOIN Metadata m0 ON m0.measurement_guid=ModuleGUID AND m0.parameter='Version'
  LEFT JOIN Metadata m1 ON m1.measurement_guid=ModuleGUID AND m1.parameter='Display'
  LEFT JOIN Metadata m2 ON m2.measurement_guid=ModuleGUID AND m2.parameter='MakeDate'
  LEFT JOIN Metadata m3 ON m3.measurement_guid=ModuleGUID AND m3.parameter='MakeUserName'
  LEFT JOIN Metadata m4 ON m4.measurement_guid=ModuleGUID AND m4.parameter='ChangeDate'
  LEFT JOIN Metadata m5 ON m5.measurement_guid=ModuleGUID AND m5.parameter='ChangeUserName'
  LEFT JOIN Metadata m6 ON m6.measurement_guid=ModuleGUID AND m6.parameter='IsPermanent'
  LEFT JOIN Metadata m7 ON m7.measurement_guid=ModuleGUID AND m7.parameter='IsValid'
  LEFT JOIN Metadata m8 ON m8.measurement_guid=ModuleGUID AND m8.parameter='IsDeleted'
  LEFT JOIN Metadata m9 ON m9.measurement_guid=ModuleGUID AND m9.parameter='UndoCounter'
  LEFT JOIN Metadata m10 ON m10.measurement_guid=ModuleGUID AND m10.parameter='ComputerName'
  LEFT JOIN Metadata m11 ON m11.measurement_guid=ModuleGUID AND m11.parameter='DomainName'
  LEFT JOIN Metadata m12 ON m12.measurement_guid=ModuleGUID AND m12.parameter='MACAddress'
  LEFT JOIN Metadata m13 ON m13.measurement_guid=ModuleGUID AND m13.parameter='HDDSerial'
  LEFT JOIN Metadata m14 ON m14.measurement_guid=ModuleGUID AND m14.parameter='CustomerNumber'
  LEFT JOIN Metadata m15 ON m15.measurement_guid=ModuleGUID AND m15.parameter='OrderNumber'
  LEFT JOIN Metadata m16 ON m16.measurement_guid=ModuleGUID AND m16.parameter='ProbeNumber'
  LEFT JOIN Metadata m17 ON m17.measurement_guid=ModuleGUID AND m17.parameter='ProbeType'
  LEFT JOIN Metadata m18 ON m18.measurement_guid=ModuleGUID AND m18.parameter='Material'
  LEFT JOIN Metadata m19 ON m19.measurement_guid=ModuleGUID AND m19.parameter='MaterialManufacturer'
  LEFT JOIN Metadata m20 ON m20.measurement_guid=ModuleGUID AND m20.parameter='DataFile'
  LEFT JOIN Metadata m21 ON m21.measurement_guid=ModuleGUID AND m21.parameter='Comment'
  LEFT JOIN Metadata m22 ON m22.measurement_guid=ModuleGUID AND m22.parameter='DateTime'
  LEFT JOIN Metadata m23 ON m23.measurement_guid=ModuleGUID AND m23.parameter='Gauger'
  LEFT JOIN Metadata m24 ON m24.measurement_guid=ModuleGUID AND m24.parameter='Storage'
  LEFT JOIN Metadata m25 ON m25.measurement_guid=ModuleGUID AND m25.parameter='Color'
  LEFT JOIN Metadata m26 ON m26.measurement_guid=ModuleGUID AND m26.parameter='SerNum'
  LEFT JOIN Metadata m27 ON m27.measurement_guid=ModuleGUID AND m27.parameter='VentilArt'
  LEFT JOIN Metadata m28 ON m28.measurement_guid=ModuleGUID AND m28.parameter='ArtNr'
  LEFT JOIN Metadata m29 ON m29.measurement_guid=ModuleGUID AND m29.parameter='Hersteller'
  LEFT JOIN Metadata m30 ON m30.measurement_guid=ModuleGUID AND m30.parameter='ReihenmessungNr'
  LEFT JOIN Metadata m31 ON m31.measurement_guid=ModuleGUID AND m31.parameter='ReihenmessungVar_Wert'
  LEFT JOIN Metadata m32 ON m32.measurement_guid=ModuleGUID AND m32.parameter='ReihenmessungStartwert'
  LEFT JOIN Metadata m33 ON m33.measurement_guid=ModuleGUID AND m33.parameter='ReihenmessungEndwert'
  LEFT JOIN Metadata m34 ON m34.measurement_guid=ModuleGUID AND m34.parameter='ReihenmessungSchritt'
  LEFT JOIN Metadata m35 ON m35.measurement_guid=ModuleGUID AND m35.parameter='Druck'
  LEFT JOIN Metadata m36 ON m36.measurement_guid=ModuleGUID AND m36.parameter='Temperatur'
  LEFT JOIN Metadata m37 ON m37.measurement_guid=ModuleGUID AND m37.parameter='Durchfluss';
CREATE TRIGGER Delete_CommonInfo INSTEAD OF DELETE ON CommonInfo BEGIN
  DELETE FROM Metadata WHERE measurement_guid=OLD.CommonInfoGUID;
END;
CREATE TRIGGER Insert_CommonInfo INSTEAD OF INSERT ON CommonInfo BEGIN
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'Version',NEW.Version WHERE NEW.Version IS NOT NULL AND NEW.Version != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'CustomerNumber',NEW.CustomerNumber WHERE NEW.CustomerNumber IS NOT NULL AND NEW.CustomerNumber != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'OrderNumber',NEW.OrderNumber WHERE NEW.OrderNumber IS NOT NULL AND NEW.OrderNumber != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'ProbeNumber',NEW.ProbeNumber WHERE NEW.ProbeNumber IS NOT NULL AND NEW.ProbeNumber != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'ProbeType',NEW.ProbeType WHERE NEW.ProbeType IS NOT NULL AND NEW.ProbeType != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'Material',NEW.Material WHERE NEW.Material IS NOT NULL AND NEW.Material != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'MaterialManufacturer',NEW.MaterialManufacturer WHERE NEW.MaterialManufacturer IS NOT NULL AND NEW.MaterialManufacturer != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'DataFile',NEW.DataFile WHERE NEW.DataFile IS NOT NULL AND NEW.DataFile != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'Comment',NEW.Comment WHERE NEW.Comment IS NOT NULL AND NEW.Comment != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'DateTime',NEW.DateTime WHERE NEW.DateTime IS NOT NULL AND NEW.DateTime != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'Gauger',NEW.Gauger WHERE NEW.Gauger IS NOT NULL AND NEW.Gauger != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'Storage',NEW.Storage WHERE NEW.Storage IS NOT NULL AND NEW.Storage != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'SerNum',NEW.SerNum WHERE NEW.SerNum IS NOT NULL AND NEW.SerNum != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'VentilArt',NEW.VentilArt WHERE NEW.VentilArt IS NOT NULL AND NEW.VentilArt != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'ArtNr',NEW.ArtNr WHERE NEW.ArtNr IS NOT NULL AND NEW.ArtNr != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'Color',NEW.Color WHERE NEW.Color IS NOT NULL AND NEW.Color != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'Hersteller',NEW.Hersteller WHERE NEW.Hersteller IS NOT NULL AND NEW.Hersteller != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'ReihenmessungNr',NEW.ReihenmessungNr WHERE NEW.ReihenmessungNr IS NOT NULL AND NEW.ReihenmessungNr != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'ReihenmessungVar_Wert',NEW.ReihenmessungVar_Wert WHERE NEW.ReihenmessungVar_Wert IS NOT NULL AND NEW.ReihenmessungVar_Wert != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'ReihenmessungStartwert',NEW.ReihenmessungStartwert WHERE NEW.ReihenmessungStartwert IS NOT NULL AND NEW.ReihenmessungStartwert != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'ReihenmessungEndwert',NEW.ReihenmessungEndwert WHERE NEW.ReihenmessungEndwert IS NOT NULL AND NEW.ReihenmessungEndwert != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'ReihenmessungSchritt',NEW.ReihenmessungSchritt WHERE NEW.ReihenmessungSchritt IS NOT NULL AND NEW.ReihenmessungSchritt != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'Druck',NEW.Druck WHERE NEW.Druck IS NOT NULL AND NEW.Druck != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'Temperatur',NEW.Temperatur WHERE NEW.Temperatur IS NOT NULL AND NEW.Temperatur != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'Durchfluss',NEW.Durchfluss WHERE NEW.Durchfluss IS NOT NULL AND NEW.Durchfluss != '';
END;
-- Update_CommonInfo with metadata_upsert: a non-empty value is updated or inserted, NULL or '' deletes the parameter.
CREATE TRIGGER Update_CommonInfo INSTEAD OF UPDATE ON CommonInfo BEGIN
  UPDATE Metadata SET value=NEW.Version WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='Version' AND NEW.Version IS NOT NULL AND NEW.Version != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'Version',NEW.Version WHERE NEW.Version IS NOT NULL AND NEW.Version != '';
  DELETE FROM Metadata WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='Version' AND (NEW.Version IS NULL OR NEW.Version = '');
  UPDATE Metadata SET value=NEW.CustomerNumber WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='CustomerNumber' AND NEW.CustomerNumber IS NOT NULL AND NEW.CustomerNumber != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'CustomerNumber',NEW.CustomerNumber WHERE NEW.CustomerNumber IS NOT NULL AND NEW.CustomerNumber != '';
  DELETE FROM Metadata WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='CustomerNumber' AND (NEW.CustomerNumber IS NULL OR NEW.CustomerNumber = '');
  UPDATE Metadata SET value=NEW.OrderNumber WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='OrderNumber' AND NEW.OrderNumber IS NOT NULL AND NEW.OrderNumber != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'OrderNumber',NEW.OrderNumber WHERE NEW.OrderNumber IS NOT NULL AND NEW.OrderNumber != '';
  DELETE FROM Metadata WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='OrderNumber' AND (NEW.OrderNumber IS NULL OR NEW.OrderNumber = '');
  UPDATE Metadata SET value=NEW.ProbeNumber WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='ProbeNumber' AND NEW.ProbeNumber IS NOT NULL AND NEW.ProbeNumber != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'ProbeNumber',NEW.ProbeNumber WHERE NEW.ProbeNumber IS NOT NULL AND NEW.ProbeNumber != '';
  DELETE FROM Metadata WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='ProbeNumber' AND (NEW.ProbeNumber IS NULL OR NEW.ProbeNumber = '');
  UPDATE Metadata SET value=NEW.ProbeType WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='ProbeType' AND NEW.ProbeType IS NOT NULL AND NEW.ProbeType != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'ProbeType',NEW.ProbeType WHERE NEW.ProbeType IS NOT NULL AND NEW.ProbeType != '';
  DELETE FROM Metadata WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='ProbeType' AND (NEW.ProbeType IS NULL OR NEW.ProbeType = '');
  UPDATE Metadata SET value=NEW.Material WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='Material' AND NEW.Material IS NOT NULL AND NEW.Material != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'Material',NEW.Material WHERE NEW.Material IS NOT NULL AND NEW.Material != '';
  DELETE FROM Metadata WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='Material' AND (NEW.Material IS NULL OR NEW.Material = '');
  UPDATE Metadata SET value=NEW.MaterialManufacturer WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='MaterialManufacturer' AND NEW.MaterialManufacturer IS NOT NULL AND NEW.MaterialManufacturer != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'MaterialManufacturer',NEW.MaterialManufacturer WHERE NEW.MaterialManufacturer IS NOT NULL AND NEW.MaterialManufacturer != '';
  DELETE FROM Metadata WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='MaterialManufacturer' AND (NEW.MaterialManufacturer IS NULL OR NEW.MaterialManufacturer = '');
  UPDATE Metadata SET value=NEW.DataFile WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='DataFile' AND NEW.DataFile IS NOT NULL AND NEW.DataFile != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'DataFile',NEW.DataFile WHERE NEW.DataFile IS NOT NULL AND NEW.DataFile != '';
  DELETE FROM Metadata WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='DataFile' AND (NEW.DataFile IS NULL OR NEW.DataFile = '');
  UPDATE Metadata SET value=NEW.Comment WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='Comment' AND NEW.Comment IS NOT NULL AND NEW.Comment != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'Comment',NEW.Comment WHERE NEW.Comment IS NOT NULL AND NEW.Comment != '';
  DELETE FROM Metadata WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='Comment' AND (NEW.Comment IS NULL OR NEW.Comment = '');
  UPDATE Metadata SET value=NEW.DateTime WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='DateTime' AND NEW.DateTime IS NOT NULL AND NEW.DateTime != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'DateTime',NEW.DateTime WHERE NEW.DateTime IS NOT NULL AND NEW.DateTime != '';
  DELETE FROM Metadata WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='DateTime' AND (NEW.DateTime IS NULL OR NEW.DateTime = '');
  UPDATE Metadata SET value=NEW.Gauger WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='Gauger' AND NEW.Gauger IS NOT NULL AND NEW.Gauger != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'Gauger',NEW.Gauger WHERE NEW.Gauger IS NOT NULL AND NEW.Gauger != '';
  DELETE FROM Metadata WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='Gauger' AND (NEW.Gauger IS NULL OR NEW.Gauger = '');
  UPDATE Metadata SET value=NEW.Storage WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='Storage' AND NEW.Storage IS NOT NULL AND NEW.Storage != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'Storage',NEW.Storage WHERE NEW.Storage IS NOT NULL AND NEW.Storage != '';
  DELETE FROM Metadata WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='Storage' AND (NEW.Storage IS NULL OR NEW.Storage = '');
  UPDATE Metadata SET value=NEW.SerNum WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='SerNum' AND NEW.SerNum IS NOT NULL AND NEW.SerNum != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'SerNum',NEW.SerNum WHERE NEW.SerNum IS NOT NULL AND NEW.SerNum != '';
  DELETE FROM Metadata WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='SerNum' AND (NEW.SerNum IS NULL OR NEW.SerNum = '');
  UPDATE Metadata SET value=NEW.VentilArt WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='VentilArt' AND NEW.VentilArt IS NOT NULL AND NEW.VentilArt != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'VentilArt',NEW.VentilArt WHERE NEW.VentilArt IS NOT NULL AND NEW.VentilArt != '';
  DELETE FROM Metadata WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='VentilArt' AND (NEW.VentilArt IS NULL OR NEW.VentilArt = '');
  UPDATE Metadata SET value=NEW.ArtNr WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='ArtNr' AND NEW.ArtNr IS NOT NULL AND NEW.ArtNr != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'ArtNr',NEW.ArtNr WHERE NEW.ArtNr IS NOT NULL AND NEW.ArtNr != '';
  DELETE FROM Metadata WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='ArtNr' AND (NEW.ArtNr IS NULL OR NEW.ArtNr = '');
  UPDATE Metadata SET value=NEW.Color WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='Color' AND NEW.Color IS NOT NULL AND NEW.Color != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'Color',NEW.Color WHERE NEW.Color IS NOT NULL AND NEW.Color != '';
  DELETE FROM Metadata WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='Color' AND (NEW.Color IS NULL OR NEW.Color = '');
  UPDATE Metadata SET value=NEW.Hersteller WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='Hersteller' AND NEW.Hersteller IS NOT NULL AND NEW.Hersteller != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'Hersteller',NEW.Hersteller WHERE NEW.Hersteller IS NOT NULL AND NEW.Hersteller != '';
  DELETE FROM Metadata WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='Hersteller' AND (NEW.Hersteller IS NULL OR NEW.Hersteller = '');
  UPDATE Metadata SET value=NEW.ReihenmessungNr WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='ReihenmessungNr' AND NEW.ReihenmessungNr IS NOT NULL AND NEW.ReihenmessungNr != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'ReihenmessungNr',NEW.ReihenmessungNr WHERE NEW.ReihenmessungNr IS NOT NULL AND NEW.ReihenmessungNr != '';
  DELETE FROM Metadata WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='ReihenmessungNr' AND (NEW.ReihenmessungNr IS NULL OR NEW.ReihenmessungNr = '');
  UPDATE Metadata SET value=NEW.ReihenmessungVar_Wert WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='ReihenmessungVar_Wert' AND NEW.ReihenmessungVar_Wert IS NOT NULL AND NEW.ReihenmessungVar_Wert != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'ReihenmessungVar_Wert',NEW.ReihenmessungVar_Wert WHERE NEW.ReihenmessungVar_Wert IS NOT NULL AND NEW.ReihenmessungVar_Wert != '';
  DELETE FROM Metadata WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='ReihenmessungVar_Wert' AND (NEW.ReihenmessungVar_Wert IS NULL OR NEW.ReihenmessungVar_Wert = '');
  UPDATE Metadata SET value=NEW.ReihenmessungStartwert WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='ReihenmessungStartwert' AND NEW.ReihenmessungStartwert IS NOT NULL AND NEW.ReihenmessungStartwert != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'ReihenmessungStartwert',NEW.ReihenmessungStartwert WHERE NEW.ReihenmessungStartwert IS NOT NULL AND NEW.ReihenmessungStartwert != '';
  DELETE FROM Metadata WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='ReihenmessungStartwert' AND (NEW.ReihenmessungStartwert IS NULL OR NEW.ReihenmessungStartwert = '');
  UPDATE Metadata SET value=NEW.ReihenmessungEndwert WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='ReihenmessungEndwert' AND NEW.ReihenmessungEndwert IS NOT NULL AND NEW.ReihenmessungEndwert != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'ReihenmessungEndwert',NEW.ReihenmessungEndwert WHERE NEW.ReihenmessungEndwert IS NOT NULL AND NEW.ReihenmessungEndwert != '';
  DELETE FROM Metadata WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='ReihenmessungEndwert' AND (NEW.ReihenmessungEndwert IS NULL OR NEW.ReihenmessungEndwert = '');
  UPDATE Metadata SET value=NEW.ReihenmessungSchritt WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='ReihenmessungSchritt' AND NEW.ReihenmessungSchritt IS NOT NULL AND NEW.ReihenmessungSchritt != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'ReihenmessungSchritt',NEW.ReihenmessungSchritt WHERE NEW.ReihenmessungSchritt IS NOT NULL AND NEW.ReihenmessungSchritt != '';
  DELETE FROM Metadata WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='ReihenmessungSchritt' AND (NEW.ReihenmessungSchritt IS NULL OR NEW.ReihenmessungSchritt = '');
  UPDATE Metadata SET value=NEW.Druck WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='Druck' AND NEW.Druck IS NOT NULL AND NEW.Druck != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'Druck',NEW.Druck WHERE NEW.Druck IS NOT NULL AND NEW.Druck != '';
  DELETE FROM Metadata WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='Druck' AND (NEW.Druck IS NULL OR NEW.Druck = '');
  UPDATE Metadata SET value=NEW.Temperatur WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='Temperatur' AND NEW.Temperatur IS NOT NULL AND NEW.Temperatur != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'Temperatur',NEW.Temperatur WHERE NEW.Temperatur IS NOT NULL AND NEW.Temperatur != '';
  DELETE FROM Metadata WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='Temperatur' AND (NEW.Temperatur IS NULL OR NEW.Temperatur = '');
  UPDATE Metadata SET value=NEW.Durchfluss WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='Durchfluss' AND NEW.Durchfluss IS NOT NULL AND NEW.Durchfluss != '';
  INSERT INTO Metadata(measurement_guid,parameter,value) SELECT NEW.CommonInfoGUID,'Durchfluss',NEW.Durchfluss WHERE NEW.Durchfluss IS NOT NULL AND NEW.Durchfluss != '';
  DELETE FROM Metadata WHERE measurement_guid=NEW.CommonInfoGUID AND parameter='Durchfluss' AND (NEW.Durchfluss IS NULL OR NEW.Durchfluss = '');
END;

INSERT INTO Projects(id,projectName) VALUES (1,'Main project');
INSERT INTO MagHystInfo(Parameter,Value) VALUES ('DBVersion','2212'),('DBLimit','32'),('DBExtendAsk',NULL),('DBExtendAnswer',NULL);

COMMIT;
