/*
 * Holds the options for one conversion as a serializable set of flags, names and an output folder,
 * each exposed through a plain get/set property that stores the value without checks. Defaults
 * come from two places: field initializers make DivideClock true and TopLevelClockName
 * "outer_clock", and the constructor sets ClockName to "clock" and ResetName to "reset"; every
 * other flag starts false and every other string starts null. ToString turns the object into a
 * multi-line text summary for debugging.
 */
using System;
using System.Text;
using Peltatro.Gezel.Model;
using Peltatro.Badger.Vhdl;
using Peltatro.Badger.Vhdl.Types;
using Peltatro.Badger.Vhdl.Expressions;
using Peltatro.Math;
using Peltatro.Badger.Vhdl.Statements;
using Peltatro.Badger.Vhdl.Operators;

namespace Peltatro.Badger
{
	[Serializable]
	public
	class Configuration
	{
		private bool convertDisplayDirectives;
		private bool createXilinxIseProjectFile;
		/// <summary>
		/// The only flag that starts true, so the clock is divided unless a caller sets this to
		/// false.
		/// </summary>
		private bool divideClock = true;
		private bool createPortsOnTopEntityForUnconnectedNetsInSystem;
		private bool createClockAndResetGenerationProcesses;
		private string systemToConvert;
		private string clockName;
		private string topLevelClockName = "outer_clock";
		private string resetName;
		private bool verbose;
		private string outputFolder;

		/// <summary>
		/// Runs after the field initializers, so an instance always starts with both these names
		/// and the two initialized fields already set.
		/// </summary>
		public Configuration()
		{
			this.clockName = "clock";
			this.resetName = "reset";
		}

		public bool ConvertDisplayDirectives
		{
			get
			{
				return this.convertDisplayDirectives;
			}
			set
			{
				this.convertDisplayDirectives = value;
			}
		}

		public bool CreateXilinxIseProjectFile
		{
			get
			{
				return this.createXilinxIseProjectFile;
			}
			set
			{
				this.createXilinxIseProjectFile = value;
			}
		}

		public bool DivideClock
		{
			get
			{
				return this.divideClock;
			}
			set
			{
				this.divideClock = value;
			}
		}

		public bool CreatePortsOnTopEntityForUnconnectedNetsInSystem
		{
			get
			{
				return this.createPortsOnTopEntityForUnconnectedNetsInSystem;
			}
			set
			{
				this.createPortsOnTopEntityForUnconnectedNetsInSystem = value;
			}
		}

		public bool CreateClockAndResetGenerationProcesses
		{
			get
			{
				return this.createClockAndResetGenerationProcesses;
			}
			set
			{
				this.createClockAndResetGenerationProcesses = value;
			}
		}

		public string SystemToConvert
		{
			get
			{
				return this.systemToConvert;
			}
			set
			{
				this.systemToConvert = value;
			}
		}

		public string TopLevelClockName
		{
			get
			{
				return this.topLevelClockName;
			}
			set
			{
				this.topLevelClockName = value;
			}
		}

		public string ClockName
		{
			get
			{
				return this.clockName;
			}
			set
			{
				this.clockName = value;
			}
		}

		public string ResetName
		{
			get
			{
				return this.resetName;
			}
			set
			{
				this.resetName = value;
			}
		}

		public bool Verbose
		{
			get
			{
				return this.verbose;
			}
			set
			{
				this.verbose = value;
			}
		}

		public string OutputFolder
		{
			get
			{
				return this.outputFolder;
			}
			set
			{
				this.outputFolder = value;
			}
		}

		/// <summary>
		/// Debugging function for textual display of a Configuration.
		/// </summary>
		/// <returns>A string listing all configuration parameters.</returns>
		public
		override string ToString ()
		{
			// Each label after the first starts on a new line; bools print as True or False, and a
			// null string leaves just the label, because string concatenation treats null as
			// empty.
			StringBuilder output = new StringBuilder ();
			output.Append ("Convert display directived: " + convertDisplayDirectives);
			output.Append ("\nCreate Xilinx ISE project file: " + createXilinxIseProjectFile);
			output.Append ("\nSystem: " + systemToConvert);
			output.Append ("\nClock name: " + clockName);
			output.Append ("\nReset name: " + resetName);
			output.Append ("\nVerbose: " + verbose);
			output.Append ("\nOutput folder: " + outputFolder);
			return output.ToString ();
		}
	}
}
