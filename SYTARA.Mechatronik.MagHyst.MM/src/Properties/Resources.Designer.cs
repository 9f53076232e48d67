namespace SYTARA.Mechatronik.MagHyst.MM.Properties
{
    /// <summary>
    /// Strongly typed access to the pictures in Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("SYTARA.Mechatronik.MagHyst.MM.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap Blech2
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Blech2"); }
        }

        internal static global::System.Drawing.Bitmap diodenblock
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("diodenblock"); }
        }

        internal static global::System.Drawing.Bitmap Ring2
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Ring2"); }
        }

        internal static global::System.Drawing.Bitmap Stab2
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Stab2"); }
        }
    }
}
