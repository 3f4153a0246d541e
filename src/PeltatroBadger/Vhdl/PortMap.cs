/*
 * Collects name pairs for one instance and writes them as a VHDL port map headed "name : entity
 * port map (". The pairs are written in the order they were added.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;

namespace Peltatro.Badger.Vhdl
{
	public class PortMap
	{
		private string name, entity;
		private int count = 0;

		private List<string> leftSideSignalNames = new List<string>();
		private List<string> rightSideSignalNames = new List<string>();

		public PortMap(string name, string entity)
		{
			this.name = name;
			this.entity = entity;
		}

		public void Add(string left, string right)
		{
			// Each left-side name may appear once; a repeat throws before anything is stored,
			// leaving the map unchanged.
			if (leftSideSignalNames.Contains(left))
				throw new Exception("left side signal '" + left + "' already in map");
			leftSideSignalNames.Add(left);
			rightSideSignalNames.Add(right);
			// count tracks the length of both lists, which always grow together.
			count++;
		}

		public void Write(IndentedTextWriter writer)
		{
			writer.WriteLine(name + " : " + entity + " port map (");
			writer.Indent++;

			// An empty map writes a comment line in place of associations.
			if (count == 0)
				writer.WriteLine(" -- empty");
			else
			{
				// All pairs but the last end with a comma, as VHDL allows no trailing comma. For
				// a=>x and b=>y this writes "a => x," then "b => y".
				for (int i = 0; i < count - 1; i++)
					writer.WriteLine(leftSideSignalNames[i] + " => " + rightSideSignalNames[i] + ",");
				writer.WriteLine(leftSideSignalNames[count - 1] + " => " + rightSideSignalNames[count - 1]);
			}
			writer.Indent--;
			writer.WriteLine(");");
		}
	}
}
