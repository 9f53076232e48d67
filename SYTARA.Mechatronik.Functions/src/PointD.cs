namespace SYTARA.Mechatronik.Functions
{
    /// <summary>
    /// Mutable two-coordinate point with value equality. Changing X or Y after the point is used as
    /// a hash key changes its hash.
    /// </summary>
    public class PointD
    {
        private double _x;
        private double _y;

        public PointD(double X, double Y)
        {
            // Initialize the object
            _x = X;
            _y = Y;
        }

        public double X
        {
            get
            {
                return _x;
            }
            set
            {
                // Assign value
                _x = value;
            }
        }

        public double Y
        {
            get
            {
                return _y;
            }
            set
            {
                // Assign value
                _y = value;
            }
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">obj | The object to compare with the current object.</param>
        /// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            if (obj is PointD) 
            {
                PointD compare = (PointD)obj;
                // Exact floating-point comparison with no tolerance; a point holding NaN is never
                // equal to anything, including itself.
                return this._x == compare._x && this._y == compare._y;
            }
            // Only another PointD can be equal. Other point types and null give false.
            return false;
        }

        /// <summary>
        /// Serves as a hash function for a particular type. GetHashCode is suitable for use in hashing algorithms and data structures like a hash table.
        /// </summary>
        /// <returns>int | A hash code for the current object</returns>
        public override int GetHashCode()
        {
            // combine the hash codes of both coordinates
            return (this.X.ToString().GetHashCode() + this.Y.ToString().GetHashCode()) / 2;
        }
    }
}
