using System;

namespace Weltara.IssueTracker.Domain
{
	/// <summary>
	/// Summary description for ITAttribute.
	/// </summary>
	/// 
	public class ITAttribute : Weltara.Core.Attribute
	{
		/// <summary>
		/// Adds no members. It gives loads and queries in this module their own type to name.
		/// </summary>
		public ITAttribute()
		{
		}
	}

}
