/*
 * Declares a VHDL file object inside a process and writes it as one line, mapping the enum values
 * to VHDL keywords through two switch helpers. E.g. identifier f, Text, Write and file name
 * out.txt produce: file f : text open write_mode is "out.txt";
 */
using System;
using System.CodeDom.Compiler;

namespace Peltatro.Badger.Vhdl
{
    public class FileDeclaration : IProcessDeclarativeItem
    {
        public enum FileType { Text }

        public enum FileMode { Write, Read, Append }

        private FileType type;
        private FileMode mode;
        private String filename;
        private String identifier;

        public FileDeclaration(String identifier, FileType type, FileMode mode, String filename)
        {
            this.identifier = identifier;
            this.type = type;
            this.mode = mode;
            this.filename = filename;
        }

        private String modeToString(FileMode mode)
        {
            // Each FileMode member maps to its VHDL open-mode keyword; an out-of-range value, such
            // as one cast from an int, throws NotSupportedException.
            switch (mode)
            {
                case FileMode.Append:
                    return "append_mode";
                case FileMode.Read:
                    return "read_mode";
                case FileMode.Write:
                    return "write_mode";
                default:
                    throw new NotSupportedException();
            }
        }

        private String typeToString(FileType type)
        {
            switch (type)
            {
                case FileType.Text:
                    return "text";
                default:
                    throw new NotSupportedException();
            }
        }

        public void Write(IndentedTextWriter writer)
        {
            // The file name is placed between double quotes exactly as stored, without escaping.
            String str = "file {0} : {1} open {2} is \"{3}\";";
            String res = String.Format(str, identifier, typeToString(type), modeToString(mode), filename);
            writer.WriteLine(res);
        }
    }
}
