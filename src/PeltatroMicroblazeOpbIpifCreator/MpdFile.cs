/*
 * Builds the text of an MPD peripheral description for an OPB slave core and returns it as one
 * string. The text holds a BEGIN line with the core name, then fixed options, the SOPB slave bus
 * interface, parameters including the address pair, the bus and interrupt ports, and END.
 * Everything apart from the name and the two addresses is constant, so the method keeps no state
 * and needs no call order.
 */
using System.Text;

namespace Peltatro.Microblaze.OpbIpifCreator
{
    public class MpdFile
    {
        /// <summary>
        /// Only data.Name and the addresses are taken from the settings. Version, widths and the
        /// register and interrupt counts do not reach this text, so the output is the same for any
        /// values of those.
        /// </summary>
        public static string Format(OpbIpifCreatorData data)
        {
            // Each AppendLine adds Environment.NewLine, so the returned text ends with a line
            // break after END.
            var builder = new StringBuilder();

            builder.AppendLine(string.Format("BEGIN {0}", data.Name));
            builder.AppendLine();
            builder.AppendLine("OPTION IPTYPE = PERIPHERAL");
            builder.AppendLine("OPTION IMP_NETLIST = TRUE");
            builder.AppendLine("OPTION HDL = VHDL");
            builder.AppendLine("OPTION IP_GROUP = MICROBLAZE_PPC:USER");
            builder.AppendLine("OPTION CORE_STATE = DEVELOPMENT");
            builder.AppendLine();
            builder.AppendLine("## Bus Interfaces");
            builder.AppendLine("BUS_INTERFACE BUS = SOPB, BUS_TYPE = SLAVE, BUS_STD = OPB");
            builder.AppendLine();
            builder.AppendLine("## Generics for VHDL or Parameters for Verilog");
            // MIN_SIZE requires at least 0x400 bytes of address space.
            builder.AppendLine(string.Format("PARAMETER C_BASEADDR = 0x{0:x8}, DT = std_logic_vector, MIN_SIZE = 0x400, BUS = SOPB, ADDRESS = BASE, PAIR = C_HIGHADDR", data.BaseAddress));
            // Like the base address line, x8 pads to eight lowercase hex digits: a HighAddress of
            // 0x3FF is written as 0x000003ff.
            builder.AppendLine(string.Format("PARAMETER C_HIGHADDR = 0x{0:x8}, DT = std_logic_vector, BUS = SOPB, ADDRESS = HIGH, PAIR = C_BASEADDR", data.HighAddress));
            builder.AppendLine("PARAMETER C_OPB_AWIDTH = 32, DT = INTEGER, BUS = SOPB");
            builder.AppendLine("PARAMETER C_OPB_DWIDTH = 32, DT = INTEGER, BUS = SOPB");
            builder.AppendLine("PARAMETER C_USER_ID_CODE = 3, DT = INTEGER");
            builder.AppendLine("PARAMETER C_FAMILY = virtex2p, DT = STRING");
            builder.AppendLine();
            builder.AppendLine("## Ports");
            builder.AppendLine("PORT OPB_Clk = \"\", DIR = I, SIGIS = Clk, BUS = SOPB");
            builder.AppendLine("PORT OPB_Rst = OPB_Rst, DIR = I, SIGIS = Rst, BUS = SOPB");
            // The range is left as an expression on C_OPB_DWIDTH, so with the 32 set above it
            // spans bits 0 to 31.
            builder.AppendLine("PORT Sl_DBus = Sl_DBus, DIR = O, VEC = [0:(C_OPB_DWIDTH-1)], BUS = SOPB");
            builder.AppendLine("PORT Sl_errAck = Sl_errAck, DIR = O, BUS = SOPB");
            builder.AppendLine("PORT Sl_retry = Sl_retry, DIR = O, BUS = SOPB");
            builder.AppendLine("PORT Sl_toutSup = Sl_toutSup, DIR = O, BUS = SOPB");
            builder.AppendLine("PORT Sl_xferAck = Sl_xferAck, DIR = O, BUS = SOPB");
            builder.AppendLine("PORT OPB_ABus = OPB_ABus, DIR = I, VEC = [0:(C_OPB_AWIDTH-1)], BUS = SOPB");
            // With C_OPB_DWIDTH at 32, (32/8)-1 gives [0:3], one byte enable for each byte of the
            // data bus.
            builder.AppendLine("PORT OPB_BE = OPB_BE, DIR = I, VEC = [0:((C_OPB_DWIDTH/8)-1)], BUS = SOPB");
            builder.AppendLine("PORT OPB_DBus = OPB_DBus, DIR = I, VEC = [0:(C_OPB_DWIDTH-1)], BUS = SOPB");
            builder.AppendLine("PORT OPB_RNW = OPB_RNW, DIR = I, BUS = SOPB");
            builder.AppendLine("PORT OPB_select = OPB_select, DIR = I, BUS = SOPB");
            builder.AppendLine("PORT OPB_seqAddr = OPB_seqAddr, DIR = I, BUS = SOPB");
            // The interrupt port is written with level-high sensitivity whatever InterruptCount
            // holds.
            builder.AppendLine("PORT IP2INTC_Irpt = \"\", DIR = O, SIGIS = INTERRUPT, SENSITIVITY = LEVEL_HIGH");
            builder.AppendLine();
            builder.AppendLine("END");

            return builder.ToString();
        }
    }
}
