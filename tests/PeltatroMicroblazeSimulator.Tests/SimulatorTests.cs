/*
 * Runs small MicroBlaze programs, written as instruction words and packed into ELF files by
 * ElfBuilder, through the simulator. Each test checks the registers, memory, end reason and
 * progress messages the program leaves. Load uses a platform of one RAM unless a platform is
 * given, loads the program with the symbols _start at 0 and func at 0x24, and deletes the file.
 * Other tests work on the ELF reader, the disassembly window, the run limits and the memory space
 * directly.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using Peltatro.Microblaze.Elf;
using Peltatro.Microblaze.Simulator.Components.GenericRam;
using Peltatro.Microblaze.Simulator.Engine;
using Xunit;
using static Peltatro.Microblaze.Simulator.Tests.ElfBuilder;

namespace Peltatro.Microblaze.Simulator.Tests
{
    // One collection with the peripheral tests: Mono's GDI+ fails when two threads create windows at once.
    [Collection("Windows")]
    public class SimulatorTests
    {
        internal const uint NOP = 0x80000000, END = 0;   // or r0,r0,r0; the word 0 ends the program
        /// <summary>
        /// addik rd, ra, imm uses opcode 0x0C in the type B format. PeripheralTests uses this
        /// helper too.
        /// </summary>
        internal static uint Addik(uint rd, uint ra, int imm) { return B(0x0C, rd, ra, imm); }

        // Sum 10..1 into r3, store it at 0x100, call func and return.
        static readonly uint[] SumProgram = {
            Addik(3, 0, 0), Addik(4, 0, 10),                        // 00 04
            A(0x04, 3, 3, 4), Addik(4, 4, -1), B(0x2F, 1, 4, -8),   // 08 0C 10  addk; bnei r4, -8
            B(0x3E, 3, 0, 0x100),                                   // 14  swi r3, r0, 0x100
            B(0x2E, 15, 0x14, 12), NOP,                             // 18 1C  brlid r15, 12
            END,                                                    // 20
            Addik(7, 0, 7), B(0x2D, 0x10, 15, 8), NOP };            // 24 28 2C  func: rtsd r15, 8

        /// <summary>
        /// Without a given platform, an 8 KB RAM from 0 to 0x2000 holds both code and data. When
        /// progress is given, it collects the text of each Progress event.
        /// </summary>
        internal static Engine.Simulator Load(uint[] code, List<string> progress = null, PlatformDescription platform = null)
        {
            if (platform == null)
            {
                platform = new PlatformDescription();
                platform.Components.Add(new PlatformDescription.ComponentReference {
                    AssemblyName = "Peltatro.Microblaze.Simulator",
                    TypeName = typeof(GenericRam).FullName, LowAddress = 0, HighAddress = 0x2000 });
            }
            Engine.Simulator simulator = new Engine.Simulator(platform);
            if (progress != null) simulator.Progress += (sender, e) => progress.Add(e.Text);
            // Every program gets the same two symbols, so func at 0x24 matches SumProgram's layout
            // whatever code is passed.
            string file = Write(code, ("_start", 0), ("func", 0x24));
            simulator.LoadElf(file);
            File.Delete(file);
            return simulator;
        }

        [Fact]
        public void RunsSumLoopStoreCallAndReturn()
        {
            List<string> progress = new List<string>();
            Engine.Simulator simulator = Load(SumProgram, progress);

            Assert.Equal(Engine.Simulator.EndReason.ProgramEnded, simulator.Run());

            Core core = simulator.Core;
            // r3 holds 10 + 9 + ... + 1 = 55, and r4 holds the counter that ended at 0. brlid at
            // 0x18 left 0x18 in r15 and jumped 12 bytes to func at 0x24. func set r7 and returned
            // with rtsd to 0x18 + 8 = 0x20, where END stops the run.
            Assert.Equal(new uint[] { 55, 0, 7, 0x18, 0x20 }, new[] { core.R3, core.R4, core.R7, core.R15, core.Pc });
            Assert.Equal(55u, core.MemorySpace.ReadWord(0x100));
            Assert.StartsWith("ProgramEnded at 0x00000020 after ", progress.Last());
        }

        [Fact]
        public void RunsShiftsSpecialRegistersLoadsStoresBranchesAndReturnsAsMicroblazeDoes()
        {
            // Each taken branch skips the Addik r30 after it, so r30 must stay 0. r31 collects 1
            // from the untaken bgt, 2 from the bned delay slot, 4 after rtbd returns to 0xC4 and 8
            // from the rted delay slot, 15 in all.
            uint[] code = {
                Addik(3, 0, -16), B(0x19, 4, 3, 4), B(0x19, 5, 3, 0x204), B(0x19, 6, 3, 0x404),    // 00 bsrli bsrai bslli
                Addik(7, 0, 8), A(0x11, 8, 7, 7, 0x400), A(0x11, 9, 3, 7), A(0x11, 10, 3, 7, 0x200), // 10 bsll bsrl bsra
                B(0x24, 12, 5, 0x41), Addik(20, 0, 3), Addik(21, 0, 5),                             // 20 srl
                A(0x01, 13, 20, 21), A(0x03, 14, 20, 21), B(0x24, 11, 3, 0x01),                     // 2C rsub rsubc sra
                A(0x02, 16, 0, 0),                                                                  // 38 addc: r16 = carry of sra
                B(0x25, 0, 21, 0xC007), B(0x25, 17, 0, 0x8007),                                     // 3C mts rfsr; mfs rfsr
                A(0x23, 18, 20, 21, 0x400), A(0x23, 19, 20, 20, 0x400),                             // 44 pcmpne
                Addik(22, 0, 0x200), B(0x2C, 0, 0, 0x1234), Addik(23, 0, 0x5678), B(0x3E, 23, 22, 0), // 4C imm; swi
                Addik(24, 0, 1), A(0x30, 25, 22, 24), B(0x39, 26, 22, 2),                           // 5C lbu lhui
                Addik(24, 0, 2), A(0x35, 25, 22, 24),                                               // 68 sh
                Addik(29, 0, -1),                                                                   // 70
                A(0x27, 0, 0, 7), Addik(30, 30, 1), A(0x27, 1, 20, 7), Addik(30, 30, 1),            // 74 beq bne (taken)
                A(0x27, 2, 29, 7), Addik(30, 30, 1), A(0x27, 3, 0, 7), Addik(30, 30, 1),            // 84 blt ble
                A(0x27, 4, 20, 7), Addik(30, 30, 1), A(0x27, 5, 0, 7), Addik(30, 30, 1),            // 94 bgt bge
                A(0x27, 4, 0, 7), Addik(31, 31, 1),                                                 // A4 bgt not taken
                Addik(28, 0, 12), A(0x27, 0x11, 20, 28), Addik(31, 31, 2), Addik(30, 30, 1),        // AC bned + slot
                Addik(27, 0, 0xE0), A(0x26, 15, 0x0C, 27), Addik(31, 31, 4),                        // BC brk r15, r27
                B(0x2D, 0x14, 15, 16), Addik(31, 31, 8),                                            // C8 rted r15, 16 + slot
                B(0x25, 2, 0, 0x8001), END, 0, 0,                                                   // D0 mfs r2, rmsr
                Addik(1, 0, 0x77), B(0x2D, 0x12, 15, 4), Addik(1, 1, 1) };                          // E0 rtbd r15, 4 + slot
            Engine.Simulator simulator = Load(code);

            Assert.Equal(Engine.Simulator.EndReason.ProgramEnded, simulator.Run());

            Core core = simulator.Core;
            // The array holds r0 to r31. From r3 = -16, bsrli by 4 gives 0x0FFFFFFF, bsrai gives
            // -1 and bslli by 4 gives 0xFFFFFF00. The imm prefix makes r23 0x12345678, so lbu at
            // 0x201 reads 0x34 and lhui at 0x202 reads 0x5678. r1 is 0x77 plus one from rtbd's
            // delay slot.
            uint[] expected = { 0, 0x78, 0x100, 0xFFFFFFF0, 0x0FFFFFFF, 0xFFFFFFFF, 0xFFFFFF00, 8, 0x800, 0x00FFFFFF,
                0xFFFFFFFF, 0xFFFFFFF8, 0x7FFFFFFF, 2, 2, 0xC0, 0, 5, 1, 0, 3, 5, 0x200, 0x12345678, 2, 0x34, 0x5678,
                0xE0, 12, 0xFFFFFFFF, 0, 15 };
            Assert.Equal(expected, Enumerable.Range(0, 32).Select(r => core.ReadRegister((uint)r)).ToArray());
            // sh stores r25's halfword 0x0034 at 0x202, so the word at 0x200 becomes 0x12340034.
            Assert.Equal(0x12340034u, core.MemorySpace.ReadWord(0x200));
            // rted returns to 0xC0 + 16 = 0xD0, and END at 0xD4 stops the run with the pc there.
            Assert.Equal(0xD4u, core.Pc);
        }

        [Fact]
        public void LoadsElfSectionsAndSymbolsButNoBssBytes()
        {
            string file = Write(SumProgram, ("_start", 0), ("func", 0x24));
            ElfFile elf = new ElfFile(file);
            Engine.Simulator simulator = Load(SumProgram);
            File.Delete(file);

            Assert.Equal(189, elf.Header.E_machine);
            Assert.Equal(new[] { "", ".text", ".bss", ".symtab", ".strtab", ".shstrtab" }, elf.SectionHeaders.Select(s => s.Name));
            Assert.Equal(new[] { "_start:0", "func:36" }, elf.SymbolTable.Entries.Skip(1).Select(s => s.Name + ":" + s.St_value));
            // SumProgram's 12 words make 0x30 bytes of .text.
            Assert.Equal(0x30, elf.SectionHeaders[1].Content.Length);
            // The NOBITS .bss has no content, even though its file offset points at the code.
            Assert.Empty(elf.SectionHeaders[2].Content);
            // Word 4 is Addik(4, 0, 10), whose top half 0x3080 holds opcode 0x0C and rd 4, so the
            // code reached RAM. The .bss address reads 0, not code bytes.
            Assert.Equal(0x30800000u, simulator.Core.MemorySpace.ReadWord(4) & 0xFFFF0000);
            Assert.Equal(0u, simulator.Core.MemorySpace.ReadWord(BssAddress));
        }

        [Fact]
        public void ShowsTheDisassemblyWithSymbolsAndPaintsUnknownWords()
        {
            // 0xFC000000 carries opcode 0x3F and is appended after the program as the unknown word
            // to be painted.
            Engine.Simulator simulator = Load(SumProgram.Concat(new uint[] { 0xFC000000 }).ToArray());
            simulator.ShowDisassembly();
            Form form = Application.OpenForms.OfType<DisassemblerViewForm>().Single();
            DataGridView grid = form.Controls.OfType<DataGridView>().Single();
            grid.Height = 400;
            // Drawing into a bitmap makes the grid paint its cells, the unknown word's included.
            // The taller grid makes room for more rows.
            grid.DrawToBitmap(new Bitmap(grid.Width, grid.Height), new Rectangle(0, 0, grid.Width, grid.Height));

            Assert.Equal(new[] { "Symbol", "Address", "" }, grid.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
            // Row 9 is the tenth word, at 0x24, labelled with its symbol.
            Assert.Equal(new object[] { "func", "0x00000024", "addik r7, r0, 7" }, grid.Rows[9].Cells.Cast<DataGridViewCell>().Select(c => c.Value));
            form.Close();
        }

        [Fact]
        public void RunEndsOnTheCycleLimitOnStopAndOnAnUnmappedAccess()
        {
            // bri 0 branches to itself, so the run can only end through the limit or Stop. The
            // count stops at exactly 30.
            Engine.Simulator looping = Load(new uint[] { B(0x2E, 0, 0, 0) });   // bri 0
            looping.CycleLimit = 30;
            Assert.Equal(Engine.Simulator.EndReason.CycleLimit, looping.Run());
            Assert.Equal(30, looping.CycleCount);

            // The limit is set to 0, and Stop, called from a Progress handler, ends the run as
            // Stopped.
            looping.CycleLimit = 0;
            looping.Progress += (sender, e) => looping.Stop();
            Assert.Equal(Engine.Simulator.EndReason.Stopped, looping.Run());

            List<string> progress = new List<string>();
            // 0x4000 lies above the RAM's 0x2000, so the very first instruction fails, as "after 0
            // cycles" in the message shows.
            Engine.Simulator failing = Load(new uint[] { B(0x3A, 3, 0, 0x4000) }, progress);   // lwi r3, r0, 0x4000
            Assert.Equal(Engine.Simulator.EndReason.Error, failing.Run());
            Assert.Equal("Error at 0x00000000 after 0 cycles (lwi r3, r0, 16384): Memory ReadError at address 0x00004000", progress.Last());
        }

        [Fact]
        public void MemorySpaceMapsAdjacentSegmentsAndKeepsHalfWordsAndRegisterZero()
        {
            MemorySpace memory = new MemorySpace();
            GenericRam high = new GenericRam { LowAddress = 0x2000, HighAddress = 0x3000 };
            GenericRam low = new GenericRam { LowAddress = 0, HighAddress = 0x2000 };
            high.Initialize(null);
            low.Initialize(null);
            // Segments are registered out of address order, and a segment overlapping both
            // existing ones is rejected.
            memory.RegisterMemorySegment(high);
            memory.RegisterMemorySegment(low);
            MemoryException overlap = Assert.Throws<MemoryException>(() =>
                memory.RegisterMemorySegment(new GenericRam { LowAddress = 0x1000, HighAddress = 0x4000 }));
            Assert.Equal("Memory AddressOverlap", overlap.Message);

            memory.Load(new byte[] { 1, 2, 3, 4 }, 0x1FFC);
            // 0x1FFC to 0x1FFF is the low segment's last word. A four-byte load starting one byte
            // later crosses into the next segment and throws, even though the segments are
            // adjacent.
            Assert.Throws<MemoryException>(() => memory.Load(new byte[] { 1, 2, 3, 4 }, 0x1FFD));
            memory.WriteHalfword(0x10, 0xBEEF);
            Assert.Equal(new uint[] { 0x01020304, 0xBEEF }, new uint[] { memory.ReadWord(0x1FFC), memory.ReadHalfword(0x10) });

            Core core = new Core();
            core.WriteRegister(0, 5, 0);
            Assert.Equal(0u, core.ReadRegister(0));
        }
    }
}
