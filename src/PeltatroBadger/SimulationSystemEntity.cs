using System;
using Peltatro.Gezel.Model;
using Peltatro.Badger.Vhdl;
using Peltatro.Badger.Vhdl.Statements;
using System.Diagnostics;
using Peltatro.Badger.Vhdl.Types;
using Signal = Peltatro.Badger.Vhdl.Signal;

namespace Peltatro.Badger
{
    /// <summary>
    /// Creates a VHDL representation of a GEZEL system to be used when simulating the converted
    /// output in the ModelSim simulator. Acomplishes this by not creating top entity ports
    /// for unconnected ports on datapath instances. Instead it creates intermediate signals for
    /// the unconnected ports and leaves them open for ModelSim to bind them to the environment.
    /// </summary>
    public class SimulationSystemEntity : SystemEntity
    {

        // The clock signal
        private Signal clockSignal;

        /// <summary>
        /// The reset signal
        /// </summary>
        private Signal resetSignal;


        /// <summary>
        /// Creates a new instance of SimulationSystemEntity
        /// </summary>
        /// <param name="context">The conversion context is used to snatch different
        /// conversion preferences from the context</param>
        /// <param name="model">The GEZEL model that contains all the information about the design</param>
        /// <param name="system">The system that is represented as the entity</param>
        public SimulationSystemEntity(
            ConversionContext context,
            Model model,
            system system)
            : base(context, model, system) 
        {
            // The clock and reset signals are built here once and reused for the declarations,
            // component declarations and port maps, so every reference shares the names taken from
            // the configuration.
            clockSignal = new Signal(new StdLogic(), null, context.Configuration.ClockName);
            resetSignal = new Signal(new StdLogic(), null, context.Configuration.ResetName);
        }



        /// <summary>
        /// Converts the GEZEL system to an entity suitable for use in simulation.
        /// </summary>
        public void Convert()
        {
            // Create all signals. 
            CreateSignals();

            // The type is set again before the signal is declared, so the declaration is always
            // std_logic whatever happened to the field after construction.
            clockSignal.Type = new StdLogic();
            AddSignal(clockSignal);
            AddDeclarativeItem(clockSignal);

            resetSignal.Type = new StdLogic();
            AddSignal(resetSignal);
            AddDeclarativeItem(resetSignal);

            // Create needed component declarations
            CreateComponentDeclarations(clockSignal, resetSignal);

            // Create all port maps
            CreatePortMaps(clockSignal, resetSignal);

            // Create clock and reset generation process
            if (context.Configuration.CreateClockAndResetGenerationProcesses)
                CreateClockAndResetGenerationProcess(clockSignal, resetSignal);
        }


        /// <summary>
        /// Called when an unconnected input net has been found. 
        /// </summary>
        protected override void OnUnconnectedInputNetFound(system.Net net)
        {
            Debug.Assert(net.OutPort != null);

            // Create an internal signal to be used for connecting the component instance ports.
            // Type of the signal depends on the width of the out port. Create a std_logic 
            // for one-bit wides and std_logic_vector for everything else.
            Vhdl.Types.Type type;
            // A one-bit port becomes std_logic and any other width becomes std_logic_vector, so a
            // width of 0 also takes the vector branch.
            if (net.OutPort.Width != 1)
                type = new StdLogicVector(net.OutPort.Width);
            else
                type = new StdLogic();

            // The signal is named after the net's local name so that the instance port maps can
            // bind to it, and it is left undriven for the simulator to connect to the environment.
            Signal signal = new Signal(type, new GezelType(net.OutPort.Signed, net.OutPort.Width), net.LocalName);
            AddSignal(signal);
            AddDeclarativeItem(signal);
        }


        /// <summary>
        /// Called when a net that nothing drives has been found. It gets an internal signal as
        /// wide as its widest reader, left undriven for the simulator to bind to the environment.
        /// </summary>
        protected override void OnUnconnectedOutputNetFound(system.Net net)
        {
            int width = 0;
            foreach (InPort port in net.InPorts) if (port.Width > width) width = port.Width;

            Vhdl.Types.Type type = width != 1 ? (Vhdl.Types.Type)new StdLogicVector(width) : new StdLogic();
            Signal signal = new Signal(type, new GezelType(net.InPorts[0].Signed, width), net.LocalName);
            AddSignal(signal);
            AddDeclarativeItem(signal);
        }



    }
}
