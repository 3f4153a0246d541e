/*
 * Builds the top-level, synthesizable VHDL entity for a Gezel system. The constructor prepares the
 * reset port. Convert then has the base class turn nets into signals, and the base calls back the
 * two overrides for nets missing a driver or a reader so that those nets become entity ports.
 * After that it adds the clock and reset ports, then the component declarations and port maps.
 * Both clock branches leave a signal or port named by ClockName, and that is the name the port
 * maps bind every datapath clock to.
 */
using System;
using Peltatro.Gezel.Model;
using Peltatro.Badger.Vhdl;
using Peltatro.Badger.Vhdl.Expressions;
using Peltatro.Badger.Vhdl.Operators;
using Peltatro.Badger.Vhdl.Types;
using Peltatro.Badger.Vhdl.Statements;


namespace Peltatro.Badger
{
    public class SynthesisSystemEntity : SystemEntity
    {


        public SynthesisSystemEntity(ConversionContext context, Model model, system system) : base(context, model, system) 
        {
            // The reset port is only created here; Convert adds it after the clock port, so it
            // follows the clock in the port list.
            resetPort = new Vhdl.Port(new StdLogic(), null, context.Configuration.ResetName, Vhdl.PortDirection.In, -1);   
        }

        Vhdl.Port clockPort;
        Vhdl.Port resetPort;

        public void Convert()
        {
            CreateSignals();          
            
            // With division on, the external pin takes TopLevelClockName and a division process
            // drives an internal signal named ClockName, so the datapaths run on the divided clock
            // rather than the pin.
            if (context.Configuration.DivideClock)
            {
                clockPort = new Vhdl.Port(new StdLogic(), null, context.Configuration.TopLevelClockName, Vhdl.PortDirection.In, -1);
                AddPort(clockPort);

                Vhdl.Signal dividedClock = new Vhdl.Signal(new StdLogic(), null, context.Configuration.ClockName);
                AddSignal(dividedClock);
                AddDeclarativeItem(dividedClock);

                Vhdl.Process divisionProcess = Peltatro.Badger.Predefined.ClockDivisionProcess.Get(this, clockPort, dividedClock);
                AddProcess(divisionProcess);
            }
            else
            {
                clockPort = new Vhdl.Port(new StdLogic(), null, context.Configuration.ClockName, Vhdl.PortDirection.In, -1);
                clockPort.Type = new StdLogic();
                AddPort(clockPort);
            }

            resetPort.Type = new StdLogic();
            AddPort(resetPort);

            CreateComponentDeclarations(clockPort, resetPort);
            CreatePortMaps(clockPort, resetPort);
        }

        

        /// <summary>
        /// A net with a driver but no reader becomes an out port named after the net and typed from
        /// the driver alone: width 1 gives std_logic, width 8 a std_logic_vector of 8.
        /// </summary>
        protected override void OnUnconnectedInputNetFound(system.Net net)
        {
            System.Diagnostics.Debug.Assert(net.OutPort != null);

            Peltatro.Badger.Vhdl.Types.Type type = net.OutPort.Width != 1 ? (Peltatro.Badger.Vhdl.Types.Type)(new StdLogicVector(net.OutPort.Width)) : new StdLogic();
            Vhdl.Port port = new Vhdl.Port(type, new Vhdl.GezelType(net.OutPort.Signed, net.OutPort.Width), net.LocalName, Vhdl.PortDirection.Out, -1);
            AddPort(port);
        }

        /// <summary>
        /// A net with readers but no driver becomes an in port sized to its widest reader. For
        /// example, readers of 4 and 12 bits give a 12-bit vector. Signedness is taken from the
        /// first reader.
        /// </summary>
        protected override void OnUnconnectedOutputNetFound(system.Net net)
        {
            System.Diagnostics.Debug.Assert(net.InPorts != null);
            System.Diagnostics.Debug.Assert(net.InPorts.Count > 0);

            int width = 0;
            foreach (InPort port in net.InPorts) if (port.Width > width) width = port.Width;

            Peltatro.Badger.Vhdl.Types.Type type = width != 1 ? (Peltatro.Badger.Vhdl.Types.Type)(new StdLogicVector(width)) : new StdLogic();
            Vhdl.Port inPort = new Vhdl.Port(type, new Vhdl.GezelType(net.InPorts[0].Signed, width), net.LocalName, Vhdl.PortDirection.In, -1);
            AddPort(inPort);
        }
    }
}
