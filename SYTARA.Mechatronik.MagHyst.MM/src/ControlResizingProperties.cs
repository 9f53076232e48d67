/*
 * Holds a name with a location and size, both starting at zero. It is a mutable holder with no
 * logic of its own.
 */
using System.Drawing;

namespace SYTARA.Mechatronik.MagHyst.MM
{
    class ControlResizingProperties
    {
        private string name;
        private Point location;   // controllocation
        private Size size;        // controlsize

        public ControlResizingProperties()
        {
            location = new Point(0, 0);   // controllocation
            size = new Size(0, 0);;        // controlsize
        }
        /// <summary>
        /// Sets only the name. Location and size start at zero, as in the parameterless
        /// constructor, which leaves name null.
        /// </summary>
        public ControlResizingProperties(string name)
        {
            this.name = name;
            location = new Point(0, 0);   // controllocation
            size = new Size(0,0);;        // controlsize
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
