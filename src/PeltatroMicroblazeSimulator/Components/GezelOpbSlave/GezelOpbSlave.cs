/*
 * Bridges processor bus accesses onto a simulated GEZEL OPB IPIF slave. Each word read or write
 * raises the chip-enable bit for the addressed register, steps the GEZEL simulation, drops the
 * enables again and logs the access to the simulator's OPB IPIF output writer. The address window
 * is taken from the IP block at construction, and a read returns data only if the block
 * acknowledged it.
 */
using System;
using Peltatro.Microblaze.Simulator.Engine;
using Peltatro.Gezel.Simulator.Reference.IpBlocks;
using Peltatro.Gezel.Simulator.Reference;

namespace Peltatro.Microblaze.Simulator.Components.GezelOpbSlave
{
    public class GezelOpbSlave : OpbPeripheral
    {
        private Engine.Simulator simulator;
        private OpbIpifSlave gezelIpBlock;

        public GezelOpbSlave(Engine.Simulator simulator, OpbIpifSlave gezelIpBlock)
        {
            this.simulator = simulator;
            this.gezelIpBlock = gezelIpBlock;
            // The IP block's high address is the last byte of the window, a segment's the first past it.
            LowAddress = gezelIpBlock.LowAddress;
            HighAddress = gezelIpBlock.HighAddress + 1;
        }

        /// <summary>
        /// Register 0 gets the highest of the block's Registers bits, and each later 4-byte
        /// register gets the next lower one; with 4 registers, LowAddress+8 gives index 2 and mask
        /// 0x8 &gt;&gt; 2 = 0x2.
        /// </summary>
        uint addressToBitSelect(uint address)
        {
            uint localAddress = (address - LowAddress);
            int registerIndex = (int)localAddress / 4;
            return (uint)(0x1 << ((int)gezelIpBlock.Registers - 1)) >> registerIndex;
        }

        public override uint ReadWord(uint address)
        {
            uint mask = addressToBitSelect(address);

            gezelIpBlock.WriteBus2IP_RdCE(mask);

            simulator.StepGezelSimulation();

            gezelIpBlock.WriteBus2IP_RdCE(0);

            // Without an acknowledge the read yields 0 rather than whatever is on the data lines.
            uint value = (gezelIpBlock.ReadIP2Bus_Ack() == 1) ? gezelIpBlock.ReadIP2Bus_Data() : 0;

            string line = string.Format("rd cycle: {0,10} address: 0x{1,8:X8} value: 0x{2,8:X8}", simulator.GezelSimulation.Cycle - 1, address, value);

            simulator.OpbIpifOutputWriter.WriteLine(line);

            return value;
        }

        public override void WriteWord(uint address, uint word)
        {
            uint mask = addressToBitSelect(address);

            gezelIpBlock.WriteBus2IP_WrCE(mask);
            gezelIpBlock.WriteBus2IP_Data(word);

            simulator.StepGezelSimulation();

            // Enables and data are cleared after the step, so the strobe is held only for that
            // step.
            gezelIpBlock.WriteBus2IP_WrCE(0);
            gezelIpBlock.WriteBus2IP_Data(0);

            string line = string.Format("wr cycle: {0,10} address: 0x{1,8:X8} value: 0x{2,8:X8}", simulator.GezelSimulation.Cycle-1, address, word);

            simulator.OpbIpifOutputWriter.WriteLine(line);
        }

        /// <summary>
        /// The constructor has taken the simulator and the block; nothing is left to set up.
        /// </summary>
        public override void Initialize(Engine.Simulator simulator)
        {
        }
    }
}
