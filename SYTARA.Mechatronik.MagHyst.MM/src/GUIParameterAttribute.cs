using System;

namespace SYTARA.Mechatronik.MagHyst.MM
{
    /// <summary>
    /// GUIParameterAttribute shows, if a property should be shown on the GUI or only for debugging.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class GUIParameterAttribute : System.Attribute
    {
        /// <summary>
        /// Set by the constructor and changeable afterwards through ShowOnGUI.
        /// </summary>
        private bool showOnGUI;

        /// <summary>
        /// Initializes a new instance of the GUIParameterAttribute class with the specified result.
        /// </summary>
        public GUIParameterAttribute(bool result)
        {
            this.showOnGUI = result;
        }

        /// <summary>
        /// Represents the value being shown on the GUI or being hidden.
        /// </summary>
        public bool ShowOnGUI
        {
            get { return showOnGUI; }
            set { showOnGUI = value; }
        }

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        /// <param name="obj">The Object to compare with the current Object</param>
        public override bool Equals(object obj)
        {
            // Equality is tested against a boxed bool, not another GUIParameterAttribute. Any
            // other type, including a second attribute instance with the same flag, compares
            // unequal.
            if (obj == null || showOnGUI.GetType() != obj.GetType())
            {
                return false;
            }
            if (this.showOnGUI == (bool)obj)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
