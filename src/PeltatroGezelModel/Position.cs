using System;

namespace Peltatro.Gezel.Model
{
    /// <summary>
    /// A place in a source file. Line and column count from 1.
    /// </summary>
    public class Position
    {
        private readonly string file;
        private readonly uint lineNumber;
        private readonly uint columnNumber;

        public Position(string file, uint lineNumber, uint columnNumber)
        {
            this.file = file;
            this.lineNumber = lineNumber;
            this.columnNumber = columnNumber;
        }

        public string File
        {
            get { return file; }
        }

        public uint LineNumber
        {
            get { return lineNumber; }
        }

        public uint ColumnNumber
        {
            get { return columnNumber; }
        }

        /// <summary>
        /// Printed as "file(line,column)", the form error messages append after "at ".
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0}({1},{2})", file, lineNumber, columnNumber);
        }
    }
}
