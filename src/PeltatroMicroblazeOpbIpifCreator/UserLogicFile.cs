/*
 * Produces the VHDL source of a user_logic entity as a single string. DataWidth, RegisterCount and
 * InterruptCount are written into the generics and the component port widths. The component
 * declaration and the port map are built in the same port order, with matching scalar-or-vector
 * branches for the read/write enables and the interrupt output, so a change to one must be
 * mirrored in the other.
 */
using System.Text;

namespace Peltatro.Microblaze.OpbIpifCreator
{
    /// <summary>
    /// Builds the VHDL user_logic wrapper that instantiates the datapath named data.DatapathName
    /// and connects it to the bus-side IPIF ports.
    /// </summary>
    public class UserLogicFile
    {
        /// <summary>
        /// No input is validated; values are concatenated as text, so a DataWidth of 32 yields "31
        /// downto 0" below.
        /// </summary>
        public static string Format(OpbIpifCreatorData data)
        {
            var context = new StringBuilder();
            context.AppendLine("library ieee;");
            context.AppendLine("use ieee.std_logic_1164.all;");
            context.AppendLine("use ieee.std_logic_arith.all;");
            context.AppendLine("use ieee.std_logic_unsigned.all;");
            context.AppendLine();
            context.AppendLine("library proc_common_v2_00_a;");
            context.AppendLine("use proc_common_v2_00_a.proc_common_pkg.all;");
            context.AppendLine();
            context.AppendLine("entity user_logic is");
            context.AppendLine("  generic");
            context.AppendLine("  (");
            context.AppendLine("    C_DWIDTH                       : integer              := " + data.DataWidth + ";"); 
            context.AppendLine("    C_NUM_CE                       : integer              := " + data.RegisterCount + ";"); 
            // No semicolon here, because VHDL forbids one after the last item of a generic list.
            context.AppendLine("    C_IP_INTR_NUM                  : integer              := " + data.InterruptCount);
            context.AppendLine("  );");
            context.AppendLine("  port");
            context.AppendLine("  (");
            context.AppendLine("    Bus2IP_Clk                     : in  std_logic;"); 
            context.AppendLine("    Bus2IP_Reset                   : in  std_logic;"); 
            // Entity ports ascend ("0 to N-1") while the component ports descend ("downto"), and
            // VHDL associates whole arrays by position, so entity bit 0 connects to the
            // component's highest bit, for example Bus2IP_Data(0) to bit 31 when DataWidth is 32.
            context.AppendLine("    IP2Bus_IntrEvent               : out std_logic_vector(0 to C_IP_INTR_NUM-1);"); 
            context.AppendLine("    Bus2IP_Data                    : in  std_logic_vector(0 to C_DWIDTH-1);"); 
            // The byte-enable width is one bit per byte: a C_DWIDTH of 32 gives 4 bits.
            context.AppendLine("    Bus2IP_BE                      : in  std_logic_vector(0 to C_DWIDTH/8-1);"); 
            context.AppendLine("    Bus2IP_RdCE                    : in  std_logic_vector(0 to C_NUM_CE-1);"); 
            context.AppendLine("    Bus2IP_WrCE                    : in  std_logic_vector(0 to C_NUM_CE-1);"); 
            context.AppendLine("    IP2Bus_Data                    : out std_logic_vector(0 to C_DWIDTH-1);"); 
            context.AppendLine("    IP2Bus_Ack                     : out std_logic;"); 
            context.AppendLine("    IP2Bus_Retry                   : out std_logic;"); 
            context.AppendLine("    IP2Bus_Error                   : out std_logic;"); 
            context.AppendLine("    IP2Bus_ToutSup                 : out std_logic");
            context.AppendLine("  );");
            context.AppendLine("end entity user_logic;");
            context.AppendLine();
            context.AppendLine("architecture IMP of user_logic is");
            context.AppendLine();
            context.AppendLine("  component " + data.DatapathName);
            context.AppendLine("      port (");
            context.AppendLine("          Bus2IP_Data : in std_logic_vector(" + (data.DataWidth -  1) + " downto 0);");
            // This width is fixed at four bits and is mapped to the entity's C_DWIDTH/8-bit port,
            // so the two widths agree when DataWidth is 32.
            context.AppendLine("          Bus2IP_BE : in std_logic_vector(3 downto 0);");
            // A single register makes the enables plain std_logic; otherwise they become vectors,
            // e.g. RegisterCount 4 gives "3 downto 0".
            var isScalar = data.RegisterCount == 1;
            if (isScalar)
            {
                context.AppendLine("          Bus2IP_RdCE : in std_logic;");
                context.AppendLine("          Bus2IP_WrCE : in std_logic;");
            }
            else
            {
                context.AppendLine("          Bus2IP_RdCE : in std_logic_vector(" + (data.RegisterCount - 1) + " downto 0);");
                context.AppendLine("          Bus2IP_WrCE : in std_logic_vector(" + (data.RegisterCount - 1) + " downto 0);");
            }
            // The same scalar-or-vector choice is made for the interrupt output, keyed on
            // InterruptCount.
            isScalar = data.InterruptCount == 1;
            if (isScalar)
                context.AppendLine("          out_IP2Bus_IntrEvent : out std_logic;");
            else
                context.AppendLine("          out_IP2Bus_IntrEvent : out std_logic_vector(" + (data.InterruptCount - 1) + " downto 0);");
            context.AppendLine("          out_IP2Bus_Data : out std_logic_vector(" + (data.DataWidth - 1) + " downto 0);");
            context.AppendLine("          out_IP2Bus_Ack : out std_logic;");
            context.AppendLine("          out_IP2Bus_Retry : out std_logic;");
            context.AppendLine("          out_IP2Bus_Error : out std_logic;");
            // This line keeps its semicolon because clock and reset follow; reset, the last port,
            // has none.
            context.AppendLine("          out_IP2Bus_ToutSup : out std_logic;");
            context.AppendLine("          clock : in std_logic;");
            context.AppendLine("          reset : in std_logic");
            context.AppendLine("      );");
            context.AppendLine("  end component;");
            context.AppendLine();
            context.AppendLine("begin");
            context.AppendLine();
            // The instance label is "label_" followed by DatapathName.
            context.AppendLine("  label_" + data.DatapathName + " : " + data.DatapathName + " port map (");
            context.AppendLine("      Bus2IP_Data => Bus2IP_Data,");
            context.AppendLine("      Bus2IP_BE => Bus2IP_BE,");
            // The flag is recomputed here because the interrupt test overwrote it; it must repeat
            // the declaration's register-count choice.
            isScalar = data.RegisterCount == 1;
            if (isScalar)
            {
                // The entity port stays a one-element vector, so element (0) is selected to fit
                // the scalar component port.
                context.AppendLine("      Bus2IP_RdCE => Bus2IP_RdCE(0),");
                context.AppendLine("      Bus2IP_WrCE => Bus2IP_WrCE(0),");
            }
            else
            {
                context.AppendLine("      Bus2IP_RdCE => Bus2IP_RdCE,");
                context.AppendLine("      Bus2IP_WrCE => Bus2IP_WrCE,");
            }
            isScalar = data.InterruptCount == 1;
            // As with the enables, the single-interrupt case connects element (0) of the entity
            // vector.
            if (isScalar)
                context.AppendLine("      out_IP2Bus_IntrEvent => IP2Bus_IntrEvent(0),");
            else
                context.AppendLine("      out_IP2Bus_IntrEvent => IP2Bus_IntrEvent,");
            context.AppendLine("      out_IP2Bus_Data => IP2Bus_Data,");
            context.AppendLine("      out_IP2Bus_Ack => IP2Bus_Ack,");
            context.AppendLine("      out_IP2Bus_Retry => IP2Bus_Retry,");
            context.AppendLine("      out_IP2Bus_Error => IP2Bus_Error,");
            context.AppendLine("      out_IP2Bus_ToutSup => IP2Bus_ToutSup,");
            // The component's clock and reset are driven directly by the bus clock and reset.
            context.AppendLine("      clock => Bus2IP_Clk,");
            context.AppendLine("      reset => Bus2IP_Reset");
            context.AppendLine("  );");
            context.AppendLine();
            context.AppendLine("end IMP;");
            return context.ToString();
        }
    }
}
