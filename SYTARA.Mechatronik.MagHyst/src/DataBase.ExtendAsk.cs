using Microsoft.Data.SqlClient;

namespace SYTARA.Mechatronik.MagHyst
{
    internal partial class DataBase
    {
        /// <summary>
        /// This method stores today's date as the answer to the database "extend ask".
        /// </summary>
        internal static void SetExtendAskAnswer()
        {
            SqlConnection myConnection = new SqlConnection(ConnectionString);
            // The date comes from the database server's clock, not this machine's, and is stored
            // as yyyy-MM-dd text.
            SqlCommand myCommand = new SqlCommand()
            {
                Connection = myConnection,
                CommandText = "UPDATE MagHystInfo SET Value=FORMAT(GETDATE(),'yyyy-MM-dd') WHERE Parameter='DBExtendAsk'"
            };
            myCommand.Connection.Open();
            // If no DBExtendAsk row exists, nothing is stored and no error is raised.
            myCommand.ExecuteNonQuery();
            myCommand.Connection.Close();
            myCommand.Dispose();
            myConnection.Dispose();
        }

    } // class DataBase

} // namespace
