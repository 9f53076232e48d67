using System;
using System.Runtime.Serialization;
using System.Diagnostics;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;

namespace SYTARA.Mechatronik.Controls
{
	/// <summary>
	/// Both the series and the source data are stored as object, so each must be serializable
	/// itself, or serializing the whole payload fails.
	/// </summary>
	[Serializable()]
	public class DragAndDropObject : ISerializable
	{
		private int applicationID;
		private Guid chartID;
		private DataFormats.Format format;
		private object series;
		private string description;
		private object originalData;

		public DragAndDropObject()
		{
			Process p=Process.GetCurrentProcess();

			// Stores the id of the creating process so that a drop target can compare it with its
			// own.
			this.applicationID=p.Id;
			// GetFormat registers the name if it is new, so every process that uses the full type
			// name gets the same clipboard format.
			this.format=DataFormats.GetFormat(typeof(DragAndDropObject).FullName);
		}

		/// <summary>
		/// Die Id der Anwendung
		/// </summary>
		public int ApplicationID
		{
			get { return applicationID; }
		}

		/// <summary>
		/// Die Id des Charts, das die Serie enthält.
		/// </summary>
		public Guid ChartID
		{
			get { return chartID;  }
			set { chartID = value; }
		}

		/// <summary>
		/// Diese Format, das auf die Zwischenablage gelegt werden soll
		/// </summary>
		public DataFormats.Format Format
		{
			get { return format; }
		}

		/// <summary>
		/// Die gedraggte Serie
		/// </summary>
		public object Series
		{
			get { return series;  }
			set { series = value; }
		}

		/// <summary>
		/// Die Quelldaten, aus der das Serienobjekt erzeugt wurde
		/// </summary>
		public object OriginalData
		{
			get { return originalData;  }
			set { originalData = value; }
		}
		
		/// <summary>
		/// Beschreibung, die angezeigt wird, während der Benutzer draggt.
		/// </summary>
		public string Description
		{
			get { return description;  }
			set { description = value; }
		}

		#region ISerializable-Member

		protected DragAndDropObject(SerializationInfo info, StreamingContext context)
		{
			// These key names must match the ones written in GetObjectData.
			applicationID = (int)     info.GetValue("applicationID", typeof(int));
			chartID       = (Guid)    info.GetValue("chartID", typeof(Guid));
			series        = info.GetValue("series", typeof(object));
			originalData  = info.GetValue("originalData", typeof(object));
			description   = (string)  info.GetValue("description", typeof(string));
		}

		[SecurityPermission(SecurityAction.Demand,SerializationFormatter=true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// This version number goes with the other values, so any key added later needs a
			// matching read here and in the constructor.
			info.AddValue("version", 1);
			info.AddValue("applicationID", applicationID);
			info.AddValue("chartID",       chartID);
			info.AddValue("series",        series);
			info.AddValue("originalData",  originalData);
			info.AddValue("description",   description);
		}

		#endregion
	}
}
