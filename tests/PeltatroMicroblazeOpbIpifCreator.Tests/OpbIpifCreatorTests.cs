/*
 * Runs the OPB IPIF core generator once into a fresh temporary directory. It checks that the data
 * and VHDL files appear under a directory named from the core's name and version. It also checks
 * that the given name, libraries, data width and number of chip enables reach their text.
 */
using System.Collections.Generic;
using System.IO;
using Peltatro.Microblaze.OpbIpifCreator;
using Xunit;

namespace Peltatro.Microblaze.OpbIpifCreator.Tests
{
    public class OpbIpifCreatorTests
    {
        [Fact]
        public void CreateWritesTheCoreFilesWithTheGivenNamesAndNumbers()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var library = new OpbIpifCreatorData.Library { LibraryName = "work", LibraryFileName = "std_logic_arithext" };
            // The arguments 1, 2 and "a" become the v1_02_a directory suffix. 32 becomes C_DWIDTH,
            // and 3 becomes USER_NUM_CE and a three-bit Bus2IP_RdCE.
            var data = new OpbIpifCreatorData("gcd_slave", 1, 2, "a", 32, 3, 1,
                new List<string> { "gcd_dp" }, new List<OpbIpifCreatorData.Library> { library }, root);
            try
            {
                new OpbIpifCreator().Create(data);

                string dir = Path.Combine(root, "gcd_slave_v1_02_a");
                string mpd = File.ReadAllText(Path.Combine(dir, "data", "gcd_slave_v2_1_0.mpd"));
                string pao = File.ReadAllText(Path.Combine(dir, "data", "gcd_slave_v2_1_0.pao"));
                string top = File.ReadAllText(Path.Combine(dir, "hdl", "vhdl", "gcd_slave.vhd"));
                string user = File.ReadAllText(Path.Combine(dir, "hdl", "vhdl", "user_logic.vhd"));

                Assert.Contains("BEGIN gcd_slave", mpd);
                Assert.Contains("lib gcd_slave_v1_02_a std_logic_arithext vhdl", pao);
                Assert.Contains("lib gcd_slave_v1_02_a gcd_dp vhdl", pao);
                Assert.Contains("entity gcd_slave is", top);
                Assert.Contains("USER_NUM_CE                    : integer              := 3;", top);
                Assert.Contains("C_DWIDTH                       : integer              := 32;", user);
                Assert.Contains("Bus2IP_RdCE : in std_logic_vector(2 downto 0);", user);
            }
            finally
            {
                // The generated tree is deleted even when an assertion fails.
                if (Directory.Exists(root)) Directory.Delete(root, true);
            }
        }
    }
}
