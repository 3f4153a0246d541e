using System;
using Peltatro.Math;

namespace Peltatro.Gezel.Simulator.Reference.IpBlocks
{
    /// <summary>
    /// The bus side of an OPB IPIF slave, driven by a MicroBlaze simulation: each bus access sets
    /// the Bus2IP values, runs one cycle and reads the IP2Bus answer the datapath gave in it. The
    /// terminals are those of the user logic the OPB IPIF creator generates: inputs IP2Bus_Data,
    /// IP2Bus_Ack, IP2Bus_Retry, IP2Bus_Error, IP2Bus_ToutSup, IP2Bus_IntrEvent, then outputs
    /// Bus2IP_Data, Bus2IP_BE, Bus2IP_RdCE, Bus2IP_WrCE (one chip enable bit per register).
    /// </summary>
    [IpBlock("opbipifslave")]
    public class OpbIpifSlave : AbstractIpBlock
    {
        private const int PinIP2BusData = 0;
        private const int PinIP2BusAck = 1;
        private const int PinBus2IPData = 6;
        private const int PinBus2IPBE = 7;
        private const int PinBus2IPRdCE = 8;
        private const int PinBus2IPWrCE = 9;

        private static readonly string[] TerminalNames = {
            "IP2Bus_Data", "IP2Bus_Ack", "IP2Bus_Retry", "IP2Bus_Error", "IP2Bus_ToutSup", "IP2Bus_IntrEvent",
            "Bus2IP_Data", "Bus2IP_BE", "Bus2IP_RdCE", "Bus2IP_WrCE" };

        private uint bus2IPData;
        private uint bus2IPRdCE;
        private uint bus2IPWrCE;

        public OpbIpifSlave(string name) : base(name) { }

        /// <summary>
        /// First address of the slave's window (ipparm low_address, hexadecimal).
        /// </summary>
        public uint LowAddress { get; private set; }

        /// <summary>
        /// Last address of the slave's window (ipparm high_address, hexadecimal).
        /// </summary>
        public uint HighAddress { get; private set; }

        /// <summary>
        /// Number of registers, the width of the chip enables (ipparm registers, decimal).
        /// </summary>
        public uint Registers { get; private set; }

        /// <summary>
        /// Width of IP2Bus_IntrEvent (ipparm interrupts, decimal).
        /// </summary>
        public uint Interrupts { get; private set; }

        public override void SetParameter(string parameter)
        {
            string name = parameter.Substring(0, parameter.IndexOf('=')).Trim();
            string value = parameter.Substring(parameter.IndexOf('=') + 1).Trim();
            switch (name)
            {
                case "interrupts": Interrupts = UInt32.Parse(value); break;
                case "low_address": LowAddress = Convert.ToUInt32(value, 16); break;
                case "high_address": HighAddress = Convert.ToUInt32(value, 16); break;
                case "registers": Registers = UInt32.Parse(value); break;
                default: throw new InvalidOperationException("invalid parameter '" + name + "'");
            }
        }

        public override bool CheckTerminal(int n, string tname, IoDirection dir)
        {
            return n < TerminalNames.Length && tname == TerminalNames[n]
                && dir == (n < PinBus2IPData ? IoDirection.Input : IoDirection.Output);
        }

        public void WriteBus2IP_RdCE(uint mask) { bus2IPRdCE = mask; }

        public void WriteBus2IP_WrCE(uint mask) { bus2IPWrCE = mask; }

        public void WriteBus2IP_Data(uint value) { bus2IPData = value; }

        public uint ReadIP2Bus_Ack() { return ioValues[PinIP2BusAck].ToUInt(); }

        public uint ReadIP2Bus_Data() { return ioValues[PinIP2BusData].ToUInt(); }

        /// <summary>
        /// The datapath computes its answer from this block's outputs in the same cycle, so pulling
        /// an output only publishes the bus values; the cycle's own call reads the answer.
        /// </summary>
        public override void Evaluate(long g, bool topLevelCall)
        {
            if (topLevelCall)
                base.Evaluate(g, true);
            else
                Run();
        }

        public override void Run()
        {
            ioValues[PinBus2IPData].Assign(bus2IPData);
            ioValues[PinBus2IPBE].Assign(15);   // every access is a word: all four byte enables
            ioValues[PinBus2IPRdCE].Assign(bus2IPRdCE);
            ioValues[PinBus2IPWrCE].Assign(bus2IPWrCE);
        }
    }
}
