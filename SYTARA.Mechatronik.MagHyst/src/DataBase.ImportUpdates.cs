/*
 * Rewrites tables from an exported database before they are imported, according to the export's
 * version number. Each method first returns without changes when the export is newer than
 * DBVersion. Only the characteristic table is changed: for exports older than version 2112, old
 * long German display labels become short symbolic names, and each renamed row's Title is set to
 * match.
 */
using System;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Windows.Forms;
using System.Data.Common;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;
using Npgsql;

namespace SYTARA.Mechatronik.MagHyst
{
    internal partial class DataBase
    {
        private static void UpdateCharacteristics2Import(Int32 exportDBVersion, ref System.Data.DataTable characteristic2)
        {
            // Exports newer than DBVersion are left untouched; an export at or below DBVersion
            // goes on to the version-specific steps.
            if (exportDBVersion > DBVersion) return;
            // Only exports before version 2112 get labels renamed; for example, 2111 is rewritten
            // while 2112 is not.
            if (exportDBVersion < 2112)
            {
                // Rows are changed in place in the passed table, and a row whose Display matches
                // no branch keeps both its Display and its Title.
                foreach (DataRow rChar2 in characteristic2.Rows)
                {
                    // Display is compared through ToString, so a DBNull Display matches no branch
                    // and that row is left alone.
                    if (rChar2["Display"].ToString() == "Ψ(i)" || rChar2["Display"].ToString() == "Psi(i)-Kennlinie")
                    {
                        rChar2["Display"] = "Psi(i)";
                        // Title is copied from the new Display value, so both columns hold the
                        // same short label for every renamed row.
                        rChar2["Title"] = rChar2["Display"];
                    }
                    else if (rChar2["Display"].ToString() == "Feldstärke A/m(t)-Kennlinie")
                    {
                        rChar2["Display"] = "H(t)";
                        rChar2["Title"] = rChar2["Display"];
                    }
                    else if (rChar2["Display"].ToString() == "B(H)-Kennlinie")
                    {
                        rChar2["Display"] = "B(H)";
                        rChar2["Title"] = rChar2["Display"];
                    }
                    else if (rChar2["Display"].ToString() == "Phi(Theta)-Kennlinie")
                    {
                        rChar2["Display"] = "Phi(Theta)";
                        rChar2["Title"] = rChar2["Display"];
                    }
                    else if (rChar2["Display"].ToString() == "Sekundärspannung U(t)-Kennlinie")
                    {
                        rChar2["Display"] = "Uind2(t)";
                        rChar2["Title"] = rChar2["Display"];
                    }
                    else if (rChar2["Display"].ToString() == "Uind(t)" ||
                             rChar2["Display"].ToString() == "Primärspannung (Gegenkopplung) U(t)-Kennlinie")
                    {
                        rChar2["Display"] = "Uind1(t)";
                        rChar2["Title"] = rChar2["Display"];
                    }
                    else if (rChar2["Display"].ToString() == "Ausgangsspannung U(t)-Kennlinie")
                    {
                        rChar2["Display"] = "U(t)";
                        rChar2["Title"] = rChar2["Display"];
                    }
                    else if (rChar2["Display"].ToString() == "I(t)-Kennlinie")
                    {
                        rChar2["Display"] = "I(t)";
                        rChar2["Title"] = rChar2["Display"];
                    }
                }
            }
        }

        private static void UpdateCharts2Import(Int32 exportDBVersion, ref System.Data.DataTable charts2)
        {
            if (exportDBVersion > DBVersion) return;
        }

        private static void UpdateMetaDataImport(Int32 exportDBVersion, ref System.Data.DataTable metadata)
        {
            if (exportDBVersion > DBVersion) return;
        }

        private static void UpdateMeasurementImport(Int32 exportDBVersion, ref System.Data.DataTable measurements)
        {
            if (exportDBVersion > DBVersion) return;
        }
    }
}
