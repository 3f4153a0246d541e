namespace Peltatro.Microblaze.Simulator.Engine.Instructions
{
  public class Rsubi: Instruction
  {
    public enum RsubiInstructionKind
    {
      None,
      rsubikc,
      rsubic,
      rsubik,
      rsubi
    }

    private RsubiInstructionKind kind;

    public override int CycleCount
    {
      get 
      {
        //rsubi: subtract with immediate value
        return 1;
      }
    }

    public Rsubi(uint address, uint value)
      : base(address, value)
    {
      // Opcode bits masked with 0x6 give 0x0 rsubi, 0x2 rsubic, 0x4 rsubik and 0x6 rsubikc. All
      // four cover every value.
      kind = ((Opcode & 0x6 )== 0x6)  ? RsubiInstructionKind.rsubikc:
              ((Opcode & 0x6) == 0x2) ? RsubiInstructionKind.rsubic:
              ((Opcode & 0x6) == 0x4) ? RsubiInstructionKind.rsubik:
              ((Opcode & 0x6) == 0x0) ? RsubiInstructionKind.rsubi:
              RsubiInstructionKind.None;
      
      if (kind == RsubiInstructionKind.None)
        throw new UnknownInstructionException(value);
    }

    public override void Execute(Core core)
    {
      //read carry apriori
      bool useCarryIn = kind == RsubiInstructionKind.rsubic  ||
                   kind == RsubiInstructionKind.rsubikc;

      //no carry out
      bool keepCarry = kind == RsubiInstructionKind.rsubik ||
                   kind == RsubiInstructionKind.rsubikc;

      //get the carry if we are intereted in it.
	  uint carry = (uint)(core.ArithmeticCarry ? 1 : 0);      
      
      //get bit complement of RA
      ulong notRa    = (ulong)~core.ReadRegister(SourceRegisterA);

      //get the result into long so that overflow can be detected.

      //Add without carry in case
      ulong result = (!useCarryIn) ? ((ulong)GetImmediateValue(core) + (notRa + 1)) :
                                       ((ulong)GetImmediateValue(core) + (notRa + carry));

      //calculate the carry out   (overflow occured)
      core.WriteRegister(DestinationRegister, (uint)result, Address);

      //set the carry flag
      if (!keepCarry)
        core.ArithmeticCarry = (result > uint.MaxValue);
    }

    public override string ToString()
    {
      // The enum member names double as mnemonics in the output.
      return string.Format("{0} r{1}, r{2}, {3}", kind, DestinationRegister, SourceRegisterA, ImmediateValue);
    }
  }
}
