using System;

namespace Peltatro.Toad.Application.Actions
{
    /// <summary>
    /// Inserts an OPB slave ip block with one register at 0x80000000: the terminals of the
    /// simulator's opbipifslave block and the four parameters that synthesis as an OPB slave reads.
    /// </summary>
    public class InsertOpbSlaveIpBlockAction : InsertGezelTextAction
    {
        private const string skeleton =
            "ipblock opb_slave(in  IP2Bus_Data : ns(32);\n" +
            "                  in  IP2Bus_Ack, IP2Bus_Retry, IP2Bus_Error, IP2Bus_ToutSup : ns(1);\n" +
            "                  in  IP2Bus_IntrEvent : ns(1);\n" +
            "                  out Bus2IP_Data : ns(32);\n" +
            "                  out Bus2IP_BE : ns(4);\n" +
            "                  out Bus2IP_RdCE, Bus2IP_WrCE : ns(1)) {\n" +
            "  iptype \"opbipifslave\";\n" +
            "  ipparm \"low_address=80000000\";\n" +
            "  ipparm \"high_address=800003FF\";\n" +
            "  ipparm \"registers=1\";\n" +
            "  ipparm \"interrupts=1\";\n" +
            "}\n";

        public override void Execute(object sender, EventArgs e)
        {
            Insert(skeleton);
        }
    }
}
