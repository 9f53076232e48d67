/*
 * Keeps database connection entries in the user settings store as numbered key groups
 * "DB{n}Server", "DB{n}Database", "DB{n}Username" and "DB{n}Password", with each password
 * encrypted by Windows DPAPI for the current user and stored as Base64. The constructor takes the
 * settings object from the MainForm instance that ObjectFactory returns. It then moves any single
 * legacy remoteDB entry into the smallest free numbered slot. Methods that change the store save
 * it straight after. The id field holds the connection number last added or read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography;
using System.Text;
using MessageBox = System.Windows.Forms.MessageBox;

using SYTARA.Mechatronik.Functions;
using RaldeVel.RAM;

namespace SYTARA.Mechatronik.MagHyst
{
	/// <summary>
	/// List controls show ToString, so displayValue is the visible text while HiddenValue carries
	/// an integer such as a connection number.
	/// </summary>
	public class ListBoxItem
	{
		private string displayValue;
		private int hiddenValue;

		public ListBoxItem(string d, int h)
		{
			displayValue = d;
			hiddenValue = h;
		}

		public int HiddenValue
		{
			get { return hiddenValue; }
		}

		public override string ToString()
		{
			return displayValue;
		}
	}

	internal class DatabaseManager
	{
		/// <summary>
		/// Extra entropy for Protect and Unprotect of numbered entries; the same bytes must be used
		/// on both sides, or Unprotect throws a CryptographicException.
		/// </summary>
		protected static byte[] entropy = new byte[20];
		/// <summary>
		/// Used only to decrypt the legacy remoteDBPassword during migration.
		/// </summary>
		public static byte[] old_entropy = new byte[20];

		private UserSettingsStorage userSettings;

		public string server;
		public string database;
		public string username;
		public string password;
		public int id;

		public DatabaseManager()
		{
			var mainUI = ObjectFactory.CreateInstance(typeof(MainForm), "MainForm") as MainForm;
			userSettings = mainUI.userSettings;
			transferSettings();
		}

		private void transferSettings()
		{
			// userSettings von Datenbank "User" laden
			userSettings.LoadData();
			// falls remoteDBServer angelegt werden soll
			if (userSettings.Contains("remoteDBServer") && userSettings["remoteDBServer"].ToString() != "")
			{
				server = userSettings["remoteDBServer"].ToString();
				database = userSettings["remoteDBDatabase"].ToString();
				username = userSettings["remoteDBUsername"].ToString();
				// The legacy password bytes are read as ASCII, then encrypted again as UTF-8 under
				// entropy by addConnection.
				password = Encoding.ASCII.GetString(ProtectedData.Unprotect(Convert.FromBase64String(userSettings["remoteDBPassword"].ToString()), old_entropy, DataProtectionScope.CurrentUser));
				// The slot is picked before addConnection writes it, which also sets id to this
				// number.
				int freeID = getSmallestFreeID();

				// in Datenbank "User" schreiben
				addConnection(freeID);

				// als letzte DB-Verbindung ausgewählten setzen
				userSettings.Add("currentDBConnectionID", freeID);
				// Blanking the legacy server value makes the migration run once; later
				// constructions skip the block.
				userSettings.Add("remoteDBServer", "");
			}
			// userSettings in Datenbank "User" schreiben
			userSettings.Save();
		}

		internal void addConnection(int addID)
		{
			userSettings.LoadData();
			userSettings.Add("DB" + addID.ToString() + "Server", server);
			userSettings.Add("DB" + addID.ToString() + "Database", database);
			userSettings.Add("DB" + addID.ToString() + "Username", username);
			// CurrentUser scope means only the same Windows user can decrypt the stored value.
			userSettings.Add("DB" + addID.ToString() + "Password", Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(password), entropy, DataProtectionScope.CurrentUser)));
			userSettings.Save();
			id = addID;
		}

		internal int getSmallestFreeID()
		{
			// kleinste freie ID
			int freeID = 0;
			// Example: with DB0 and DB2 present, 0 is taken, 1 is free, so this returns 1 and gaps
			// left by delete are reused.
			while (userSettings.Contains("DB" + freeID.ToString() + "Server"))
				freeID++;
			return freeID;
		}

		internal void ReadConnections(Dictionary<short, DataRow> DBConnectionArray)
		{
			DataTable connectionsTable = new DataTable();
			connectionsTable.Columns.Add("Server");
			connectionsTable.Columns.Add("Database");
			connectionsTable.Columns.Add("Username");
			connectionsTable.Columns.Add("Password");

			userSettings.LoadData();
			// Every id the dictionary key type can hold is checked; ids freed by delete are skipped.
			for (short i = 0; i < short.MaxValue; i++)
			{
				// The Password column keeps the encrypted Base64 text; getDecodedPassword turns it
				// back into plain text. Dictionary.Add throws on a duplicate key, so the
				// dictionary passed in must not already hold these ids.
				if (userSettings.Contains("DB" + i.ToString() + "Server"))
				{
					DataRow newRow = connectionsTable.NewRow();
					newRow.ItemArray = new object[]{ userSettings["DB" + i.ToString() + "Server"].ToString(), userSettings["DB" + i.ToString() + "Database"].ToString(),
						userSettings["DB" + i.ToString() + "Username"].ToString(), userSettings["DB" + i.ToString() + "Password"].ToString() };
					DBConnectionArray.Add(i, newRow);
				}
			}
			connectionsTable.Dispose();
		}

		/// <summary>
		/// Decodes a crypted password with the current user
		/// </summary>
		/// <param name="encryptedPassword"></param>
		/// <returns>the decrypted password as string</returns>
		public string getDecodedPassword(string encryptedPassword)
		{
			return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(encryptedPassword), entropy, DataProtectionScope.CurrentUser));
		}

		internal void delete(int id)
		{
			userSettings.LoadData();
			// All four keys go, so getSmallestFreeID treats this number as free again.
			userSettings.Remove("DB" + id.ToString() + "Server");
			userSettings.Remove("DB" + id.ToString() + "Database");
			userSettings.Remove("DB" + id.ToString() + "Username");
			userSettings.Remove("DB" + id.ToString() + "Password");
			userSettings.Save();
		}

		internal void saveCurrentConnection(int connectionId)
		{
			// The number is stored as text, which getCurrentConnectionID parses back; the
			// connection string read afterwards is saved in a second step.
			userSettings.Add("currentDBConnectionID", connectionId.ToString());
			userSettings.Save();
			DataBase.GetCurrentConnectionString();
			userSettings.Add("ConnectionString", DataBase.ConnectionString);
			userSettings.Save();
		}

		internal void getCurrentConnectionID()
		{
			userSettings.LoadData();
			try
			{
				// For example "3" sets id to 3; text that is not a number leaves id unchanged
				// because FormatException is caught.
				id = Convert.ToInt16(userSettings["currentDBConnectionID"].ToString());
			}
			catch (FormatException) { }
		}
	}
}
