/*
 * Generates a peripheral's VHDL and data files on disk. Create stores the settings in a field; the
 * write routine reads that field, deletes and rebuilds the base directory, then writes four
 * formatted files into it.
 */
using System.IO;

namespace Peltatro.Microblaze.OpbIpifCreator
{
    public class OpbIpifCreator
    {
        #region Private fields...
        private OpbIpifCreatorData data;
        #endregion

        #region Private methods...
        private void writeFileToDisk(string filename, string content)
        {
            Stream outputStream = null;
            StreamWriter streamWriter = null;

            try
            {
                outputStream = File.Create(filename);
                streamWriter = new StreamWriter(outputStream);
                streamWriter.Write(content);
            }
            finally
            {
                // The writer is closed first so its buffered text is flushed; closing it also
                // closes the underlying stream.
                if (streamWriter != null) streamWriter.Close();
                if (outputStream != null) outputStream.Close();
            }
        }

        private void writeFilesToDisk()
        {
            string baseDirectory = data.BaseDirectory;

            setupDirectoryStructure(baseDirectory);

            // Write files to disk.
            writeFileToDisk(string.Format(baseDirectory + "//hdl//vhdl//{0}.vhd", data.Name), TopOpbIpifFile.Format(data));
            writeFileToDisk(baseDirectory + "//hdl//vhdl//user_logic.vhd", UserLogicFile.Format(data));
            // The name is used in the file name; for example, Name "foo" gives "foo_v2_1_0.mpd".
            writeFileToDisk(baseDirectory + "//data//" + data.Name + "_v2_1_0.mpd", MpdFile.Format(data));
            writeFileToDisk(baseDirectory + "//data//" + data.Name + "_v2_1_0.pao", PaoFile.Format(data));
        }
        #endregion

        #region Public methods...
        public void Create(OpbIpifCreatorData data)
        {
            this.data = data;

            writeFilesToDisk();
        }
        #endregion

        #region Private methods...
        private void setupDirectoryStructure(string baseDirectory)
        {
            // Any existing directory is deleted recursively, so earlier output there is lost on
            // every call.
            if (Directory.Exists(baseDirectory))
                Directory.Delete(baseDirectory, true);

            Directory.CreateDirectory(baseDirectory);
            Directory.CreateDirectory(baseDirectory + "//data");
            Directory.CreateDirectory(baseDirectory + "//hdl//vhdl");
        }
        #endregion
    }
}
