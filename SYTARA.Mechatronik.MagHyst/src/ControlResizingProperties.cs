/*
 * Holds a control's name, location and size in one mutable record. Both constructors start with
 * location (0, 0) and size (0, 0), and the parameterless one leaves the name null.
 */
using System.Drawing;

namespace SYTARA.Mechatronik.MagHyst
{
	class ControlResizingProperties
	{
		private string		name;
		private Point		location;
		private Size		size;

		public ControlResizingProperties()
		{
			this.location	= new Point( 0, 0 );
			this.size		= new Size( 0, 0 );
		}

		public ControlResizingProperties( string name )
		{
			this.name		= name;
			this.location	= new Point( 0, 0 );
			this.size		= new Size( 0, 0 );
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public Point Location
		{
			get { return location; }
			set { location = value; }
		}

		public Size Size
		{
			get { return size; }
			set { size = value; }
		}
	}
}
