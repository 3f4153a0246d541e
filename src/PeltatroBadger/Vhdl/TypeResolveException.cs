/*
 * Exception that only forwards its message to the base Exception.
 */
using System;

namespace Peltatro.Badger.Vhdl
{
	public class TypeResolveException : Exception
	{
		public TypeResolveException(string message) : base(message)
		{
		}
	}
}
