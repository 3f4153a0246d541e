/*
 * Holds the settings of one generated OPB core and derives its folder names from them. Most
 * properties read and write a backing field as is. BaseDirectory instead returns the stored root
 * joined with NameVersionRevisionString, and VhdlDirectory builds on that, so both follow any
 * change to Name, the version numbers or Revision.
 */
using System;
using System.Collections.Generic;

namespace Peltatro.Microblaze.OpbIpifCreator
{
    public class OpbIpifCreatorData : ICloneable
    {
        private string name;
        private int majorVersion;
        private int minorVersion;
        private string revision;
        private int dataWidth;
        private int registerCount;
        private int interruptCount;
        private List<string> files;
        private List<Library> libraries;
        private string baseDirectory;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public int MajorVersion
        {
            get { return majorVersion; }
            set { majorVersion = value; }
        }

        public int MinorVersion
        {
            get { return minorVersion; }
            set { minorVersion = value; }
        }

        public string Revision
        {
            get { return revision; }
            set { revision = value; }
        }

        public int DataWidth
        {
            get { return dataWidth; }
            set { dataWidth = value; }
        }

        public int RegisterCount
        {
            get { return registerCount; }
            set { registerCount = value; }
        }

        public int InterruptCount
        {
            get { return interruptCount; }
            set { interruptCount = value; }
        }

        public List<string> Files
        {
            get { return files; }
            set { files = value; }
        }

        public List<Library> Libraries
        {
            get { return libraries; }
            set { libraries = value; }
        }

        public string BaseDirectory
        {
            // The setter stores only the root, so writing the value read here back into it appends
            // the name part a second time. For example, a root of out gives out//core_v1_02_a, and
            // a null root gives //core_v1_02_a.
            get { return baseDirectory + "//" + NameVersionRevisionString; }
            set { baseDirectory = value; }
        }

        public string VhdlDirectory
        {
            // Continuing that example, this returns out//core_v1_02_a//hdl//vhdl.
            get { return BaseDirectory + "//" + "hdl" + "//" + "vhdl"; }
        }

        /// <summary>
        /// The core's address window on the bus, the high address included.
        /// </summary>
        public uint BaseAddress { get; set; }
        public uint HighAddress { get; set; }

        /// <summary>
        /// The GEZEL datapath that the user logic instantiates.
        /// </summary>
        public string DatapathName { get; set; }

        /// <summary>
        /// The lists are kept by reference, so later changes to the caller's lists show through
        /// here. BaseAddress, HighAddress and DatapathName stay 0, 0 and null until assigned.
        /// </summary>
        public OpbIpifCreatorData(string name, int majorVersion, int minorVersion, string revision, int dataWidth, int registerCount, int interruptCount, List<string> files, List<Library> libraries, string baseDirectory)
        {
            this.name = name;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
            this.revision = revision;
            this.dataWidth = dataWidth;
            this.registerCount = registerCount;
            this.interruptCount = interruptCount;
            this.files = files;
            this.libraries = libraries;
            this.baseDirectory = baseDirectory;
        }

        public string NameVersionRevisionString
        {
            // The 00 format pads the minor version to at least two digits: name core, version 1.2
            // and revision a give core_v1_02_a, while a minor version of 12 stays 12.
            get { return string.Format("{0}_v{1}_{2:00}_{3}", Name, MajorVersion, MinorVersion, Revision); }
        }

        #region ICloneable Members

        public object Clone()
        {
            // The file list is copied entry by entry, so changes to the clone's list leave the
            // original's alone; a null files list makes the foreach throw.
            List<string> filesCopy = new List<string>();
            foreach (var file in files)
                filesCopy.Add(file);
            // The libraries list and its Library objects are shared by both copies. The address
            // and datapath properties are set in the initializer because the constructor does not
            // take them.
            return new OpbIpifCreatorData(this.name, this.majorVersion, this.minorVersion, this.revision, this.dataWidth, this.registerCount, this.interruptCount, filesCopy, this.libraries, this.baseDirectory)
                { BaseAddress = BaseAddress, HighAddress = HighAddress, DatapathName = DatapathName };
        }

        #endregion

        public class Library
        {
            public string LibraryName;
            public string LibraryFileName;
        }
    }
}
