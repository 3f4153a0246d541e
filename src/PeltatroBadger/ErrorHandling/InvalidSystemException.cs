/*
 * Exception that only forwards its message to the base Exception.
 */
using System;

namespace Peltatro.Badger.ErrorHandling
{
	public class InvalidSystemException : Exception
	{
		#region Constructors
		public InvalidSystemException(string message) : base(message)
		{
		}
		#endregion
	}
}
