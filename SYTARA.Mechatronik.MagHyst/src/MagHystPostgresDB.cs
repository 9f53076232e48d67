/*
 * Copies projects and their measurements, read through DataBase, into a PostgreSQL schema over one
 * shared NpgsqlConnection. transferData opens the connection and creates the shared maghyst_
 * tables and server functions when maghyst_project cannot be queried. It goes on only when
 * maghyst_info holds database version 4. For each project it inserts a maghyst_project row whose
 * id becomes the name prefix of a new set of per-project tables. Each measurement then becomes a
 * tree of result rows, method and object templates with parameters, and scaled integer sample
 * arrays. The fields newProjectID, seriesOfMeasurementID and dbVersion carry state between these
 * steps, so the insert helpers work only after getDBVersion and TransferProjects have set them.
 */
using Npgsql;
using System.Collections.Generic;
using System.Data;

namespace SYTARA.Mechatronik.MagHyst
{
    partial class MagHystPostgresDB
    {
        /// <summary>
        /// Built once in the constructor; each of the four values is wrapped in single quotes
        /// inside the key=value string.
        /// </summary>
        string connectionString;
        /// <summary>
        /// The single connection used by every command in this class; transferData opens it and
        /// only close() closes it again.
        /// </summary>
        NpgsqlConnection conn;
        /// <summary>
        /// Set only by getDBVersion; createProjectTableStructure builds the per-project tables only
        /// while it is 4.
        /// </summary>
        int dbVersion;
        /// <summary>
        /// Id of the current "seriesOfMeasurement" result row; it is the parent of every procedure
        /// row inserted until the next project with measurements replaces it.
        /// </summary>
        string seriesOfMeasurementID = "";
        /// <summary>
        /// Id returned for the current maghyst_project row, used as text to form the names of all
        /// per-project tables, e.g. "12" gives "12_result".
        /// </summary>
        string newProjectID = "";

        /// <summary>
        /// Offset added to every scaled sample in insertMeasurementResults and stored as each
        /// ADC_*_offset parameter, so a sample is recovered as (stored − offset) × scale.
        /// </summary>
        int konverter = 1000000000;

        /// <summary>
        /// Only builds the connection string and the connection object; nothing is opened until
        /// connectionTest or transferData.
        /// </summary>
        public MagHystPostgresDB(string server, string database, string user, string password)
        {
            connectionString = "Host='" + server + "';Database='" + database + "';Username='" + user + "';Password='" + password + "';";
            conn = new NpgsqlConnection(connectionString);
        }

        /// <summary>
        /// Returns true when the connection opens and closes, and otherwise throws a new Exception
        /// carrying only the message of the original one, so it never returns false.
        /// </summary>
        public bool connectionTest()
        {
            try
            {
                conn.Open();
                conn.Close();
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
            return true;
        }

        /// <summary>
        /// Opens the connection and leaves it open for the caller to close with close(). The order
        /// matters: the base tables are checked first, getDBVersion runs next, and only then does
        /// TransferProjects run. getDBVersion also installs uuid-ossp and sets dbVersion, both of
        /// which the later inserts and createProjectTableStructure rely on.
        /// </summary>
        public bool transferData()
        {
            // Written into each project's "transferVersion" parameter.
            int transferFunctionVersion = 1;

            conn.Open();
            // A failed query on maghyst_project is taken to mean the base schema is missing, so it
            // is created together with its functions and default rows.
            if (!checkProjectsTables())
            {
                if (!createMagHystBaseTables())
                    return false;
            }

            // getDBVersion returns 0 both on a database error and when the dbversion row is
            // absent, so either case ends the transfer with false.
            if (getDBVersion() == 4)
                TransferProjects(transferFunctionVersion);
            else
                return false;


            return true;
        }

        /// <summary>
        /// For every project the dictionary holds, it inserts a maghyst_project row and records the
        /// returned id in newProjectID. It adds the project parameters, creates the per-project
        /// tables, and then copies the measurements. A failing statement throws out of the loop, so
        /// the projects already copied stay in the database.
        /// </summary>
        private void TransferProjects(int transferFunctionVersion)
        {
            Dictionary<short, DataRow> projects = new Dictionary<short, DataRow>();
            DataBase.ReadProjects(projects, false);                                                                             //Projekte hintereinander einlesen...

            foreach (KeyValuePair<short, DataRow> project in projects)
            {
                // parent_id 0 points at the "Mainprojekt" row that insertDefaultsinBaseTables
                // creates; the foreign key rejects this insert if that row is absent.
                NpgsqlCommand cmd = new NpgsqlCommand("INSERT INTO \"maghyst_project\"(identifier,parent_id,typ) VALUES (@identifier,0,'mainproject') RETURNING id;", conn);
                cmd.Parameters.AddWithValue("@identifier", project.Value["projectName"].ToString());
                // The RETURNING id value is converted to text here and then used as the table-name
                // prefix by every later helper.
                newProjectID = cmd.ExecuteScalar().ToString();  //Projekt anlegen...

                string creationDate = DataBase.GetProjectCreateTime(project.Key);    //Erstelldatum für Projekt holen...
                // to_timestamp with a double reads creationDate as seconds since the Unix epoch;
                // HH24 is the 24-hour clock. Each (project_id, parameter) pair may occur only once.
                cmd = new NpgsqlCommand("INSERT INTO \"maghyst_project_parameter\"(project_id,parameter,pvalue) VALUES ('" + newProjectID + "','source','modular'),('" + newProjectID + "','date',to_char(to_timestamp(CAST(@creationDate AS double precision)),'Dy Mon DD HH24:MI:SS TZ YYYY')),('" + newProjectID + "','transferVersion'," + transferFunctionVersion.ToString() + "),('" + newProjectID + "','transferDate',to_char(current_timestamp,'Dy Mon DD HH24:MI:SS TZ YYYY'));", conn);
                // Passed as a string and cast on the server, so creationDate must be text that
                // PostgreSQL can read as a number.
                cmd.Parameters.AddWithValue("@creationDate", creationDate);
                cmd.ExecuteNonQuery();                                                                                          //Projektparameter hinzufügen...

                // Must come after newProjectID is set and before any result or template insert,
                // since those target the tables created here.
                createProjectTableStructure();                                                                                  //Struktur für neues Projekt anlegen...

                // The key is a short, passed on as its decimal text, e.g. 7 becomes "7".
                TransferMeasurementsOfProject(project.Key.ToString());                                                          //Alle Messreihen für das Projekt einlesen und umspeichern...
            }
        }

        /// <summary>
        /// Measurements are grouped under one new "seriesOfMeasurement" result per project, created
        /// only when the project has at least one measurement. Each measurement is then dispatched
        /// by its Typ column. A project without measurements gets no series row, and
        /// seriesOfMeasurementID keeps the previous project's value.
        /// </summary>
        private void TransferMeasurementsOfProject(string modularProjectID)
        {
            Dictionary<System.Guid, DataRow> measurements = new Dictionary<System.Guid, DataRow>();
            DataBase.ReadMeasurementsToDictionary(measurements, modularProjectID);
            if (measurements.Count > 0)
            {
                // The parent is the "Messergebnisse" folder row that createProjectTableStructure
                // inserts into the result table.
                seriesOfMeasurementID = insertResult("00000000-0000-0000-0000-000000000000", "seriesOfMeasurement", "modular Import", System.DateTime.Now);
                insertResultParameter(seriesOfMeasurementID, "devicetype", "modular");
                foreach (KeyValuePair<System.Guid, DataRow> row in measurements)
                {
                    // Only the text "0" selects QSM; any other value, including DBNull (which
                    // prints as an empty string), takes the SRM path.
                    if (row.Value["Typ"].ToString() == "0") //QSM
                        transferQSMMeasurement(row);
                    else //SRM
                        transferSRMMeasurement(row);
                }
            }
        }

        /// <summary>
        /// Writes into the per-project _result_parameter view. Its INSTEAD OF trigger stores the
        /// parameter name as an id from maghyst_parameter in _result_parameter_data, adding the
        /// name first if it is new. The pair (result_id, parameter) is the primary key there, so
        /// writing the same name twice for one result fails.
        /// </summary>
        private void insertResultParameter(string result_id, string parameter, string pvalue)
        {
            NpgsqlCommand cmd = new NpgsqlCommand("INSERT INTO \"" + newProjectID + "_result_parameter\"(result_id,parameter,pvalue) VALUES (@result_id,@parameter,@pvalue)", conn);
            // Guid.Parse throws FormatException for text that is not a GUID, so result_id must be
            // an id returned by insertResult or another valid GUID.
            cmd.Parameters.AddWithValue("@result_id", System.Guid.Parse(result_id));
            cmd.Parameters.AddWithValue("@parameter", parameter);
            // Every comma becomes a dot, so a decimal printed as "0,01" is stored as "0.01";
            // commas in non-numeric values are replaced as well.
            cmd.Parameters.AddWithValue("@pvalue", pvalue.Replace(",", "."));
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Writes straight into _template_parameter, whose primary key is (template_id, parameter),
        /// so each parameter name can be given only once per template.
        /// </summary>
        private void insertTemplateParameter(string template_id, string parameter, string pvalue)
        {
            NpgsqlCommand cmd = new NpgsqlCommand("INSERT INTO \"" + newProjectID + "_template_parameter\"(template_id,parameter,pvalue) VALUES (@template_id,@parameter,@pvalue)", conn);
            cmd.Parameters.AddWithValue("@template_id", System.Guid.Parse(template_id));
            cmd.Parameters.AddWithValue("@parameter", parameter);
            cmd.Parameters.AddWithValue("@pvalue", pvalue.Replace(",", "."));
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Both branches transfer only a measurement that has at least one characteristic. The
        /// series branch makes its own check inside transferMultiSRMMeasurement.
        /// </summary>
        private void transferSRMMeasurement(KeyValuePair<System.Guid, DataRow> row)
        {
            // SeriesUsed is read only when it is not DBNull; Convert.ToBoolean accepts a bool, a
            // number (nonzero is true) or the text "True"/"False".
            if (!(row.Value["SeriesUsed"] is System.DBNull) && System.Convert.ToBoolean(row.Value["SeriesUsed"]))
                transferMultiSRMMeasurement(row);
            else
            {
                if (getCharacteristicsCountForMeasurement(row.Key.ToString()) > 0)
                    transferStandardSRMMeasurement(row);
            }
        }

        /// <summary>
        /// Builds the result tree procedure → sequence → (measurement, evaluation) under the
        /// current series row. It also creates a method template under the "Messmethode" folder and
        /// an object template under the "Messobjekte" folder, then fills in all four. The method
        /// template id is returned so that transferMultiSRMMeasurement can add series parameters to
        /// it. MakeDate is cast directly to DateTime, so a DBNull there throws
        /// InvalidCastException.
        /// </summary>
        private string transferStandardSRMMeasurement(KeyValuePair<System.Guid, DataRow> row)
        {
            //Objektstruktur auslesen und anlegen...
            string procedureGUID = insertResult(seriesOfMeasurementID, "procedure", row.Value["Display"].ToString(), (System.DateTime)row.Value["MakeDate"]);
            // Measurement and evaluation share the sequence row as parent; the "_seq", "_eval",
            // "_method" and "_object" suffixes keep the identifiers apart.
            string sequenceGUID = insertResult(procedureGUID, "sequence", row.Value["Display"].ToString() + "_seq", (System.DateTime)row.Value["MakeDate"]);
            string measurementGUID = insertResult(sequenceGUID, "measurement", row.Value["Display"].ToString(), (System.DateTime)row.Value["MakeDate"]);
            string evaluationGUID = insertResult(sequenceGUID, "evaluation", row.Value["Display"].ToString() + "_eval", (System.DateTime)row.Value["MakeDate"]);
            string methodTemplateID = insertTemplate("00000000-0000-0000-0000-000000000001", "method", row.Value["Display"].ToString() + "_method");
            string objectTemplateID = insertTemplate("00000000-0000-0000-0000-000000000002", "object", row.Value["Display"].ToString() + "_object");

            // SRM measurements are always described as a magneticSystem object.
            insertObjectTemplateParameter(objectTemplateID, row, "magneticSystem");
            insertSRMMethodTemplateParameter(methodTemplateID, objectTemplateID, row);
            insertSRMMeasurementParameter(measurementGUID, methodTemplateID, row);
            insertEvaluationParameter(evaluationGUID, row, "magneticSystem");
            return methodTemplateID;
        }

        /// <summary>
        /// Only ch1 and ch4 are enabled for SRM. These are the two channels whose ADC parameters
        /// and sample arrays insertSRMMeasurementParameter writes.
        /// </summary>
        private void insertSRMMethodTemplateParameter(string methodTemplateID, string objectTemplateID, KeyValuePair<System.Guid, DataRow> row)
        {
            insertTemplateParameter(methodTemplateID, "Date", row.Value["MakeDate"].ToString());
            insertTemplateParameter(methodTemplateID, "ch1", "true");
            insertTemplateParameter(methodTemplateID, "ch4", "true");
            insertTemplateParameter(methodTemplateID, "maxCurrent", row.Value["MaxCurrent"].ToString());
            insertTemplateParameter(methodTemplateID, "measurementMethod", "srm");
            insertTemplateParameter(methodTemplateID, "measurementTime", row.Value["MeasureTime"].ToString());
            insertTemplateParameter(methodTemplateID, "measurementTimeOff", row.Value["MeasureTime2"].ToString());
            // The "object" parameter is the link that the server function _getsubtemplates
            // follows, through getlatest, from a method template to its object template.
            insertTemplateParameter(methodTemplateID, "object", objectTemplateID);
            insertTemplateParameter(methodTemplateID, "samplingTime", row.Value["SamplingInterval"].ToString());
            insertTemplateParameter(methodTemplateID, "voltage", row.Value["Voltage"].ToString());
        }

        /// <summary>
        /// Writes the measurement's bookkeeping parameters, a calibration block for each channel
        /// (ch1 from "U(t)", ch4 from "I(t)"), and then the sample arrays. The same scale is used
        /// in the ADC_*_scale parameter and in the conversion of the samples, so the stored
        /// integers can be mapped back.
        /// </summary>
        private void insertSRMMeasurementParameter(string measurementGUID, string methodTemplateID, KeyValuePair<System.Guid, DataRow> row)
        {
            double U_scale=0.0;
            double I_scale=0.0;


            //Parameter einzeln Umrechnen...
            U_scale = getScale(row.Key.ToString(), "U(t)");
            I_scale = getScale(row.Key.ToString(), "I(t)");

            insertResultParameter(measurementGUID, "devicetype", "modular");
            insertResultParameter(measurementGUID, "sequence_step", "1");
            insertResultParameter(measurementGUID, "curveStartPoint_0", "0");
            insertResultParameter(measurementGUID, "curveStartPoint_1", getCurveStartPoint(row.Key.ToString(), 1).ToString());
            // A multi-step series has a start point for each further segment that holds points,
            // i.e. whose next start point lies beyond its own; each start point is queried once.
            int startPoint = getCurveStartPoint(row.Key.ToString(), 2);
            // Example: start points 400 for segment 2, 800 for 3 and 0 for 4 write
            // curveStartPoint_2 = 400; the loop then stops because 0 is not beyond 800, so
            // curveStartPoint_3 is not written.
            for (int k = 2, nextStartPoint; (nextStartPoint = getCurveStartPoint(row.Key.ToString(), k + 1)) > startPoint; k++, startPoint = nextStartPoint)
                insertResultParameter(measurementGUID, "curveStartPoint_" + k, startPoint.ToString());
            insertResultParameter(measurementGUID, "MethodTemplateID", methodTemplateID);

            insertResultParameter(measurementGUID, "ADC_ch1_scale", U_scale.ToString());                                //ADC-Parameter einzeln Umrechnen...
            // Stored as the integer konverter, the same offset that insertMeasurementResults adds
            // to every sample of this channel.
            insertResultParameter(measurementGUID, "ADC_ch1_offset", konverter.ToString());
            insertResultParameter(measurementGUID, "ADC_ch1_offset_v1", "0");
            insertResultParameter(measurementGUID, "ADC_ch1_offset_v256", "0");
            insertResultParameter(measurementGUID, "ADC_ch1_varAmp", "1");
            insertResultParameter(measurementGUID, "ADC_ch1_fixAmp", "1");
            insertResultParameter(measurementGUID, "ADC_ch1_preAmp", "1");
            insertResultParameter(measurementGUID, "ADC_ch1_shunt", "0.01");

            insertResultParameter(measurementGUID, "ADC_ch4_scale", I_scale.ToString());
            insertResultParameter(measurementGUID, "ADC_ch4_offset", konverter.ToString());
            insertResultParameter(measurementGUID, "ADC_ch4_offset_v1", "0");
            insertResultParameter(measurementGUID, "ADC_ch4_offset_v256", "0");
            insertResultParameter(measurementGUID, "ADC_ch4_varAmp", "1");
            insertResultParameter(measurementGUID, "ADC_ch4_fixAmp", "1");
            insertResultParameter(measurementGUID, "ADC_ch4_preAmp", "1");
            // Unlike ch1, whose shunt is fixed at "0.01", the ch4 shunt comes from the
            // measurement's InternalResistance column.
            insertResultParameter(measurementGUID, "ADC_ch4_shunt", row.Value["InternalResistance"].ToString());
            insertMeasurementResults(measurementGUID, row, "U(t)", "ch1", U_scale);  //ADC-Daten umrechnen und einfügen - U
            insertMeasurementResults(measurementGUID, row, "I(t)", "ch4", I_scale);  //ADC-Daten umrechnen und einfügen - I
      }

        /// <summary>
        /// As with the other SRM path, a measurement without characteristics is skipped before any
        /// row is written.
        /// </summary>
        private void transferMultiSRMMeasurement(KeyValuePair<System.Guid, DataRow> row)
        {
            // As transferStandardSRMMeasurement; the method template also keeps the steps of the
            // series (SeriesName, one step a line) and the pause between them (SeriesNumber).
            if (getCharacteristicsCountForMeasurement(row.Key.ToString()) == 0)
                return;
            string methodTemplateID = transferStandardSRMMeasurement(row);
            // CRLF is first reduced to LF, and each LF then becomes ';', e.g. "a\r\nb\nc" is
            // stored as "a;b;c".
            insertTemplateParameter(methodTemplateID, "series", row.Value["SeriesName"].ToString().Replace("\r\n", "\n").Replace('\n', ';'));
            // Option4 is stored under "seriesPause"; neither name is among the SRM method
            // parameters, so the template's primary key is not hit twice.
            insertTemplateParameter(methodTemplateID, "seriesPause", row.Value["Option4"].ToString());
        }

        /// <summary>
        /// One characteristic selects transferReferenceQSMMeasurement, and two or more select the
        /// standard path. With none, nothing is transferred.
        /// </summary>
        private void transferQSMMeasurement(KeyValuePair<System.Guid, DataRow> row)
        {
            if (getCharacteristicsCountForMeasurement(row.Key.ToString()) == 1)
                transferReferenceQSMMeasurement(row);
            else if (getCharacteristicsCountForMeasurement(row.Key.ToString()) > 1)
                transferStandardQSMMeasurement(row);
        }

        /// <summary>
        /// ChoseConnection "1" to "4" maps to the object type used by all later steps. Any other
        /// value, including DBNull, transfers nothing.
        /// </summary>
        private void transferStandardQSMMeasurement(KeyValuePair<System.Guid, DataRow> row)
        {
            string connectionType = row.Value["ChoseConnection"].ToString();
            switch (connectionType) {
                case "1":
                    transferQSMMeasurementData(row, "magneticSystem"); break;
                case "2":
                    transferQSMMeasurementData(row, "ringCore"); break;
                case "3":
                    transferQSMMeasurementData(row, "rodAdapter"); break;
                case "4":
                    transferQSMMeasurementData(row, "sheetAdapter"); break;
            }
        }

        /// <summary>
        /// Same result and template tree as transferStandardSRMMeasurement, but the object type typ
        /// steers the object parameters, the extra voltage channel and the evaluation parameters.
        /// </summary>
        private void transferQSMMeasurementData(KeyValuePair<System.Guid, DataRow> row, string typ)
        {
            //Objektstruktur auslesen und anlegen...
            string procedureGUID = insertResult(seriesOfMeasurementID, "procedure", row.Value["Display"].ToString(), (System.DateTime)row.Value["MakeDate"]);
            string sequenceGUID = insertResult(procedureGUID, "sequence", row.Value["Display"].ToString() + "_seq", (System.DateTime)row.Value["MakeDate"]);
            string measurementGUID = insertResult(sequenceGUID, "measurement", row.Value["Display"].ToString(), (System.DateTime)row.Value["MakeDate"]);
            string evaluationGUID = insertResult(sequenceGUID, "evaluation", row.Value["Display"].ToString() + "_eval", (System.DateTime)row.Value["MakeDate"]);
            string methodTemplateID = insertTemplate("00000000-0000-0000-0000-000000000001", "method", row.Value["Display"].ToString() + "_method");
            string objectTemplateID = insertTemplate("00000000-0000-0000-0000-000000000002", "object", row.Value["Display"].ToString() + "_object");

            insertObjectTemplateParameter(objectTemplateID, row, typ);
            insertQSMMethodTemplateParameter(methodTemplateID, objectTemplateID, row, typ);
            insertQSMMeasurementParameter(measurementGUID, methodTemplateID, row, typ);
            insertEvaluationParameter(evaluationGUID, row, typ);

        }

        /// <summary>
        /// Reads the samples for one filter from the first table of the DataSet and stores them as
        /// one INTEGER[] row keyed by (result_id, channel). Each sample is divided by Scale,
        /// shifted by konverter and rounded to a whole number; Math.Round with 0 digits rounds
        /// halves to even.
        /// </summary>
        private void insertMeasurementResults(string measurementGUID, KeyValuePair<System.Guid, DataRow> row, string filter, string channel, double Scale)
        {
            string result = "";
            DataSet ds = DataBase.GetYValues(row.Key.ToString(), filter);
            foreach (DataRow dr in ds.Tables[0].Rows)
                result = result + System.Math.Round(System.Convert.ToDouble(dr[0]) / Scale + konverter, 0).ToString() + ",";

            // Drops the trailing comma. With no rows the string is empty and Substring(0, -1)
            // throws ArgumentOutOfRangeException, so each filter needs at least one sample.
            string newResult = result.Substring(0, result.Length - 1);

            // The numbers are placed in the ARRAY literal as text; each must fit the integer
            // column, i.e. sample/Scale + 1000000000 must lie between −2147483648 and 2147483647.
            NpgsqlCommand cmd = new NpgsqlCommand("INSERT INTO \"" + newProjectID + "_result_value\"(result_id,channel,rvalues) VALUES (@result_id,@channel,ARRAY[" + newResult + "])", conn);
            cmd.Parameters.AddWithValue("@result_id", System.Guid.Parse(measurementGUID));
            cmd.Parameters.AddWithValue("@channel", channel);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Only a magneticSystem evaluation gets a parameter, the measured resistance; the other
        /// three types leave the evaluation row without parameters.
        /// </summary>
        private void insertEvaluationParameter(string evaluationGUID, KeyValuePair<System.Guid, DataRow> row, string type)
        {
            switch (type)
            {
                case "magneticSystem":insertResultParameter(evaluationGUID, "resistance", row.Value["MeasuredResistance"].ToString()); break;
                case "ringCore":
                    break;
                case "rodAdapter":
                    break;
                case "sheetAdapter":
                    break;
            }
        }

        /// <summary>
        /// Every object template gets Date and its type under measurementObject; the switch adds
        /// the dimensions, and an unknown type gets nothing more.
        /// </summary>
        private void insertObjectTemplateParameter(string objectTemplateID, KeyValuePair<System.Guid, DataRow> row, string type)
        {
            
            insertTemplateParameter(objectTemplateID, "Date", row.Value["MakeDate"].ToString());
            insertTemplateParameter(objectTemplateID, "measurementObject", type);
            switch (type) {
                case "magneticSystem":
                    insertTemplateParameter(objectTemplateID, "prim", row.Value["PrimaryWindingCount"].ToString());
                    insertTemplateParameter(objectTemplateID, "sec", row.Value["SecondaryWindingCount"].ToString());
                    insertTemplateParameter(objectTemplateID, "hall", row.Value["HallCoefficient"].ToString());
                    insertTemplateParameter(objectTemplateID, "innerDia", row.Value["InnerDiameter"].ToString());
                    insertTemplateParameter(objectTemplateID, "outerDia", row.Value["OuterDiameter"].ToString());
                    insertTemplateParameter(objectTemplateID, "length", row.Value["HeightOrLength"].ToString());
                    break;
                case "ringCore":
                    insertTemplateParameter(objectTemplateID, "prim", row.Value["PrimaryWindingCount"].ToString());
                    insertTemplateParameter(objectTemplateID, "sec", row.Value["SecondaryWindingCount"].ToString());
                    insertTemplateParameter(objectTemplateID, "innerDia", row.Value["InnerDiameter"].ToString());
                    insertTemplateParameter(objectTemplateID, "outerDia", row.Value["OuterDiameter"].ToString());
                    insertTemplateParameter(objectTemplateID, "height", row.Value["HeightOrLength"].ToString());
                    break;
                case "rodAdapter":
                    insertTemplateParameter(objectTemplateID, "prim", row.Value["PrimaryWindingCount"].ToString());
                    insertTemplateParameter(objectTemplateID, "sec", row.Value["SecondaryWindingCount"].ToString());
                    insertTemplateParameter(objectTemplateID, "hall", row.Value["HallCoefficient"].ToString());
                    insertTemplateParameter(objectTemplateID, "stray", row.Value["StrayFieldCoefficient"].ToString());
                    // For both adapter types the InnerDiameter and OuterDiameter columns are
                    // stored as width and height.
                    insertTemplateParameter(objectTemplateID, "width", row.Value["InnerDiameter"].ToString());
                    insertTemplateParameter(objectTemplateID, "height", row.Value["OuterDiameter"].ToString());
                    insertTemplateParameter(objectTemplateID, "length", row.Value["HeightOrLength"].ToString());
                    break;
                case "sheetAdapter":
                    insertTemplateParameter(objectTemplateID, "prim", row.Value["PrimaryWindingCount"].ToString());
                    insertTemplateParameter(objectTemplateID, "sec", row.Value["SecondaryWindingCount"].ToString());
                    insertTemplateParameter(objectTemplateID, "hall", row.Value["HallCoefficient"].ToString());
                    insertTemplateParameter(objectTemplateID, "stray", row.Value["StrayFieldCoefficient"].ToString());
                    insertTemplateParameter(objectTemplateID, "width", row.Value["InnerDiameter"].ToString());
                    insertTemplateParameter(objectTemplateID, "height", row.Value["OuterDiameter"].ToString());
                    insertTemplateParameter(objectTemplateID, "length", row.Value["HeightOrLength"].ToString());
                    break;
            }
        }

        /// <summary>
        /// The switch has to match the channel chosen in insertQSMMeasurementParameter:
        /// magneticSystem enables ch3 (and mode "singleChannel"), the other types enable ch2.
        /// </summary>
        private void insertQSMMethodTemplateParameter(string methodTemplateID, string objectTemplateID, KeyValuePair<System.Guid,DataRow> row, string type)
        {
            insertTemplateParameter(methodTemplateID, "Date", row.Value["MakeDate"].ToString());
            insertTemplateParameter(methodTemplateID, "ch1", "true");
            insertTemplateParameter(methodTemplateID, "ch4", "true");
            insertTemplateParameter(methodTemplateID, "maxCurrent", row.Value["MaxCurrent"].ToString());
            insertTemplateParameter(methodTemplateID, "minCurrent", row.Value["MinCurrent"].ToString());
            insertTemplateParameter(methodTemplateID, "measurementMethod", "qsm");
            insertTemplateParameter(methodTemplateID, "object", objectTemplateID);
            insertTemplateParameter(methodTemplateID, "samplingTime", row.Value["SamplingInterval"].ToString());
            insertTemplateParameter(methodTemplateID, "voltage", row.Value["Voltage"].ToString());

            switch (type)
            {
                case "magneticSystem":
                    insertTemplateParameter(methodTemplateID, "ch3", "true");
                    insertTemplateParameter(methodTemplateID, "mode", "singleChannel");
                    break;
                case "ringCore":
                    insertTemplateParameter(methodTemplateID, "ch2", "true");
                    break;
                case "rodAdapter":
                    insertTemplateParameter(methodTemplateID, "ch2", "true");
                    break;
                case "sheetAdapter":
                    insertTemplateParameter(methodTemplateID, "ch2", "true");
                    break;
            }
        }

        /// <summary>
        /// Returns the id that uuid_generate_v4() makes on the server, which needs the uuid-ossp
        /// extension that getDBVersion installs. A null parent_id makes Guid.Parse throw
        /// ArgumentNullException and yields a row with a NULL parent.
        /// </summary>
        private string insertTemplate(string parent_id, string typ, string identifier)
        {
            NpgsqlCommand cmd = new NpgsqlCommand("INSERT INTO \"" + newProjectID + "_template\"(id,identifier,parent_id,typ) VALUES (uuid_generate_v4(),@identifier,@parent_id,@typ) RETURNING id", conn);
            // The template identifier column is varchar(50), so longer names are cut to their
            // first 50 characters. Result identifiers (varchar(120)) are not cut.
            if(identifier.Length > 50)
                cmd.Parameters.AddWithValue("@identifier", identifier.Substring(0,50));
            else
                cmd.Parameters.AddWithValue("@identifier", identifier);
            try
            {
                cmd.Parameters.AddWithValue("@parent_id", System.Guid.Parse(parent_id));
            }
            catch(System.ArgumentNullException)
            {
                cmd.Parameters.AddWithValue("@parent_id", System.DBNull.Value);
            }
            cmd.Parameters.AddWithValue("@typ", typ);
            return cmd.ExecuteScalar().ToString();
        }

        /// <summary>
        /// Writes three calibration blocks and three sample arrays: ch1 from "U(t)", a second
        /// voltage channel chosen by type, and ch4 from "I(t)". Unlike the SRM path, exactly three
        /// curve start points (0, 1 and 2) are recorded.
        /// </summary>
        private void insertQSMMeasurementParameter(string measurementGUID, string methodTemplateID, KeyValuePair<System.Guid, DataRow> row, string type)
        {
            double U_scale = 0.0;
            double U2_scale = 0.0;
            double I_scale = 0.0;

            string UFilter = "";
            string U2Channel = "";

            switch (type) {
                // magneticSystem takes "Uind1(t)" on ch3; the three other types take "Uind2(t)" on
                // ch2. This must stay in step with insertQSMMethodTemplateParameter.
                case "magneticSystem": UFilter = "Uind1(t)"; U2Channel = "ch3"; break;
                case "ringCore": UFilter = "Uind2(t)"; U2Channel = "ch2"; break;
                case "rodAdapter": UFilter = "Uind2(t)"; U2Channel = "ch2"; break;
                case "sheetAdapter": UFilter = "Uind2(t)"; U2Channel = "ch2"; break;
            }

            //Parameter einzeln Umrechnen...
            U_scale = getScale(row.Key.ToString(), "U(t)");
            U2_scale = getScale(row.Key.ToString(), UFilter);
            I_scale = getScale(row.Key.ToString(), "I(t)");

            insertResultParameter(measurementGUID, "devicetype", "modular");
            insertResultParameter(measurementGUID, "sequence_step", "1");
            insertResultParameter(measurementGUID, "curveStartPoint_0", "0");
            insertResultParameter(measurementGUID, "curveStartPoint_1", getCurveStartPoint(row.Key.ToString(), 1).ToString());
            insertResultParameter(measurementGUID, "curveStartPoint_2", getCurveStartPoint(row.Key.ToString(), 2).ToString());
            insertResultParameter(measurementGUID, "MethodTemplateID", methodTemplateID);

            insertResultParameter(measurementGUID, "ADC_ch1_scale", U_scale.ToString());                                //ADC-Parameter einzeln Umrechnen...
            insertResultParameter(measurementGUID, "ADC_ch1_offset", konverter.ToString());
            insertResultParameter(measurementGUID, "ADC_ch1_offset_v1", "0");
            insertResultParameter(measurementGUID, "ADC_ch1_offset_v256", "0");
            insertResultParameter(measurementGUID, "ADC_ch1_varAmp", "1");
            insertResultParameter(measurementGUID, "ADC_ch1_fixAmp", "1");
            insertResultParameter(measurementGUID, "ADC_ch1_preAmp", "1");
            insertResultParameter(measurementGUID, "ADC_ch1_shunt", "0.01");

            // The parameter names are built from U2Channel, e.g. "ADC_ch3_scale" for a
            // magneticSystem.
            insertResultParameter(measurementGUID, "ADC_" + U2Channel + "_scale", U2_scale.ToString());
            insertResultParameter(measurementGUID, "ADC_" + U2Channel + "_offset", konverter.ToString());
            insertResultParameter(measurementGUID, "ADC_" + U2Channel + "_offset_v1", "0");
            insertResultParameter(measurementGUID, "ADC_" + U2Channel + "_offset_v256", "0");
            insertResultParameter(measurementGUID, "ADC_" + U2Channel + "_varAmp", "1");
            insertResultParameter(measurementGUID, "ADC_" + U2Channel + "_fixAmp", "1");
            insertResultParameter(measurementGUID, "ADC_" + U2Channel + "_preAmp", "1");
            insertResultParameter(measurementGUID, "ADC_" + U2Channel + "_shunt", "0.01");

            insertResultParameter(measurementGUID, "ADC_ch4_scale", I_scale.ToString());
            insertResultParameter(measurementGUID, "ADC_ch4_offset", konverter.ToString());
            insertResultParameter(measurementGUID, "ADC_ch4_offset_v1", "0");
            insertResultParameter(measurementGUID, "ADC_ch4_offset_v256", "0");
            insertResultParameter(measurementGUID, "ADC_ch4_varAmp", "1");
            insertResultParameter(measurementGUID, "ADC_ch4_fixAmp", "1");
            insertResultParameter(measurementGUID, "ADC_ch4_preAmp", "1");
            insertResultParameter(measurementGUID, "ADC_ch4_shunt", row.Value["InternalResistance"].ToString());


            insertMeasurementResults(measurementGUID, row, "U(t)", "ch1", U_scale);  //ADC-Daten umrechnen und einfügen - U
            insertMeasurementResults(measurementGUID, row, UFilter, U2Channel, U2_scale);  //ADC-Daten umrechnen und einfügen - U2
            insertMeasurementResults(measurementGUID, row, "I(t)", "ch4", I_scale);  //ADC-Daten umrechnen und einfügen - I
        }

        /// <summary>
        /// Passes konverter along with the measurement id and filter; the returned scale is used
        /// both as a stored parameter and as the divisor of the samples.
        /// </summary>
        private double getScale(string measurementGUID, string filter)
        {
            return DataBase.GetScale(measurementGUID, konverter, filter);
        }

        private int getCurveStartPoint(string measurementGUID, int segment)
        {
            return DataBase.GetCurveStartPoint(measurementGUID, segment);
        }

        /// <summary>
        /// Inserts one node of the result tree with a server-made id and returns that id as text. A
        /// null parent_id is stored as NULL, the same way as in insertTemplate.
        /// </summary>
        private string insertResult(string parent_id, string typ, string identifier, System.DateTime mtime)
        {
            NpgsqlCommand cmd = new NpgsqlCommand("INSERT INTO \"" + newProjectID + "_result\"(id,identifier,parent_id,typ,mtime) VALUES (uuid_generate_v4(),@identifier,@parent_id,@typ,TO_TIMESTAMP(@mtime,'MM/DD/YYYY HH24:MI:SS')) RETURNING id", conn);
            cmd.Parameters.AddWithValue("@identifier", identifier);
            try
            {
                cmd.Parameters.AddWithValue("@parent_id", System.Guid.Parse(parent_id));
            }
            catch (System.ArgumentNullException)
            {
                cmd.Parameters.AddWithValue("@parent_id", System.DBNull.Value);
            }
            cmd.Parameters.AddWithValue("@typ", typ);
            // In a .NET custom format, "/" and ":" become the current culture's separators and
            // "HH" is the 24-hour clock. The text is read back by TO_TIMESTAMP with the pattern in
            // the statement.
            cmd.Parameters.AddWithValue("@mtime", mtime.ToString("MM/dd/yyyy HH:mm:ss"));
            
            // The returned text is parsed back into a Guid whenever this row is used as a parent
            // or a parameter owner.
            return cmd.ExecuteScalar().ToString();
        }

        private int getCharacteristicsCountForMeasurement(string measurementGUID)
        {
            return DataBase.GetCharacteristicsCountForMeasurementGUID(measurementGUID);
        }

        /// <summary>
        /// Creates the tables of one project, named with the prefix newProjectID, and seeds them.
        /// Templates, results and characteristics are trees linked by parent_id with ON DELETE
        /// CASCADE, so deleting a node also deletes its subtree, its parameters and its values.
        /// Every statement throws on failure, e.g. when tables with this prefix already exist. If
        /// dbVersion is not 4, no tables are created and the later inserts of the transfer fail.
        /// </summary>
        private void createProjectTableStructure()
        {
            if (dbVersion == 4)
            {
                NpgsqlCommand cmd = new NpgsqlCommand("CREATE TABLE \"" + newProjectID + "_info\" (parameter character varying(50),pvalue character varying(50),PRIMARY KEY (parameter));", conn);
                int erg = cmd.ExecuteNonQuery();

                cmd = new NpgsqlCommand("CREATE TABLE \"" + newProjectID + "_template\" (id UUID,identifier character varying(50),replaced_by UUID,parent_id UUID,usable BOOLEAN,typ character varying(50), PRIMARY KEY (id),FOREIGN Key (replaced_by) REFERENCES \"" + newProjectID + "_template\" (id) ON DELETE CASCADE,FOREIGN Key (parent_id) REFERENCES \"" + newProjectID + "_template\" (id) ON DELETE CASCADE);", conn);
                erg = cmd.ExecuteNonQuery();

                cmd = new NpgsqlCommand("CREATE TABLE \"" + newProjectID + "_template_parameter\"(template_id UUID,parameter character varying(50),pvalue character varying(300),PRIMARY KEY (template_id,parameter),FOREIGN Key (template_id) REFERENCES \"" + newProjectID + "_template\" (id) ON DELETE CASCADE);", conn);
                erg = cmd.ExecuteNonQuery();

                cmd = new NpgsqlCommand("CREATE TABLE \"" + newProjectID + "_result\" (id UUID NOT NULL,identifier character varying(120),parent_id UUID,typ character varying(50),mtime timestamp with time zone,PRIMARY KEY (id),FOREIGN Key (parent_id) REFERENCES \"" + newProjectID + "_result\" (id) ON DELETE CASCADE);", conn);
                erg = cmd.ExecuteNonQuery();

                // Parameter names are kept as ids into the shared maghyst_parameter table, so each
                // name is stored only once for all projects.
                cmd = new NpgsqlCommand("CREATE TABLE \"" + newProjectID + "_result_parameter_data\" (result_id UUID,parameter INT,pvalue character varying(300),PRIMARY KEY (result_id,parameter),FOREIGN Key (result_id) REFERENCES \"" + newProjectID + "_result\" (id) ON DELETE CASCADE,FOREIGN Key (parameter) REFERENCES \"maghyst_parameter\" (id) ON DELETE CASCADE);", conn);
                erg = cmd.ExecuteNonQuery();

                // Readers and writers use this view, which resolves the ids back to names; inserts
                // into it are handled by the trigger created last in this method.
                cmd = new NpgsqlCommand("CREATE VIEW \"" + newProjectID + "_result_parameter\" AS SELECT result_id,parametername AS parameter,pvalue FROM \"" + newProjectID + "_result_parameter_data\" LEFT JOIN \"maghyst_parameter\" ON parameter=id;", conn);
                erg = cmd.ExecuteNonQuery();

                cmd = new NpgsqlCommand("CREATE TABLE \"" + newProjectID + "_result_value\" (result_id UUID NOT NULL,channel character varying(4),rvalues INTEGER[], PRIMARY KEY (result_id,channel),FOREIGN Key (result_id) REFERENCES \"" + newProjectID + "_result\" (id) ON DELETE CASCADE);", conn);
                erg = cmd.ExecuteNonQuery();

                cmd = new NpgsqlCommand("CREATE TABLE \"" + newProjectID + "_characteristic\" (id UUID,identifier character varying(120),parent_id UUID,typ character varying(50), PRIMARY KEY (id),FOREIGN Key (parent_id) REFERENCES \"" + newProjectID + "_characteristic\" (id) ON DELETE CASCADE);", conn);
                erg = cmd.ExecuteNonQuery();

                cmd = new NpgsqlCommand("CREATE TABLE \"" + newProjectID + "_characteristic_parameter\" (characteristic_id UUID,parameter character varying(50),pvalue character varying(300),PRIMARY KEY (characteristic_id,parameter),FOREIGN Key (characteristic_id) REFERENCES \"" + newProjectID + "_characteristic\" (id) ON DELETE CASCADE);", conn);
                erg = cmd.ExecuteNonQuery();

                cmd = new NpgsqlCommand("CREATE TABLE \"" + newProjectID + "_characteristic_value\" (characteristic_id UUID NOT NULL,channel character varying(4),cvalues INTEGER[],PRIMARY KEY (characteristic_id,channel),FOREIGN Key (characteristic_id) REFERENCES \"" + newProjectID + "_characteristic\" (id) ON DELETE CASCADE);", conn);
                erg = cmd.ExecuteNonQuery();

                cmd = new NpgsqlCommand("CREATE INDEX ON \"" + newProjectID + "_result\" (parent_id);", conn);
                erg = cmd.ExecuteNonQuery();
                cmd = new NpgsqlCommand("CREATE INDEX ON \"" + newProjectID + "_result\" (id);", conn);
                erg = cmd.ExecuteNonQuery();
                cmd = new NpgsqlCommand("CREATE INDEX ON \"" + newProjectID + "_result\" (mtime);", conn);
                erg = cmd.ExecuteNonQuery();
                cmd = new NpgsqlCommand("CREATE INDEX ON \"" + newProjectID + "_result\" (identifier);", conn);
                erg = cmd.ExecuteNonQuery();
                cmd = new NpgsqlCommand("CREATE INDEX ON \"" + newProjectID + "_result_parameter_data\" (result_id);", conn);
                erg = cmd.ExecuteNonQuery();
                cmd = new NpgsqlCommand("CREATE INDEX ON \"" + newProjectID + "_result_value\" (result_id);", conn);
                erg = cmd.ExecuteNonQuery();

                cmd = new NpgsqlCommand("INSERT INTO \"" + newProjectID + "_info\"(parameter,pvalue) VALUES ('dbversion','4');", conn);
                erg = cmd.ExecuteNonQuery();

                // Seeds the template folders: a root "Templates" without a parent and five
                // subfolders under it. insertTemplate uses the ids ending in 1 and 2 as parents
                // for method and object templates.
                cmd = new NpgsqlCommand("INSERT INTO \"" + newProjectID + "_template\"(id,identifier,typ) VALUES ('00000000-0000-0000-0000-000000000000'::UUID,'Templates','folder');", conn);
                erg = cmd.ExecuteNonQuery();

                cmd = new NpgsqlCommand("INSERT INTO \"" + newProjectID + "_template\"(id,identifier,typ,parent_id) VALUES ('00000000-0000-0000-0000-000000000001'::UUID,'Messmethode','folder','00000000-0000-0000-0000-000000000000'::UUID),('00000000-0000-0000-0000-000000000002'::UUID,'Messobjekte','folder','00000000-0000-0000-0000-000000000000'::UUID),('00000000-0000-0000-0000-000000000003'::UUID,'Messobjekttypen','folder','00000000-0000-0000-0000-000000000000'::UUID),('00000000-0000-0000-0000-000000000004'::UUID,'Sequenzen','folder','00000000-0000-0000-0000-000000000000'::UUID),('00000000-0000-0000-0000-000000000005'::UUID,'Auswertungen','folder','00000000-0000-0000-0000-000000000000'::UUID);", conn);
                erg = cmd.ExecuteNonQuery();

                // Root folder of the result tree, under which TransferMeasurementsOfProject hangs
                // each series.
                cmd = new NpgsqlCommand("INSERT INTO \"" + newProjectID + "_result\"(id,identifier,typ) VALUES ('00000000-0000-0000-0000-000000000000'::UUID,'Messergebnisse','folder');", conn);
                erg = cmd.ExecuteNonQuery();

                cmd = new NpgsqlCommand("INSERT INTO \"" + newProjectID + "_characteristic\"(id,identifier,typ) VALUES ('00000000-0000-0000-0000-000000000000'::UUID,'Kennlinien','folder');", conn);
                erg = cmd.ExecuteNonQuery();

                // Has to run after the view exists; _insert_result_parameter() comes from
                // createMagHystFunctions, so on a database where it is missing this statement
                // throws.
                cmd = new NpgsqlCommand("CREATE TRIGGER \"" + newProjectID + "_insert_result_parameter\" INSTEAD OF INSERT on \"" + newProjectID + "_result_parameter\" FOR EACH ROW EXECUTE PROCEDURE _insert_result_parameter();", conn);
                erg = cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Installs uuid-ossp first, because every uuid_generate_v4() call in the inserts depends
        /// on it. The version is then read from maghyst_info. A missing row gives a null scalar,
        /// which Convert.ToInt16 turns into 0, and an NpgsqlException also yields 0. A non-numeric
        /// value throws FormatException instead.
        /// </summary>
        private int getDBVersion()
        {
            try
            {
                NpgsqlCommand cmd = new NpgsqlCommand("CREATE EXTENSION IF NOT EXISTS \"uuid-ossp\"", conn);
                int ergebnis = cmd.ExecuteNonQuery();

                cmd = new NpgsqlCommand("SELECT pvalue FROM maghyst_info WHERE parameter='dbversion'", conn);
                dbVersion = System.Convert.ToInt16(cmd.ExecuteScalar());
                return dbVersion;
            }
            catch (NpgsqlException)
            {
                return 0;
            }
        }
        /// <summary>
        /// Adds the 'maghyst' marker, the 'dbversion' = '4' row and the project row with id 0, each
        /// only if its select finds nothing, so repeated calls add no duplicates. Errors are shown
        /// in a message box and not passed on, so createMagHystBaseTables still reports success.
        /// </summary>
        private void insertDefaultsinBaseTables()
        {
            try
            {
                //Default-Werte in Infotabelle eintragen...
                NpgsqlCommand cmd = new NpgsqlCommand("SELECT pvalue FROM \"maghyst_info\" WHERE parameter='maghyst';", conn);
                object pvalue = cmd.ExecuteScalar();
                if (pvalue == null)
                {
                    cmd = new NpgsqlCommand("INSERT INTO \"maghyst_info\"(parameter,pvalue) VALUES ('maghyst','maghyst');", conn);          //Markierung für MagHyst...
                    pvalue = cmd.ExecuteNonQuery();
                }

                cmd = new NpgsqlCommand("SELECT pvalue FROM \"maghyst_info\" WHERE parameter='dbversion';", conn);
                pvalue = cmd.ExecuteScalar();
                if (pvalue == null)
                {
                    cmd = new NpgsqlCommand("INSERT INTO \"maghyst_info\"(parameter,pvalue) VALUES ('dbversion','4');", conn);            //Aktuelle Datenbankversion
                    pvalue = cmd.ExecuteNonQuery();
                }

                // id 0 is set explicitly because maghyst_project_id_seq starts at 1; this row is
                // the parent_id of every project that TransferProjects inserts.
                cmd = new NpgsqlCommand("SELECT * FROM \"maghyst_project\" WHERE id=0;", conn);
                pvalue = cmd.ExecuteScalar();
                if (pvalue == null)
                {
                    cmd = new NpgsqlCommand("INSERT INTO \"maghyst_project\"(id,identifier,typ) VALUES (0,'Mainprojekt','folder');", conn);
                    pvalue = cmd.ExecuteNonQuery();
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Every statement uses IF NOT EXISTS, so running it on a partly built schema only adds
        /// what is missing. The functions are created before the defaults are inserted. Any
        /// exception is shown in a message box and turned into false, which stops transferData.
        /// </summary>
        private bool createMagHystBaseTables()
        {
            try
            {
                //Allgemeinen Infotabelle anlegen...
                NpgsqlCommand cmd = new NpgsqlCommand("CREATE TABLE IF NOT EXISTS maghyst_info (parameter character varying(50),pvalue character varying(50),PRIMARY KEY (parameter));", conn);
                int erg = cmd.ExecuteNonQuery();
                cmd = new NpgsqlCommand("CREATE SEQUENCE IF NOT EXISTS maghyst_parameter_id_seq INCREMENT 1 MINVALUE 1 START 1;", conn);
                erg = cmd.ExecuteNonQuery();

                //Allgemeine Parametertabelle anlegen...
                cmd = new NpgsqlCommand("CREATE TABLE IF NOT EXISTS maghyst_parameter (id INT DEFAULT NEXTVAL('maghyst_parameter_id_seq'), parametername character varying(50),PRIMARY KEY (id));", conn);
                erg = cmd.ExecuteNonQuery();

                //Subprojektenkategorie...
                cmd = new NpgsqlCommand("CREATE SEQUENCE IF NOT EXISTS maghyst_project_id_seq INCREMENT 1 MINVALUE 0 MAXVALUE 99999 START 1;", conn);
                erg = cmd.ExecuteNonQuery();
                //Subprojektentabelle anlegen...
                cmd = new NpgsqlCommand("CREATE TABLE IF NOT EXISTS maghyst_project (id INT DEFAULT NEXTVAL('maghyst_project_id_seq'), identifier character varying(50),parent_id integer,typ character varying(50),PRIMARY KEY (id),FOREIGN KEY (parent_id) REFERENCES maghyst_project (id) ON DELETE CASCADE);", conn);
                erg = cmd.ExecuteNonQuery();

                //Allgemeinen Projektparameter anlegen...
                cmd = new NpgsqlCommand("CREATE TABLE IF NOT EXISTS maghyst_project_parameter(project_id integer,parameter character varying(50),pvalue character varying(300),PRIMARY KEY (project_id,parameter),FOREIGN KEY (project_id) REFERENCES maghyst_project (id) ON DELETE CASCADE);", conn);
                erg = cmd.ExecuteNonQuery();

                cmd = new NpgsqlCommand("CREATE INDEX IF NOT EXISTS maghyst_parameter_parametername_idx ON \"maghyst_parameter\" (parametername);", conn);
                erg = cmd.ExecuteNonQuery();

                //Datenbankfunktionen erstellen...
                createMagHystFunctions();

                //Default-Settings eintragen...
                insertDefaultsinBaseTables();

            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates four server functions with CREATE OR REPLACE. getlatest follows replaced_by from
        /// template to template until it reaches one with no replacement, and returns that id.
        /// _getsubtemplates lists the templates linked through parameters named "object" or ending
        /// in "sequence", "method" or "evaluation", and recurses into each "&lt;n&gt;sequence" with
        /// n as its sequence number. getorderedsubtemplates returns that list sorted by sequence
        /// and part number.
        /// </summary>
        private void createMagHystFunctions()
        {
            //getlatest-Funktion erstellen...
            NpgsqlCommand cmd = new NpgsqlCommand("CREATE OR REPLACE FUNCTION getlatest(projectid int, templateid uuid) RETURNS uuid AS $$ DECLARE var_id UUID; var_replaced_by UUID; BEGIN EXECUTE 'SELECT id, replaced_by FROM \"' || $1 || '_template\" WHERE id=''' || $2 || '''' INTO var_id, var_replaced_by; IF var_replaced_by IS NULL THEN RETURN var_id; ELSE RETURN getLatest(projectid,var_replaced_by); END IF; END;$$ LANGUAGE plpgsql;", conn);
            int erg = cmd.ExecuteNonQuery();

            //_getsubtemplates erstellen...
            cmd = new NpgsqlCommand("CREATE OR REPLACE FUNCTION _getsubtemplates(projectid int, templateid uuid, startlevel integer) RETURNS TABLE(parameter character varying, id uuid, sequenceno integer, partno integer) AS $$ DECLARE var_parameter varchar(50); var_pvalue varchar(50); var_sequenceNo INT := startlevel; var_part INT := 0; var_entry REFCURSOR; BEGIN OPEN var_entry FOR EXECUTE 'SELECT parameter, getLatest(''' || projectid ||''',pvalue::UUID) FROM \"' || projectid || '_template_parameter\" WHERE template_id=''' || templateid || ''' AND (parameter=''object'' OR right(parameter,8)=''sequence'' OR right(parameter,6)=''method'' OR right(parameter,10)=''evaluation'')'; LOOP FETCH var_entry INTO var_parameter,var_pvalue; EXIT WHEN NOT FOUND; IF right(var_parameter,8)='sequence' THEN var_sequenceNo = trim(trailing 'sequence' from var_parameter)::INT; RETURN QUERY SELECT var_parameter,var_pvalue::UUID,var_sequenceNo,var_part UNION SELECT * FROM _getSubTemplates(projectid,var_pvalue::UUID, var_sequenceNo); ELSE IF var_parameter='object' THEN var_sequenceNo = 0; END IF; IF right(var_parameter,6)='method' THEN  var_part = trim(trailing 'method' from var_parameter)::INT; END IF; IF right(var_parameter,10)='evaluation' THEN  var_part = trim(trailing 'evaluation' from var_parameter)::INT; END IF; RETURN QUERY SELECT var_parameter,var_pvalue::UUID,var_sequenceNo,var_part; END IF; END LOOP; CLOSE var_entry; RETURN; END; $$ LANGUAGE plpgsql;", conn);
            erg = cmd.ExecuteNonQuery();

            cmd = new NpgsqlCommand("CREATE OR REPLACE FUNCTION getorderedsubtemplates(projectid int, templateid uuid) RETURNS TABLE(templatename character varying, id uuid) AS $$ DECLARE var_parameter VARCHAR; var_pvalue UUID; var_entry REFCURSOR; BEGIN OPEN var_entry FOR EXECUTE 'select parameter,id FROM _getSubTemplates(''' || projectid  ||''',getlatest(''' || projectid || ''',''' || templateid ||'''),0) ORDER BY (sequenceno,partno);'; LOOP FETCH var_entry INTO var_parameter,var_pvalue; EXIT WHEN NOT FOUND; RETURN QUERY SELECT var_parameter,var_pvalue; END LOOP; CLOSE var_entry; RETURN; END; $$ LANGUAGE plpgsql;", conn);
            erg = cmd.ExecuteNonQuery();

            // Trigger body for the per-project _result_parameter view. LEFT(TG_TABLE_NAME, -17)
            // drops the 17 characters of "_result_parameter", e.g. "12_result_parameter" gives
            // "12_result_parameter_data". An unknown name leaves var_id NULL, so the ELSE branch
            // adds it to maghyst_parameter and uses LASTVAL() as its id.
            cmd = new NpgsqlCommand("CREATE OR REPLACE FUNCTION _insert_result_parameter() RETURNS trigger AS $$ DECLARE var_id INT; var_data REFCURSOR; BEGIN OPEN var_data FOR EXECUTE 'SELECT id FROM \"maghyst_parameter\" WHERE parametername=' || quote_literal(NEW.parameter); FETCH var_data INTO var_id; IF (var_id > 0) THEN EXECUTE 'INSERT INTO ' || quote_ident(LEFT(TG_TABLE_NAME,-17) || '_result_parameter_data') || '(result_id,parameter,pvalue) VALUES (' || quote_literal(NEW.result_id) || ',' || var_id || ',' || quote_literal(NEW.pvalue) || ')'; ELSE EXECUTE 'INSERT INTO \"maghyst_parameter\"(parametername) VALUES (' || quote_literal(NEW.parameter) || ')'; EXECUTE 'INSERT INTO ' || quote_ident(LEFT(TG_TABLE_NAME,-17) || '_result_parameter_data') || '(result_id,parameter,pvalue) VALUES (' || quote_literal(NEW.result_id) || ',' || LASTVAL() || ',' || quote_literal(NEW.pvalue) || ')'; END IF; RETURN NEW; END;$$ LANGUAGE plpgsql;", conn);
            erg = cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Returns false whenever querying maghyst_project throws an NpgsqlException, such as when
        /// the table does not exist; the value read is not used.
        /// </summary>
        private bool checkProjectsTables()
        {
            try
            {
                NpgsqlCommand cmd = new NpgsqlCommand("SELECT 1 FROM maghyst_project", conn);
                object pvalue = cmd.ExecuteScalar();
                
            }
            catch (NpgsqlException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Closes the connection that transferData opened and left open.
        /// </summary>
        internal void close()
        {
            conn.Close();
        }
    }
}
