/*
 * Transfers a reference curve from the SQL Server tables into the PostgreSQL tables of the target
 * project, whose table names start with newProjectID. The curve's characteristic row is inserted
 * first with a generated uuid. Descriptive parameters and the x and y channels are then stored
 * against that id through the two helpers. Samples are stored as integers: each is divided by its
 * channel scale and shifted by konverter. The scale and offset are saved as parameters so the
 * stored integers can be turned back into values.
 */
using Npgsql;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace SYTARA.Mechatronik.MagHyst
{
    partial class MagHystPostgresDB
    {
        /// <summary>
        /// A QSM measurement with a single curve is a reference curve (see ReferenceImportForm).
        /// It goes below the 'Kennlinien' root of the project's characteristic tables: one row,
        /// its parameters, and the x and y samples scaled and offset like the result samples.
        /// </summary>
        private void transferReferenceQSMMeasurement(KeyValuePair<System.Guid, DataRow> row)
        {
            // Only the first Characteristic row of the measurement is used. Indexing [0] throws
            // when there is none.
            DataRow characteristic = DataBase.ReadRows("Characteristic", "ModuleGUID", row.Key.ToString())[0];
            List<DataRow> points = DataBase.ReadRows("Charts", "ChartsGUID", characteristic["CharacteristicGUID"].ToString())
                .Cast<DataRow>().OrderBy(p => System.Convert.ToInt32(p["Counter"])).ToList();

            NpgsqlCommand cmd = new NpgsqlCommand("INSERT INTO \"" + newProjectID + "_characteristic\"(id,identifier,parent_id,typ) VALUES (uuid_generate_v4(),@identifier,@parent_id,@typ) RETURNING id", conn);
            cmd.Parameters.AddWithValue("@identifier", row.Value["Display"].ToString());
            cmd.Parameters.AddWithValue("@parent_id", System.Guid.Empty);
            cmd.Parameters.AddWithValue("@typ", "reference");
            // RETURNING id hands back the uuid that uuid_generate_v4 produced for the new row.
            string characteristicID = cmd.ExecuteScalar().ToString();

            // Each scale maps the largest absolute sample onto konverter, so stored values span 0
            // to twice konverter. Example: if konverter were 1000 and the largest |x| were 2.5,
            // xScale would be 0.0025. Then x = −2.5 stores round(−1000 + 1000) = 0, and x = 2.5
            // stores 2000.
            double xScale = points.Max(p => System.Math.Abs(System.Convert.ToDouble(p["xValue"]))) / konverter;
            double yScale = points.Max(p => System.Math.Abs(System.Convert.ToDouble(p["yValue"]))) / konverter;

            insertCharacteristicParameter(characteristicID, "Date", row.Value["MakeDate"].ToString());
            insertCharacteristicParameter(characteristicID, "devicetype", "modular");
            insertCharacteristicParameter(characteristicID, "characteristic", characteristic["Display"].ToString());
            insertCharacteristicParameter(characteristicID, "titleX", characteristic["TitleX"].ToString());
            insertCharacteristicParameter(characteristicID, "titleY", characteristic["TitleY"].ToString());
            insertCharacteristicParameter(characteristicID, "x_scale", xScale.ToString());
            insertCharacteristicParameter(characteristicID, "x_offset", konverter.ToString());
            insertCharacteristicParameter(characteristicID, "y_scale", yScale.ToString());
            insertCharacteristicParameter(characteristicID, "y_offset", konverter.ToString());

            insertCharacteristicValues(characteristicID, "x", points.Select(p => System.Convert.ToDouble(p["xValue"])), xScale);
            insertCharacteristicValues(characteristicID, "y", points.Select(p => System.Convert.ToDouble(p["yValue"])), yScale);
        }

        private void insertCharacteristicParameter(string characteristic_id, string parameter, string pvalue)
        {
            NpgsqlCommand cmd = new NpgsqlCommand("INSERT INTO \"" + newProjectID + "_characteristic_parameter\"(characteristic_id,parameter,pvalue) VALUES (@characteristic_id,@parameter,@pvalue)", conn);
            cmd.Parameters.AddWithValue("@characteristic_id", System.Guid.Parse(characteristic_id));
            cmd.Parameters.AddWithValue("@parameter", parameter);
            // Commas are replaced with dots so numbers formatted under a decimal-comma culture
            // read the same everywhere.
            cmd.Parameters.AddWithValue("@pvalue", pvalue.Replace(",", "."));
            cmd.ExecuteNonQuery();
        }

        private void insertCharacteristicValues(string characteristic_id, string channel, IEnumerable<double> values, double scale)
        {
            NpgsqlCommand cmd = new NpgsqlCommand("INSERT INTO \"" + newProjectID + "_characteristic_value\"(characteristic_id,channel,cvalues) VALUES (@characteristic_id,@channel,@cvalues)", conn);
            cmd.Parameters.AddWithValue("@characteristic_id", System.Guid.Parse(characteristic_id));
            cmd.Parameters.AddWithValue("@channel", channel);
            // Every sample is rounded to a whole number and sent as one integer array, in Counter
            // order.
            cmd.Parameters.AddWithValue("@cvalues", values.Select(v => (int)System.Math.Round(v / scale + konverter, 0)).ToArray());
            cmd.ExecuteNonQuery();
        }
    }
}
