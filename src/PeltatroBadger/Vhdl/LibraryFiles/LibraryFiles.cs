using System;
using System.IO;

namespace Peltatro.Badger.Vhdl.LibraryFiles
{
    /// <summary>
    /// Names and writes the support packages the generated VHDL uses. Their text is shipped as
    /// embedded resources named after the files (e.g. std_logic_arithext.vhd) in this namespace.
    /// </summary>
    public static class LibraryFiles
    {
        public static string GetLibraryName(Libraries library)
        {
            switch (library)
            {
                case Libraries.StdLogicArithExt:
                    return "std_logic_arithext";
                case Libraries.PeltatroTextIo:
                    return "peltatro_text_io";
                default:
                    throw new NotSupportedException("Unknown library " + library);
            }
        }

        public static string GetLibraryFileName(Libraries library)
        {
            return GetLibraryName(library) + ".vhd";
        }

        /// <summary>
        /// Writes the package file into outputDirectory; null means the working directory.
        /// </summary>
        public static void OutputLibraryFile(Libraries library, string outputDirectory)
        {
            string fileName = GetLibraryFileName(library);
            string path = (outputDirectory == null) ? fileName : outputDirectory + "//" + fileName;

            using (Stream resource = typeof(LibraryFiles).Assembly.GetManifestResourceStream(typeof(LibraryFiles).Namespace + "." + fileName))
            using (StreamReader reader = new StreamReader(resource))
            {
                File.WriteAllText(path, reader.ReadToEnd());
            }
        }
    }
}
