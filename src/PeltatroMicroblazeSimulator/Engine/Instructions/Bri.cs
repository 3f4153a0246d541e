/*
 * Unconditional immediate branch whose six forms are decoded from the rA field. The forms differ
 * in whether the target is relative or absolute, whether the delay flag is raised, and whether rD
 * receives the link. Execute sets the link, then Pc, then the delay flag. The target comes from
 * GetImmediateValue, so a preceding imm supplies its upper 16 bits.
 */
namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
    public class Bri : Instruction
    {
        private BriInstructionKind kind;

        private enum BriInstructionKind
        {
            None,
            bri,	/* branch relative immediate */
            brai,	/* branch abs immediate */
            brid,	/* relative immediate w delay */
            braid,	/* abs immediate with delay */
            brlid,	/* branch relative immediate and link w delay */
            bralid	/* absolute immediate and link w delay*/
        };

        /// <summary>
        /// Delayed forms cost 2 cycles; bri and brai cost 3.
        /// </summary>
        public override int CycleCount
        {
            get
            {
                return (kind == BriInstructionKind.braid ||
                    kind == BriInstructionKind.bralid ||
                    kind == BriInstructionKind.brid ||
                    kind == BriInstructionKind.brlid) ? 2 : 3;
            }
        }

        public Bri(uint address, uint value)
            : base(address, value)
        {
            // Read as bits, 16 marks delay, 8 absolute and 4 link: brlid is 16|4 = 20 and bralid
            // is 16|8|4 = 28. Values such as 4 or 12 match no case and throw.
            uint subOpcode = (value >> 16) & 0x1F;

            switch (subOpcode)
            {
                case 0: kind = BriInstructionKind.bri; break;
                case 8: kind = BriInstructionKind.brai; break;
                case 16: kind = BriInstructionKind.brid; break;
                case 24: kind = BriInstructionKind.braid; break;
                case 20: kind = BriInstructionKind.brlid; break;
                case 28: kind = BriInstructionKind.bralid; break;
                default: kind = BriInstructionKind.None; break;
            }

            if (kind == BriInstructionKind.None) throw new UnknownInstructionException(value);
        }

        public override void Execute(Core core)
        {
            bool haveLinkReg = kind == BriInstructionKind.bralid || kind == BriInstructionKind.brlid;
            bool absolute = kind == BriInstructionKind.brai || kind == BriInstructionKind.braid || kind == BriInstructionKind.bralid;
            bool delayed = kind == BriInstructionKind.braid || kind == BriInstructionKind.bralid || kind == BriInstructionKind.brid || kind == BriInstructionKind.brlid;

            // The link is written before Pc changes, so it receives Pc as it was on entry: with Pc
            // 0x100, brlid r15 with field 0x20 leaves r15 = 0x100 and Pc = 0x120.
            if (haveLinkReg) core.WriteRegister(DestinationRegister, core.Pc, Address);

            uint immediateValue = GetImmediateValue(core);

            if (absolute)
            {
                core.Pc = immediateValue;
            }
            else
            {
                core.Pc = core.Pc + immediateValue;
            }

            if (delayed)
            {
                core.DelayedBranchActive = true;
            }
        }

        public override string ToString()
        {
            if (kind == BriInstructionKind.brlid)
            {
                return string.Format("brlid r{0}, {1}", DestinationRegister, ImmediateValue);
            }
            else if (kind == BriInstructionKind.bralid)
            {
                return string.Format("bralid r{0}, {1}", DestinationRegister, ImmediateValue);
            }
            else
            {
                // Plain and absolute forms print only the kind and the 16-bit field.
                return string.Format("{0} {1}", kind, ImmediateValue);
            }
        }
    }
}
