using System;
using System.Text;

namespace Peltatro.Microblaze.OpbIpifCreator
{
    public class PaoFile
    {
        public static string Format(OpbIpifCreatorData data)
        {
            var cntxt = new StringBuilder();
            // These fixed entries do not depend on data, so every generated listing starts with
            // the same block.
            cntxt.AppendLine("lib proc_common_v2_00_a proc_common_pkg vhdl");
            cntxt.AppendLine("lib proc_common_v2_00_a family vhdl");
            cntxt.AppendLine("lib proc_common_v2_00_a or_muxcy vhdl");
            cntxt.AppendLine("lib proc_common_v2_00_a or_gate vhdl");
            cntxt.AppendLine("lib proc_common_v2_00_a counter_bit vhdl");
            cntxt.AppendLine("lib proc_common_v2_00_a counter vhdl");
            cntxt.AppendLine("lib proc_common_v2_00_a inferred_lut4 vhdl");
            cntxt.AppendLine("lib proc_common_v2_00_a srl_fifo2 vhdl");
            cntxt.AppendLine("lib proc_common_v2_00_a pf_counter_bit vhdl");
            cntxt.AppendLine("lib proc_common_v2_00_a pf_counter vhdl");
            cntxt.AppendLine("lib proc_common_v2_00_a pf_counter_top vhdl");
            cntxt.AppendLine("lib proc_common_v2_00_a pf_occ_counter vhdl");
            cntxt.AppendLine("lib proc_common_v2_00_a pf_occ_counter_top vhdl");
            cntxt.AppendLine("lib proc_common_v2_00_a pf_adder_bit vhdl");
            cntxt.AppendLine("lib proc_common_v2_00_a pf_adder vhdl");
            cntxt.AppendLine("lib proc_common_v2_00_a pf_dpram_select vhdl");
            cntxt.AppendLine("lib proc_common_v2_00_a srl16_fifo vhdl");
            cntxt.AppendLine("lib proc_common_v2_00_a pselect vhdl");
            cntxt.AppendLine("lib proc_common_v2_00_a valid_be vhdl");
            cntxt.AppendLine("lib proc_common_v2_00_a ld_arith_reg vhdl");
            cntxt.AppendLine("lib proc_common_v2_00_a mux_onehot vhdl");
            cntxt.AppendLine("lib proc_common_v2_00_a down_counter vhdl");
            cntxt.AppendLine("lib proc_common_v2_00_a ipif_pkg vhdl");
            cntxt.AppendLine("lib proc_common_v2_00_a ipif_steer vhdl");
            cntxt.AppendLine("lib proc_common_v2_00_a direct_path_cntr_ai vhdl");
            cntxt.AppendLine("lib interrupt_control_v1_00_a interrupt_control vhdl");
            cntxt.AppendLine("lib wrpfifo_v1_01_b pf_dly1_mux vhdl");
            cntxt.AppendLine("lib wrpfifo_v1_01_b ipif_control_wr vhdl");
            cntxt.AppendLine("lib wrpfifo_v1_01_b wrpfifo_dp_cntl vhdl");
            cntxt.AppendLine("lib wrpfifo_v1_01_b wrpfifo_top vhdl");
            cntxt.AppendLine("lib rdpfifo_v1_01_b ipif_control_rd vhdl");
            cntxt.AppendLine("lib rdpfifo_v1_01_b rdpfifo_dp_cntl vhdl");
            cntxt.AppendLine("lib rdpfifo_v1_01_b rdpfifo_top vhdl");
            cntxt.AppendLine("lib opb_ipif_v3_01_c reset_mir vhdl");
            cntxt.AppendLine("lib opb_ipif_v3_01_c brst_addr_cntr vhdl");
            cntxt.AppendLine("lib opb_ipif_v3_01_c opb_flex_addr_cntr vhdl");
            cntxt.AppendLine("lib opb_ipif_v3_01_c brst_addr_cntr_reg vhdl");
            cntxt.AppendLine("lib opb_ipif_v3_01_c opb_be_gen vhdl");
            cntxt.AppendLine("lib opb_ipif_v3_01_c srl_fifo3 vhdl");
            cntxt.AppendLine("lib opb_ipif_v3_01_c write_buffer vhdl");
            cntxt.AppendLine("lib opb_ipif_v3_01_c opb_bam vhdl");
            cntxt.AppendLine("lib opb_ipif_v3_01_c opb_ipif vhdl");
            // Library entries use each item's LibraryFileName, while the Files loop below writes
            // each element's string form directly.
            foreach (var l in data.Libraries)
                cntxt.AppendLine(String.Format("lib {0} {1} vhdl", data.NameVersionRevisionString, l.LibraryFileName));
            foreach (var f in data.Files)
                cntxt.AppendLine(String.Format("lib {0} {1} vhdl", data.NameVersionRevisionString, f));
            // The user_logic entry is emitted after all library and file entries and just before
            // the line for the entity named data.Name.
            cntxt.AppendLine(String.Format("lib {0} user_logic vhdl", data.NameVersionRevisionString));
            cntxt.AppendLine(String.Format("lib {0} {1} vhdl", data.NameVersionRevisionString, data.Name));
            return cntxt.ToString();
        }
    }
}
