/*
 * Emits one VHDL write call that appends a string literal, an identifier or a signal's value to a
 * named line buffer. The string/identifier constructor takes the input format explicitly. The
 * signal constructor always selects Signal and takes a number format. Each format picks which
 * helper procedure is called.
 */
using System;
using System.CodeDom.Compiler;

using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Statements
{
	public class WriteProcedure : ProcedureCallStatement
	{
		/// <summary>
		/// Name of the line variable the text is appended to.
		/// </summary>
		private string buffer;
		
		private string value;
		private Signal signal;
		private NumberFormat format;

		private InputFormat inputFormat;

		#region Constructors

		/// <summary>
		/// Meant for String or Identifier, which read only value; signal stays null here.
		/// </summary>
		public WriteProcedure(string buffer, InputFormat inputFormat, string value)
		{
			this.buffer = buffer;
			this.value = value;
			this.inputFormat = inputFormat;
		}

		public WriteProcedure(string buffer, Signal signal, NumberFormat format)
		{
			this.buffer = buffer;
			this.signal = signal;
			this.format = format;
			this.inputFormat = InputFormat.Signal;
		}
		#endregion

		#region Write

		public override void Write(IndentedTextWriter writer)
		{
			switch (inputFormat)
			{
				case InputFormat.String:
					// The value becomes a typed string literal: value abc with buffer buf gives
					// write(buf,string'("abc"));.
					writer.WriteLine("write(" + buffer + ",string\'(\"" + value + "\"));");
					break;
				case InputFormat.Identifier:
					// The value is written as raw VHDL text, so it must name something in scope.
					writer.WriteLine("write(" + buffer + "," + value + ");");
					break;
				case InputFormat.Signal:
					// A std_logic signal always uses write_logic, whatever format was chosen;
					// other types pick a helper by format.
					if (signal.Type == Types.Types.StdLogic)
						writer.WriteLine("write_logic(" + buffer + "," + signal.Name + ");");
					else switch (format)
							{
								case NumberFormat.Binary:
									// The signal is converted to bit_vector so that write can
									// print its bits.
									writer.WriteLine("write(" + buffer + ",to_bitvector(" + signal.Name + "));");
									break;
								case NumberFormat.DecimalSigned:
									writer.WriteLine("write_dec_signed(" + buffer + "," + signal.Name + ");");
									break;
								case NumberFormat.DecimalUnsigned:
									writer.WriteLine("write_dec_unsigned(" + buffer + "," + signal.Name + ");");
									break;
								case NumberFormat.Hexadecimal:
									writer.WriteLine("write_hex(" + buffer + "," + signal.Name + ");");
									break;
								case NumberFormat.Decimal:
									// Decimal is rendered the same way as DecimalUnsigned.
									writer.WriteLine("write_dec_unsigned(" + buffer + "," + signal.Name + ");");
									break;
								default:
									throw new System.NotSupportedException("Unknown format");
							}
					break;
				default:
					throw new System.NotSupportedException("Unknown input format");
			}
		}

		#endregion

		#region Enumerations

		public enum InputFormat
		{
			String,
			Identifier,
			Signal
		}

		public enum NumberFormat
		{
			Binary,
			Hexadecimal,
			Decimal,
			DecimalSigned,
			DecimalUnsigned
		}

		#endregion
	}
}
