/*
 * Captures the running process's Windows account name once, at construction, lowercased and
 * without its domain prefix.
 */
using System;
using System.Security.Principal;

namespace SYTARA.Mechatronik.MagHyst
{
	class ComputerProperties
	{
		private string currentUser;

		public ComputerProperties()
		{

			this.currentUser = WindowsIdentity.GetCurrent().Name.ToString();
			int lastIndex = this.currentUser.LastIndexOf( "\\" );
			// With no backslash, lastIndex is -1, so the whole lowercased name is kept.
			this.currentUser = this.currentUser.ToLower().Substring( lastIndex + 1, this.currentUser.Length - lastIndex - 1 );
		}

		public string CurrentUser
		{
			get { return currentUser; }
		}
	}
}
