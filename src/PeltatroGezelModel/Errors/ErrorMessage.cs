using System;
using System.Collections.Generic;
using System.Text;

namespace Peltatro.Gezel.Model.Errors
{
	/// <summary>
	/// Builds a message from an ordered list of strings, entities and positions, which are joined
	/// only when the message is printed.
	/// </summary>
	public class ErrorMessage
	{
		private List<object> components;
		private Position position;

		public Position Position
		{
			get { return position; }
		}
		
		public List<object> Components
		{
			get { return components; }
		}
		
		/// <summary>
		/// An generator for ErrorMessage objects which autogenerates
		/// a suitable string to represent an error or warning, given
		/// partial descriptions of the elements contributing to the 
		/// error.
		/// </summary>
		public ErrorMessage()
		{
			components = new List<object>();
		}
		
		/// <summary>
		/// An generator for ErrorMessage objects which autogenerates
		/// a suitable string to represent an error or warning, given
		/// partial descriptions of the elements contributing to the 
		/// error.
		/// 
		/// The object is initialized with starting message to be 
		/// displayed in error or warning notifications.
		/// </summary>
		/// <param name="message"></param>
		public ErrorMessage(string message)
		{
			components = new List<object>();
			components.Add(message);
		}
		
		/// <summary>
		/// The usual form of a verification message: "Datapath 'alu' at t.fdl(1,1) has no
		/// controller" is About("Datapath ", alu, " has no controller").
		/// </summary>
		internal static ErrorMessage About(string before, CommonEntity entity, string after)
		{
			ErrorMessage message = new ErrorMessage(before + "'");
			message.AddEntity(entity);
			message.AddString("' at ");
			message.AddPosition(entity.StartPosition);
			message.AddString(after);
			return message;
		}

		public void AddString(string message)
		{
			components.Add(message);
		}
		
		public void AddEntity(CommonEntity entity)
		{
			components.Add(entity);
		}
		
		public void AddPosition(Position pos) 
		{
			components.Add(pos);
			// The message position is the most recently added position, and stays unset if none is
			// added.
			this.position = pos;
		}
		
		public override string ToString()
		{
			StringBuilder retVal = new StringBuilder();
			foreach (object component in components)
			{
				// A null part prints a placeholder instead of failing.
				if (component == null)
					retVal.Append("(message missing)");
				else
					retVal.Append(component.ToString());
			}
			return retVal.ToString();
		}
		
		public void ConsolePrettyPrint()
		{
			foreach (object component in components)
			{
				// Unlike ToString, this has no null check, so a null part throws here.
				Console.Write(component.ToString());
			}
			Console.WriteLine();
		}
	}
}
