using System.Linq;
using System.Windows.Forms;
using Peltatro.Microblaze.Simulator.Components.OpbUartLite;
using Peltatro.Microblaze.Simulator.Engine;
using Xunit;
using static Peltatro.Microblaze.Simulator.Tests.ElfBuilder;
using static Peltatro.Microblaze.Simulator.Tests.SimulatorTests;

namespace Peltatro.Microblaze.Simulator.Tests
{
    [Collection("Windows")]
    public class PeripheralTests
    {
        [Fact]
        public void UartLiteShowsTransmittedCharactersInTheConsoleWindow()
        {
            uint[] code = {
                B(0x2C, 0, 0, 0x8400), Addik(5, 0, 4),                  // 00 04  r5 = 0x84000004, the TX FIFO
                B(0x3A, 7, 5, 4), B(0x29, 7, 7, 8), B(0x2F, 1, 7, -8),  // 08 0C 10  wait while the status says TX full
                Addik(6, 0, 'H'), B(0x3E, 6, 5, 0),                     // 14 18
                Addik(6, 0, 'i'), B(0x3E, 6, 5, 0),                     // 1C 20
                END };
            Engine.Simulator simulator = Load(code, null, PlatformDescription.CreateDefault());
            simulator.CycleLimit = 1000;

            Assert.Equal(Engine.Simulator.EndReason.ProgramEnded, simulator.Run());

            Rs232ConsoleForm form = Application.OpenForms.OfType<Rs232ConsoleForm>().Single();
            TextBox text = form.ConsoleControl.Controls.OfType<TextBox>().Single();
            Assert.Equal("Hi", (string)text.Invoke(new System.Func<string>(() => text.Text)));
            simulator.CleanUp();
        }
    }
}
