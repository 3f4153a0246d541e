/*
 * Collects a Xilinx ISE project's name, device settings, source files and libraries, then writes
 * them as a project description. Callers fill the properties and lists in any order, then call
 * WriteToFile or Write. Write emits fixed header lines, one SOURCE line per source file in
 * insertion order, then a SUBLIB line per library followed by a LIBFILE line for each listed file.
 * Each listed file is checked against the files actually present in that library's directory.
 */
using System.Collections.Generic;
using System.IO;

namespace Peltatro.Badger.Xilinx
{
    public class IseProject
    {
        private string projectName;
        private string deviceFamily;
        private string device;
        private string devicePackage;
        private string deviceSpeed;

        private List<string> statusAll = new List<string>();
        private List<string> sourceFiles = new List<string>();
        private List<LibraryFileCollection> libraries = new List<LibraryFileCollection>();

        /// <summary>
        /// One named VHDL library: its directory, and the file names inside it that Write must find
        /// there.
        /// </summary>
        public class LibraryFileCollection
        {
            public string LibraryName;
            public string Directory;
            public List<string> Files;

            protected LibraryFileCollection()
            {
            }

            /// <summary>
            /// Copies the array into a new list. The List overload below keeps the caller's list
            /// itself, so later changes to that list show up when Write runs.
            /// </summary>
            public LibraryFileCollection(string name, string directory, string[] files)
            {
                this.LibraryName = name;
                this.Files = new List<string>(files);
                Directory = directory;
            }

            public LibraryFileCollection(string name, string directory, List<string> files)
            {
                this.LibraryName = name;
                this.Files = files;
                Directory = directory;
            }
        }

        public string ProjectName
        {
            get { return projectName; }
            set { projectName = value; }
        }

        public string DeviceFamily
        {
            get { return deviceFamily; }
            set { deviceFamily = value; }
        }

        public string Device
        {
            get { return device; }
            set { device = value; }
        }

        public string DevicePackage
        {
            get { return devicePackage; }
            set { devicePackage = value; }
        }

        public string DeviceSpeed
        {
            get { return deviceSpeed; }
            set { deviceSpeed = value; }
        }

        public List<string> StatusAll
        {
            get { return statusAll; }
        }


        public IseProject()
        {
        }

        public void AddSourceFile(string file)
        {
            sourceFiles.Add(file);
        }

        public void AddSourceFiles(List<string> files)
        {
            sourceFiles.AddRange(files);
        }

        public void AddLibraryFiles(LibraryFileCollection library)
        {
            libraries.Add(library);
        }

        public void AddLibraryFiles(string libraryName, string directory, string[] files)
        {
            LibraryFileCollection library = new LibraryFileCollection(libraryName, directory, files);
            libraries.Add(library);
        }

        public void AddLibraryFiles(string libraryName, string directory, List<string> files)
        {
            LibraryFileCollection library = new LibraryFileCollection(libraryName, directory, files);
            libraries.Add(library);
        }

        /// <summary>
        /// File.Create creates the file or overwrites an existing one. The finally block closes the
        /// writer and stream even when Write throws, for example on a missing library file, leaving
        /// whatever text was already flushed.
        /// </summary>
        public void WriteToFile(string filename)
        {
            FileStream file = null;
            StreamWriter writer = null;

            try
            {
                file = System.IO.File.Create(filename);
                writer = new StreamWriter(file);
                Write(writer);
            }
            finally
            {
                // Closing the writer flushes buffered text and also closes the underlying stream,
                // so the second Close has nothing left to do.
                if (writer != null) writer.Close();
                if (file != null) file.Close();
            }

        }

        public void Write(StreamWriter writer)
        {
            writer.WriteLine("JDF G");
            writer.WriteLine("// Created by Badger VHDL utility");
            // A property that was never set is null and prints as nothing after its keyword,
            // because null format arguments become empty text.
            writer.WriteLine("PROJECT {0}", projectName);
            writer.WriteLine("DESIGN {0}", projectName);

            writer.WriteLine("DEVFAM {0}", deviceFamily);
            writer.WriteLine("DEVFAMTIME 0");
            writer.WriteLine("DEVICE {0}", device);
            writer.WriteLine("DEVICETIME 0");
            writer.WriteLine("DEVPKG {0}", devicePackage);
            writer.WriteLine("DEVPKGTIME 0");
            writer.WriteLine("DEVSPEED {0}", deviceSpeed);
            writer.WriteLine("DEVSPEEDTIME 0");
            writer.WriteLine("DEVTOPLEVELMODULETYPE HDL");
            writer.WriteLine("DEVTOPLEVELMODULETYPETIME 0");
            writer.WriteLine("DEVSYNTHESISTOOL XST (VHDL/Verilog)");
            writer.WriteLine("SYNTHESISTOOLTIME 0");

            writer.WriteLine("DEVSIMULATOR Modelsim");
            writer.WriteLine("SIMULATORTIME 0");
            writer.WriteLine("DEVGENERATEDSIMULATIONMODEL VHDL");
            writer.WriteLine("GENERATEDSIMULATIONMODELTIME 0");

            foreach (string file in sourceFiles)
            {
                writer.WriteLine("SOURCE {0}", file);
            }

            foreach (LibraryFileCollection library in libraries)
            {
                // GetFiles throws if the directory does not exist, and the listing is read once
                // per library.
                DirectoryInfo dir = new DirectoryInfo(library.Directory);
                FileInfo[] existingFiles = dir.GetFiles();

                writer.WriteLine("SUBLIB {0} VhdlLibrary vhdl", library.LibraryName);

                foreach (string file in library.Files)
                {
                    bool found = false;
                    // Names must match the directory listing exactly. The first match is written
                    // and the search stops.
                    foreach (FileInfo info in existingFiles)
                    {
                        if (info.Name == file)
                        {
                            // Directory and file name are joined with no separator, so Directory
                            // must end with one. For example, "lib/" with "a.vhd" gives lib/a.vhd,
                            // but "lib" would give liba.vhd.
                            writer.WriteLine("LIBFILE {0}{1} {2} vhdl", library.Directory, info.Name, library.LibraryName);
                            found = true;
                            break;
                        }
                    }
                    // Any listed file that is absent from the directory aborts the rest of the
                    // write with a FileNotFoundException naming that file.
                    if (!found) throw new FileNotFoundException(file);
                }
            }

            writer.WriteLine("[STRATEGY-LIST]");
            writer.WriteLine("Normal=True");
        }
    }
}
