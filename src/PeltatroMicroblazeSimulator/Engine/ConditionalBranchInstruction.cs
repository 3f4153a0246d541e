/*
 * Base for conditional branches, keeping whether the last Execute took the branch so that a
 * subclass's CycleCount can depend on it.
 */
namespace Peltatro.Microblaze.Simulator.Engine
{
    public abstract class ConditionalBranchInstruction : Instruction
    {
        /// <summary>
        /// Starts as Undetermined, which the subclasses' CycleCount treats as taken.
        /// </summary>
        private BranchInstructionCycleCountStatus branchStatus;

        protected BranchInstructionCycleCountStatus BranchStatus
        {
            get { return branchStatus; }
            set { branchStatus = value; }
        }

        public ConditionalBranchInstruction(uint address, uint value) : base(address,value)
        {
        }
    }
}
