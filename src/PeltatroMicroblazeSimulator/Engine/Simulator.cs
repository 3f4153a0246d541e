using System;
using System.Collections.Generic;
using System.IO;
using Peltatro.Gezel.Simulator.Reference;
using Peltatro.Gezel.Simulator.Reference.IpBlocks;
using Peltatro.Microblaze.Elf;
using Peltatro.Microblaze.Simulator.Engine.Instructions;

namespace Peltatro.Microblaze.Simulator.Engine
{
    /// <summary>
    /// Runs a MicroBlaze program: builds the memory space of the Core from a PlatformDescription,
    /// loads the sections of an ELF file into it and steps fetch, decode and execute until the
    /// program ends (the word 0, see Nop), Stop is called or the cycle limit is reached.
    /// </summary>
    public class Simulator
    {
        public enum EndReason
        {
            ProgramEnded,
            Stopped,
            CycleLimit,
            Error
        }

        private const uint SHF_ALLOC = 0x2;
        private const uint SHF_EXECINSTR = 0x4;

        private Core core = new Core();
        private Disassembler disassembler = new Disassembler();
        private ElfFile elfFile;
        private Instruction currentInstruction;
        private long cycleCount;
        private long cycleLimit;
        private volatile bool stopRequested;
        private Simulation gezelSimulation;
        private TextWriter opbIpifOutputWriter = Console.Out;

        /// <summary>
        /// Raised with a line of text when a program is loaded, when a run starts and when it ends.
        /// </summary>
        public event EventHandler<ProgressEventArgs> Progress;

        public Core Core
        {
            get { return core; }
        }

        /// <summary>
        /// The program loaded by LoadElf, or null.
        /// </summary>
        public ElfFile ElfFile
        {
            get { return elfFile; }
        }

        /// <summary>
        /// The sum of the CycleCount of every instruction executed since the program was loaded.
        /// </summary>
        public long CycleCount
        {
            get { return cycleCount; }
        }

        /// <summary>
        /// Run ends once CycleCount reaches this value; 0 means no limit.
        /// </summary>
        public long CycleLimit
        {
            get { return cycleLimit; }
            set { cycleLimit = value; }
        }

        /// <summary>
        /// The GEZEL simulation whose OPB slaves are mapped, or null.
        /// </summary>
        public Simulation GezelSimulation
        {
            get { return gezelSimulation; }
        }

        /// <summary>
        /// Takes a line for each bus access to a GEZEL OPB slave; standard output unless set.
        /// </summary>
        public TextWriter OpbIpifOutputWriter
        {
            get { return opbIpifOutputWriter; }
            set { opbIpifOutputWriter = value; }
        }

        /// <summary>
        /// Creates each component of the platform from its assembly and type name, gives it its
        /// address range, maps it and initializes it.
        /// </summary>
        public Simulator(PlatformDescription platform)
        {
            foreach (PlatformDescription.ComponentReference component in platform.Components)
            {
                Type type = Type.GetType(component.TypeName + ", " + component.AssemblyName, true);
                IMemorySegment segment = (IMemorySegment)Activator.CreateInstance(type);
                segment.LowAddress = component.LowAddress;
                segment.HighAddress = component.HighAddress;
                AddMemorySegment(segment);
                segment.Initialize(this);
            }
        }

        /// <summary>
        /// Builds the platform, then maps a GEZEL OPB slave over each opbipifslave block of a GEZEL
        /// simulation that Setup has prepared, at the addresses of the block.
        /// </summary>
        public Simulator(PlatformDescription platform, Simulation gezelSimulation) : this(platform)
        {
            this.gezelSimulation = gezelSimulation;
            foreach (AbstractIpBlock block in gezelSimulation.IpBlocks.Values)
            {
                OpbIpifSlave slave = block as OpbIpifSlave;
                if (slave == null) continue;
                IMemorySegment segment = new Components.GezelOpbSlave.GezelOpbSlave(this, slave);
                AddMemorySegment(segment);
                segment.Initialize(this);
            }
        }

        /// <summary>
        /// Runs one cycle of the GEZEL simulation.
        /// </summary>
        public void StepGezelSimulation()
        {
            gezelSimulation.Step();
        }

        /// <summary>
        /// Maps a segment that was created and set up in code, such as one that has no parameterless
        /// constructor; Initialize is not called on it.
        /// </summary>
        public void AddMemorySegment(IMemorySegment segment)
        {
            core.MemorySpace.RegisterMemorySegment(segment);
        }

        /// <summary>
        /// Copies every allocated section that has bytes in the file to its address (NOBITS sections
        /// such as .bss keep the zeroes the memory starts with) and sets Pc to the entry point.
        /// </summary>
        public void LoadElf(string fileName)
        {
            elfFile = new ElfFile(fileName);
            int loaded = 0;
            foreach (ElfSectionHeader section in elfFile.SectionHeaders)
            {
                if ((section.Sh_flags & SHF_ALLOC) == 0 || section.Sh_size == 0
                    || section.Sh_type == ElfSectionHeader.Sh_Type.SHT_NOBITS) continue;
                core.MemorySpace.Load(section.Content, section.Sh_addr);
                loaded++;
            }
            core.Pc = elfFile.Header.E_entry;
            cycleCount = 0;
            OnProgress(string.Format("Loaded {0}: {1} sections, entry 0x{2,8:X8}", fileName, loaded, core.Pc));
        }

        /// <summary>
        /// Runs on the calling thread until the program ends, Stop is called, the cycle limit is
        /// reached or an instruction fails (an unknown or unimplemented instruction, or an access
        /// outside the memory map).
        /// </summary>
        public EndReason Run()
        {
            stopRequested = false;
            OnProgress(string.Format("Running from 0x{0,8:X8}", core.Pc));
            EndReason reason;
            string detail = "";
            try
            {
                while (true)
                {
                    if (stopRequested) { reason = EndReason.Stopped; break; }
                    if (cycleLimit > 0 && cycleCount >= cycleLimit) { reason = EndReason.CycleLimit; break; }
                    Step();
                }
            }
            catch (DecodeException)
            {
                // Nop.Execute throws it for the word 0: the program has ended.
                reason = EndReason.ProgramEnded;
            }
            catch (Exception exception)
            {
                reason = EndReason.Error;
                detail = (currentInstruction == null ? ": " : " (" + currentInstruction + "): ") + exception.Message;
            }
            OnProgress(string.Format("{0} at 0x{1,8:X8} after {2} cycles{3}", reason, core.Pc, cycleCount, detail));
            return reason;
        }

        /// <summary>
        /// May be called from another thread; Run ends before its next instruction.
        /// </summary>
        public void Stop()
        {
            stopRequested = true;
        }

        public void CleanUp()
        {
            core.MemorySpace.CleanUp();
        }

        /// <summary>
        /// Opens the disassembly window of the executable sections of the loaded program, with the
        /// function symbols beside their addresses. Call it on the UI thread.
        /// </summary>
        public void ShowDisassembly()
        {
            Dictionary<uint, string> functions = new Dictionary<uint, string>();
            if (elfFile.SymbolTable != null)
            {
                foreach (ElfSymbolTableEntry symbol in elfFile.SymbolTable.Entries)
                    if (symbol.Type == ElfSymbolTableEntry.SymbolType.STT_FUNC) functions[symbol.St_value] = symbol.Name;
            }

            // A Disassembler of its own, because Run may be decoding on another thread.
            Disassembler viewDisassembler = new Disassembler();
            List<Instruction> instructions = new List<Instruction>();
            foreach (ElfSectionHeader section in elfFile.SectionHeaders)
            {
                if ((section.Sh_flags & SHF_EXECINSTR) != 0)
                    instructions.AddRange(viewDisassembler.Disassemble(section.Sh_addr, section.Content));
            }

            string name;
            foreach (Instruction instruction in instructions)
                if (functions.TryGetValue(instruction.Address, out name)) instruction.Symbol = name;

            DisassemblerViewForm.Show(instructions.ToArray());
        }

        /// <summary>
        /// One instruction and, after a taken delayed branch, its delay slot. Branches set Pc to
        /// their target themselves, so the target is kept while the slot runs.
        /// </summary>
        private void Step()
        {
            uint pc = core.Pc;
            Execute(pc);
            if (core.DelayedBranchActive)
            {
                core.DelayedBranchActive = false;
                core.DelayedBranchDestination = core.Pc;
                Execute(pc + 4);
                core.Pc = core.DelayedBranchDestination;
            }
        }

        /// <summary>
        /// Pc holds the instruction's own address while it executes: relative branches and link
        /// registers use it. If the instruction does not move Pc, Pc goes on to the next word.
        /// </summary>
        private void Execute(uint address)
        {
            currentInstruction = null;
            core.Pc = address;
            uint word = core.MemorySpace.ReadWord(address);
            currentInstruction = disassembler.DisassembleInstruction(address, word);
            if (currentInstruction == null) throw new UnknownInstructionException(word);

            core.OldProgramCounter = address;
            core.PcChanged = false;
            currentInstruction.Execute(core);
            if (!core.PcChanged) core.Pc = address + 4;

            // An imm prefix holds for the one instruction after it.
            if (!(currentInstruction is Imm)) core.ImmediateValueSet = false;
            cycleCount += currentInstruction.CycleCount;
        }

        private void OnProgress(string text)
        {
            EventHandler<ProgressEventArgs> handler = Progress;
            if (handler != null) handler(this, new ProgressEventArgs(text));
        }
    }
}
