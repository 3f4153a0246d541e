/*
 * Exception type that derives from ApplicationException and carries only a message string.
 */
using System;

namespace Peltatro.Gezel.Simulator.Reference
{
	public class ExpressionEvaluationException : System.ApplicationException
	{
		public ExpressionEvaluationException(string message) : base(message)
		{
		}
	}
}
