/*
 * Turns the selected GEZEL text file into an OPB IPIF slave peripheral. Execute parses and
 * verifies the model, stops on parse or verification errors, and asks whether to go on when there
 * are warnings. It then fills a wizard form with the model's datapath and ip-block names. After
 * the user confirms, the chosen ip block must have type opbipifslave and valid parameters. The
 * model is then converted, OpbIpifCreator builds the peripheral, and the design files the chosen
 * datapath depends on, plus every library used, are written to its VHDL directory. The action is
 * enabled only while a GezelTextFile is selected.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using Peltatro.Toad.Application.Items;
using Peltatro.Toad.Application.Forms;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;
using Peltatro.Badger;
using Peltatro.Badger.Vhdl.LibraryFiles;
using Peltatro.Microblaze.OpbIpifCreator;

namespace Peltatro.Toad.Application.Actions
{
	public class SynthesizeAsOpbSlaveAction : ActionBase
	{
		/// <summary>
		/// Values taken from the ip block's parameter list by checkAndProcessIpBlockParameters; the
		/// two addresses are read as hex and the two counts as decimal.
		/// </summary>
		private class OpbIpBlockParameters
		{
			public uint BaseAddress;
			public uint HighAddress;
			public uint InterruptCount;
			public uint RegisterCount;
		}

		public SynthesizeAsOpbSlaveAction() : base()
		{
			this.Enabled = false;
			Application.Instance.SelectedItemChanged += new EventHandler<SelectedItemChangedEventArgs>(Instance_SelectedItemChanged);
		}

		public override void Execute(object sender, EventArgs e)
		{
			if (Application.Instance.SelectedItem is GezelTextFile)
			{
				GezelTextFile gezelTextFile = Application.Instance.SelectedItem as GezelTextFile;
				List<VerificationError> verificationErrors = new List<VerificationError>();
				List<VerificationWarning> verificationWarnings = new List<VerificationWarning>();
				List<ParseError> parseErrors = new List<ParseError>();
				// The three lists are filled through ref; a null model and non-empty error lists
				// are checked separately below, and either one stops the action.
				Model model = gezelTextFile.ParseAndVerifyModel(ref parseErrors, ref verificationErrors, ref verificationWarnings);
				if (model == null)
				{
					MessageBox.Show("Failed to parse and verify model", "Error");
					return;
				}
				if (parseErrors.Count > 0 || verificationErrors.Count > 0)
				{
					MessageBox.Show("Model contains errors - correct them and try again", "Error");
					return;
				}
				// Warnings alone do not block synthesis; any answer other than Yes cancels it.
				if(verificationWarnings.Count > 0)
				{
					DialogResult answer = MessageBox.Show("Model contains verification warnings - continue?", "Warning", MessageBoxButtons.YesNo);
					if(answer != DialogResult.Yes)
						return;
				}
				List<string> datapathNames = new List<string>();
				foreach (string datapathName in model.Datapaths.Keys)
				{
					datapathNames.Add(datapathName);					
				}
				List<string> ipBlockNames = new List<string>();
				foreach (string ipBlockName in model.IPBlocks.Keys)
				{
					ipBlockNames.Add(ipBlockName);
				}
				MicroblazeOpbSynthesisForm wizard = new MicroblazeOpbSynthesisForm();
				// A file with no Filename leaves the wizard's Directory as it was.
				if (gezelTextFile.Filename != null)
				{
					FileInfo fi = new FileInfo(gezelTextFile.Filename);
					wizard.Directory = fi.DirectoryName;
				}
				wizard.Datapaths = datapathNames;
				wizard.IpBlocks = ipBlockNames;
				// Drops the last four characters of the display name to form the IPIF name, e.g.
				// "filter.fdl" becomes "filter".
				wizard.IpifName = gezelTextFile.DisplayName.Substring(0, gezelTextFile.DisplayName.Length - 4);
				if (wizard.ShowDialog() == DialogResult.OK)
				{
					// The type must equal opbipifslave exactly; otherwise nothing is converted or
					// written.
					IPBlock selectedIpBlock = model.IPBlocks[wizard.SelectedIpBlock];
					if (selectedIpBlock.IpType != "opbipifslave")
					{
						string msg = String.Format("The ip-block '{0}' is not of type 'opbipifslave'", wizard.SelectedIpBlock);
						MessageBox.Show(msg);
						return;
					}
					// A null result means the check has already shown its own message.
					OpbIpBlockParameters opbIpBlockParameters = checkAndProcessIpBlockParameters(selectedIpBlock.IpParameters);
					if (opbIpBlockParameters == null)
						return;
					// Conversion runs over the whole model with a freshly constructed
					// Configuration; its SourceFiles and Libraries feed the steps below.
					Peltatro.Badger.Configuration configuration = new Peltatro.Badger.Configuration();
					ConversionContext context = new ConversionContext(model, configuration);
					context.Convert(false);
					// These names carry no extension; they decide which design files are written
					// below, and they are also handed to the creator as hardware file names.
					List<string> dependencies = model.GetDependencyList(wizard.SelectedDatapath);
					List<string> hardwareFilenames = new List<string>();
					foreach (string s in dependencies)
					{
						hardwareFilenames.Add(s);
					}
					List<Peltatro.Microblaze.OpbIpifCreator.OpbIpifCreatorData.Library> libs = new List<OpbIpifCreatorData.Library>();
					foreach(Peltatro.Badger.Vhdl.LibraryFiles.Libraries lib in context.Libraries)
					{
						Peltatro.Microblaze.OpbIpifCreator.OpbIpifCreatorData.Library library = new Peltatro.Microblaze.OpbIpifCreator.OpbIpifCreatorData.Library();
						library.LibraryFileName = Peltatro.Badger.Vhdl.LibraryFiles.LibraryFiles.GetLibraryFileName(lib);
						library.LibraryName = Peltatro.Badger.Vhdl.LibraryFiles.LibraryFiles.GetLibraryName(lib);
						// Strips the last four characters from the library file name, e.g.
						// "mylib.vhd" becomes "mylib".
						library.LibraryFileName = library.LibraryFileName.Substring(0, library.LibraryFileName.Length - 4);
						libs.Add(library);
					}
					// The uint counts from the parameters are cast to int; the addresses and the
					// datapath name are set in the object initializer.
					OpbIpifCreatorData ipifCreatorData = new OpbIpifCreatorData(wizard.IpifName, wizard.MajorVersion, wizard.MinorVersion, wizard.Revision, 32, (int)opbIpBlockParameters.RegisterCount, (int)opbIpBlockParameters.InterruptCount, hardwareFilenames, libs, wizard.Directory)
						{ BaseAddress = opbIpBlockParameters.BaseAddress, HighAddress = opbIpBlockParameters.HighAddress, DatapathName = wizard.SelectedDatapath };
					OpbIpifCreator ipifCreator = new OpbIpifCreator();
					ipifCreator.Create(ipifCreatorData);
					// Only an IOException thrown while writing is caught and shown; other
					// exceptions leave Execute.
					try
					{
						foreach (Peltatro.Badger.Vhdl.DesignFile designFile in context.SourceFiles)
						{
                            // A design file is written only if its name without the last four
                            // characters is a dependency, e.g. "adder.vhd" gives "adder".
                            if (dependencies.Contains(designFile.FileName.Substring(0, designFile.FileName.Length - 4)))
							    designFile.Write(ipifCreatorData.VhdlDirectory);
						}
						// Every library collected by the conversion is written, whether or not the
						// selected datapath needs it.
						foreach (Peltatro.Badger.Vhdl.LibraryFiles.Libraries lib in context.Libraries)
						{
							Peltatro.Badger.Vhdl.LibraryFiles.LibraryFiles.OutputLibraryFile(lib, ipifCreatorData.VhdlDirectory);
						}

					}
					catch (IOException ex)
					{
						string msg = String.Format("Unable to write files to disk: {0}", ex.Message);
						MessageBox.Show(msg);
					}
				}
			}
		}

		/// <summary>
		/// Parses "name=value" entries and returns null after showing a message if an entry or a
		/// value fails to parse or one of the four required names is missing. Unknown names are
		/// ignored, and a later duplicate overwrites an earlier one.
		/// </summary>
		private OpbIpBlockParameters checkAndProcessIpBlockParameters(List<string> parameters)
		{
			// Each flag records that its name appeared at least once; all four flags must be set
			// at the end.
			OpbIpBlockParameters ipBlockParameters = new OpbIpBlockParameters();
			bool foundInterrupts = false;
			bool foundLowAddress = false;
			bool foundHighAddress = false;
			bool foundRegisters = false;
			foreach (string s in parameters)
			{
				// An entry without '=' fails in Substring and is reported under its whole text.
				string name = s;
				try
				{
					// Splits at the first '=', so "low_address=80000000" gives the name
					// low_address and the value 80000000, which is read as hex 0x80000000.
					name = s.Substring(0, s.IndexOf('='));
					string value = s.Substring(s.IndexOf('=') + 1);
					// Names are compared case-sensitively; a parse exception, such as one from a
					// non-numeric or too large value, is caught below and reported under that
					// name.
					if (name == "interrupts")
					{
						ipBlockParameters.InterruptCount = UInt32.Parse(value);
						foundInterrupts = true;
					}
					else if (name == "low_address")
					{
						ipBlockParameters.BaseAddress = Convert.ToUInt32(value, 16);
						foundLowAddress = true;
					}
					else if (name == "high_address")
					{
						ipBlockParameters.HighAddress = Convert.ToUInt32(value, 16);
						foundHighAddress = true;
					}
					else if (name == "registers")
					{
						ipBlockParameters.RegisterCount = UInt32.Parse(value);
						foundRegisters = true;
					}
				}
				catch (Exception)
				{
					string error = String.Format("Failed to parse value for IP parameter '{0}'", name);
					MessageBox.Show(error, "Error");
					return null;
				}
			}
			// The message does not say which parameter is missing.
			if (!(foundInterrupts && foundLowAddress && foundHighAddress && foundRegisters))
			{
				string error = "Missing IP parameter";
				MessageBox.Show(error, "Error");
				return null;
			}
			return ipBlockParameters;
		}

		/// <summary>
		/// Keeps Enabled in step with the selection: true for a GezelTextFile, and false for
		/// anything else, including no selection.
		/// </summary>
		private void Instance_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
		{
			if (e.SelectedItem is GezelTextFile)
			{
				this.Enabled = true;
			}
			else
				this.Enabled = false;
		}
	}
}
