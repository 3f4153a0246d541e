/*
 * Models one VHDL output file: optional header lines followed by entities. Resolve, Verify and
 * Write are each delegated to every entity in order. Write(string) creates the file and runs
 * Verify, printing any messages to the console, then writes the header, the entities and a closing
 * comment. It never calls Resolve, so resolution has to happen before writing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.CodeDom.Compiler;

namespace Peltatro.Badger.Vhdl
{
	/// <summary>
	/// Corresponds to a VHDL design file.  Contains an optional designUnit header and a set of entities.
	/// </summary>
	public class DesignFile
	{
		#region Private/protected fields
		private string fileName = null;

		private List<string> designUnit = new List<string>();
		private List<Entity> entities = new List<Entity>();
		#endregion

		#region Accessors

		public string FileName
		{
			get
			{
				return fileName;
			}
		}

		public List<string> DesignUnit
		{
			get
			{
				return designUnit;
			}
			set
			{
				designUnit = value;
			}
		}

		public List<Entity> Entities
		{
			get
			{
				return entities;
			}
			set
			{
				entities = value;
			}
		}

		#endregion

		#region Constructor
		public DesignFile(string fileName)
		{
			// Appends .vhd unless it is already there: "cpu" becomes "cpu.vhd", while "cpu.vhd" is
			// kept. A null name throws here.
			this.fileName = fileName.EndsWith(".vhd") ? fileName : fileName + ".vhd";
		}

		#endregion

		#region Public methods

		public void AddEntity(Entity e)
		{
			// Duplicates are ignored, so an entity added twice is still written once.
			if (!entities.Contains(e))
				entities.Add(e);
		}

		public void Resolve()
		{
			foreach (Entity e in entities)
				e.Resolve();
		}

		public void Verify(ref List<VerifyMessage> messages)
		{
			foreach (Entity e in entities)
				e.Verify(ref messages);
		}

		public void Write(IndentedTextWriter writer)
		{
			foreach (string s in designUnit)
				writer.WriteLine(s);
			// A blank line separates the header from the entities only when a header exists.
			if (designUnit.Count > 0)
				writer.WriteLine();

			foreach (Entity e in entities)
				e.Write(writer);

			writer.WriteLine("-- end of file");
		}

		public void Write(string outputDirectory)
		{
			// A null directory gives a relative path, so the file lands in the current working
			// directory.
			string name = (outputDirectory == null) ? fileName : outputDirectory + "//" + fileName;
			FileStream file = null;
			StreamWriter writer = null;
			IndentedTextWriter indentWriter = null;
			try
			{
				file = File.Create(name);
				writer = new StreamWriter(file);
				indentWriter = new IndentedTextWriter(writer);

				// Verify messages are only printed; writing goes ahead whatever they report.
				List<VerifyMessage> messages = new List<VerifyMessage>();
				this.Verify(ref messages);
				foreach (VerifyMessage message in messages)
					Console.WriteLine(message);

				this.Write(indentWriter);
			}
			finally
			{
				// Writers close in reverse order of creation. Each close is guarded because
				// creation may have stopped partway.
				if (indentWriter != null) indentWriter.Close();
				if (writer != null) writer.Close();
				if (file != null) file.Close();
			}
		}
		#endregion
	}
}
