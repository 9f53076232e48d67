/*
 * Declares an attribute with no data, applicable to any target by default.
 */
using System;

namespace SYTARA.Mechatronik.MagHyst.MM
{
	public class MainClassAttribute : Attribute
	{
		public MainClassAttribute()
		{

		}
	}
}
