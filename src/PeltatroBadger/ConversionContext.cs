using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Peltatro.Gezel.Model;
using Peltatro.Badger.Vhdl;
using System.Diagnostics;
using Peltatro.Badger.ErrorHandling;
using Peltatro.Badger.Vhdl.Types;
using Peltatro.Gezel.Model.Errors;
using Peltatro.Badger.Vhdl.LibraryFiles;
using Peltatro.Badger.Vhdl.Operators.Binary;
using Peltatro.Badger.Xilinx;


namespace Peltatro.Badger
{
    /// <summary>
    /// The ConversionContext is a high-level wrapper that provides methods 
    /// for converting GEZEL models to VHDL.
    /// </summary>
    public class ConversionContext
    {

        /// <summary>
        /// Gets the GEZEL model
        /// </summary>
        public Model Model { get { return model; } }

        /// <summary>
        /// Gets the settings that are guiding the conversion process
        /// </summary>
        public Configuration Configuration { get { return configuration; } }

        /// <summary>
        /// Gets the datapaths that were converted
        /// </summary>
        public Dictionary<string, ConversionEntity> Datapaths { get { return datapaths; } }

        /// <summary>
        /// Gets the IP blocks that were found in the design
        /// </summary>
        public Dictionary<string, ComponentDeclaration> IpBlocks { get { return ipBlocks; } }

        /// <summary>
        /// Gets a dictionary of which clones were found in the design. Dictionary is
        /// such that the clone name is the key and the datapath name is the value.
        /// </summary>
        public Dictionary<string, string> ClonedDatapathToDatapathMap
        {
            get 
            {
                return clonedDatapathToDatapathMap;
            }
        }

        /// <summary>
        /// Gets the design files converted
        /// </summary>
        public List<DesignFile> SourceFiles { get { return sourceFiles; } }

        /// <summary>
        /// Gets the libraries converted
        /// </summary>
        public List<Libraries> Libraries { get { return libraries; } }

        /// <summary>
        /// Gets the system design file
        /// </summary>
        public DesignFile SystemFile { get { return systemFile; } }



        /// <summary>
        /// Gets a list containing file names of the VHDL files that were
        /// converted
        /// </summary>
        /// <returns></returns>
        public List<string> GetVhdlSourceFileNames()
        {
            List<string> names = new List<string>();
            foreach (DesignFile file in sourceFiles)
                names.Add(file.FileName);
            return names;
        }

        /// <summary>
        /// The datapaths that were converted.
        /// </summary>
        private Dictionary<string, ConversionEntity> datapaths = new Dictionary<string, ConversionEntity>();

        /// <summary>
        /// The IP blocks that were converted. The ipBlocks dictionary is such
        /// that the key is the name of the IP block and the value is the 
        /// component declaration that is used in the datapath(s) that use this IP block.
        /// </summary>
        private Dictionary<string, ComponentDeclaration> ipBlocks =
            new Dictionary<string, ComponentDeclaration>();

        /// <summary>
        /// Keeps track of which clones were found in the design. Dictionary is
        /// such that the key is the name of the clone and the value is the name
        /// of the datapath that was cloned.
        /// </summary>
        private Dictionary<string, string> clonedDatapathToDatapathMap = new Dictionary<string, string>();

        /// <summary>
        /// The source files that was generated during the conversion.
        /// </summary>
        private List<DesignFile> sourceFiles = new List<DesignFile>();

        /// <summary>
        /// The libraries that was added during the conversion.
        /// </summary>
        private List<Libraries> libraries = new List<Libraries>();


        /// <summary>
        /// The system that will represent the instantiated datapaths
        /// with signals. System is named after the target system name.
        /// </summary>
        private DesignFile systemFile;

        /// <summary>
        /// Keep track of the system to convert
        /// </summary>
        private string systemToConvert = null;

        /// <summary>
        /// The GEZEL model to convert
        /// </summary>
        private Model model;

        /// <summary>
        /// The settings guiding the conversion
        /// </summary>
        private Configuration configuration;



        /// <summary>
        /// Creates a new instance of ConversionContext.
        /// </summary>
        /// <param name="model">The GEZEL model that contains all information
        /// about the design.</param>
        /// <param name="configuration">The configuration dictates how the
        /// conversion will be carried out.</param>
        public ConversionContext(Model model, Configuration configuration)
        {
            // Verify inputs
            if (model == null) throw new NullReferenceException(
                "Input 'model' cannot be null");

            // Both null checks run before any field is set, so a context never exists with a null
            // model or configuration.
            if (configuration == null) throw new NullReferenceException(
                "Input 'configuration' cannot be null");

            // StdLogicArithExt is always in the library list because every datapath file declares
            // use work.std_logic_arithext.all.
            this.model = model;
            this.configuration = configuration;

            // Converters report their warnings and the files written to the current result.
            ConversionSetup.Configuration = configuration;
            ConversionSetup.ConversionResult = new ConversionResult();

            // We need to add this library declaration since we use the 
            // conv_unsig_unsig() function to convert our downsized
            // expressions
            libraries.Add(Peltatro.Badger.Vhdl.LibraryFiles.Libraries.StdLogicArithExt);

        }



        /// <summary>
        /// Converts a system into a file that can be used in the ModelSim environment.
        /// </summary>
        /// <param name="system">The system to convert</param>
        private DesignFile convertSystemForSimulation(
            system system)
        {
            // Create a SystemEntity that we will fill with the content of the
            // GEZEL system
            SimulationSystemEntity topLevelEntity =
                new SimulationSystemEntity(this, model, system);

            // Ask the System for VHDL code
            topLevelEntity.Convert();

            // Create a new file containing this entity
            DesignFile systemFile = new DesignFile(system.LocalName);

            // Add library declarations to the design file and
            // make sure they are not reusable in other files
            // since they will already be in the system file
            systemFile.DesignUnit.Add("library ieee;");
            // The system file declares std_logic_arith but not std_logic_arithext or textio,
            // unlike the datapath files, so the top entity may only use what these libraries
            // provide.
            systemFile.DesignUnit.Add("use IEEE.std_logic_1164.all;");
            systemFile.DesignUnit.Add("use IEEE.std_logic_arith.all;");
            systemFile.DesignUnit.Add("library work;");

            // Add entity to design file
            systemFile.AddEntity(topLevelEntity);

            return systemFile;

        }


        /// <summary>
        /// Converts a system into a file that can be used in the FPGA environment.
        /// </summary>
        /// <param name="system">The system to convert.</param>
        private DesignFile convertSystemForSynthesis(system system)
        {
            // Create a SynthesisTopLevelEntity that we will fill with the content of the
            // GEZEL system
            SynthesisSystemEntity topLevelEntity =
                new SynthesisSystemEntity(this, model, system);

            // Ask the System for VHDL code
            topLevelEntity.Convert();

            // Create a new file containing this entity
            DesignFile systemFile = new DesignFile(system.LocalName);

            // Add library declarations to the design file and
            // make sure they are not reusable in other files
            // since they will already be in the system file
            systemFile.DesignUnit.Add("library ieee;");
            systemFile.DesignUnit.Add("use IEEE.std_logic_1164.all;");
            systemFile.DesignUnit.Add("use IEEE.std_logic_arith.all;");
            systemFile.DesignUnit.Add("library work;");

            // Add entity to design file
            systemFile.AddEntity(topLevelEntity);

            return systemFile;

        }



        /// <summary>
        /// Converts a controller and its child controllers into VHDL. Handles finite state
        /// machine, sequencer and hardwired controllers. Will not handle microcoded 
        /// controllers.
        /// </summary>
        /// <param name="controller"></param>
        private void convertController(Controller controller)
        {
            // Verify input
            if (controller == null)
                throw new NullReferenceException("ConvertController(): controller is null");

            if (controller.Datapath == null)
                throw new NullReferenceException(
                        string.Format("ConvertController(): No datapath associated with controller '{0}'",
                        controller.Name)
                        );


            // If we have a cloned datapath add it to the cloned map
            if (controller.Datapath.ClonedFromDatapath != null)
            {
                // Dictionary.Add throws if two controllers name the same cloned datapath, so each
                // clone must have a single controller.
                clonedDatapathToDatapathMap.Add(
                    controller.Datapath.LocalName,
                    controller.Datapath.ClonedFromDatapath);
            }


            // Only datapaths that are not clones are converted. A clone
            // is represented by the entity of the datapath it was cloned from.
            if (controller.Datapath.ClonedFromDatapath == null)
            {
                ConversionEntity converted = null;

                switch (controller.Type)
                {
                    case Controller.ControllerType.MicroCoded:
                        // Microcoded controllers stop the whole conversion with an exception, not
                        // a recorded error.
                        throw new NotSupportedException();
                    case Controller.ControllerType.FSM:
                    case Controller.ControllerType.Sequencer:
                        // A sequencer is an fsm that steps through its sfgs in order.
                        converted = new FiniteStateMachineEntity(this, controller);
                        break;
                    case Controller.ControllerType.Hardwired:
                        converted = new HardwiredEntity(this, controller);
                        break;
                }

                // Convert runs before the entity is stored and before the file is built, so a
                // failing datapath leaves nothing half-registered.
                converted.Convert();

                // Store the converted entity in our list
                datapaths.Add(controller.Datapath.LocalName, converted);

                // Create a file containing the datapath entity
                DesignFile file = new DesignFile(controller.Datapath.LocalName);

                // Every file will make use of these libraries.
                file.DesignUnit.Add("library ieee;");
                file.DesignUnit.Add("use IEEE.std_logic_1164.all;");
                file.DesignUnit.Add("use IEEE.std_logic_arith.all;");
                // std.textio is included even when display directives are off, while
                // peltatro_text_io is added only when they are on.
                file.DesignUnit.Add("use std.textio.all;");

                if (configuration.ConvertDisplayDirectives)
                    file.DesignUnit.Add("use work.peltatro_text_io.all;");

                file.DesignUnit.Add("library work;");
                file.DesignUnit.Add("use work.std_logic_arithext.all;");

                file.AddEntity(converted);
                sourceFiles.Add(file);
            }
        }


        /// <summary>
        /// Responsible for recursively converting datapaths contained in parameter DatapathName.
        /// </summary>
        private void convertDatapath(string datapathName)
        {
            // If we have already converted this datapath we don't
            // do anything
            if (datapaths.ContainsKey(datapathName))
                return;

            // The indexer throws KeyNotFoundException if the name is not in the model.
            Datapath datapath = model.Datapaths[datapathName];
            
            // Traverse down through the datapath instances to check if we 
            // need to convert any of the ones we find there
            foreach (string childDatapathName in datapath.ChildDatapathRefs.Keys)
            {
                // Children are converted first so that their entities already exist when the
                // parent is converted, and the ContainsKey check above stops a child shared by
                // several parents from being converted twice.
                convertDatapath(childDatapathName);
            }

            // After all children has been converted we can convert this datapath
            Controller childController = model.GetController(datapathName);
            convertController(childController);
        }

     
        /// <summary>
        /// Converts all IP blocks to components and adds them to the ipBlocks dictionary.
        /// </summary>
        private void convertIpBlocks()
        {
            // IP blocks become component declarations only, with no design file of their own, and
            // ipBlocks.Add throws on a repeated local name.
            foreach (IPBlock block in model.IPBlocks.Values)
            {
                // Create a component declaration to represent the IP block
                ComponentDeclaration component = new ComponentDeclaration(block.LocalName, null);
                                
                // Add all the input ports to the component
                foreach (InPort port in block.InPorts.Values)
                {
                    // Determine the port's width
                    Peltatro.Badger.Vhdl.Types.Type type;

                    // Widths of 1 or less map to std_logic and anything wider to std_logic_vector,
                    // so a 1-bit port is std_logic and an 8-bit port is std_logic_vector of width
                    // 8.
                    if (port.Width <= 1)
                        type = new StdLogic();
                    else
                        type = new StdLogicVector(port.Width);

                    // The declaration position is passed so that the component keeps the port
                    // order of the GEZEL declaration.
                    component.AddIn(port.LocalName, type, port.DeclarationPosition);
                }

                // Add all the output ports to the component
                foreach (OutPort port in block.OutPorts.Values)
                {
                    // Determine the port's width
                    Peltatro.Badger.Vhdl.Types.Type type;

                    if (port.Width <= 1)
                        type = new StdLogic();
                    else
                        type = new StdLogicVector(port.Width);

                    component.AddOut(port.LocalName, type, port.DeclarationPosition);
                }       

                // Keep track of the component representing the IP block
                ipBlocks.Add(block.LocalName, component);
            }
        }


        /// <summary>
        /// Convert the entire model with respect to the configuration.
        /// </summary>
        /// <returns>A dictionary of converted Entities.</returns>
        public Dictionary<string, ConversionEntity> Convert()
        {
            // The parameterless overload always writes output to the configured output folder.
            return Convert(true);
        }

        /// <summary>
        /// Convert the entire model with respect to the configuration.
        /// </summary>
        /// <param name="doWrite">If true, the converted output will be saved to files in our output directory.</param>
        /// <returns></returns>
        public Dictionary<string, ConversionEntity> Convert(bool doWrite)
        {
            // Verify that the system to convert has been found, if it
            // hasn't throw an exception
            if (configuration.SystemToConvert != null)
            {
                // A named system is looked up before any conversion starts, so a bad name fails
                // without touching the datapath dictionaries.
                if (!model.Systems.ContainsKey(configuration.SystemToConvert))
                {
                    string error = string.Format("Unable to locate system '{0}' in design", configuration.SystemToConvert);
                    throw new InvalidSystemException(error);
                }

                this.systemToConvert = configuration.SystemToConvert;
            }
            else
            {
                // If we only have one system in the design we will convert that one
                // no matter what name it has.
                if (model.Systems.Count > 1)
                {
                    // With several systems and none named, nothing is guessed and the conversion
                    // stops here.
                    string error = "Multiple systems in design. Please specify system to convert.";
                    throw new InvalidSystemException(error);
                }
                else if (model.Systems.Count == 1)
                {
                    // Since Count == 1, this loop will only execute once
                    foreach (system system in model.Systems.Values)
                    {
                        this.systemToConvert = system.LocalName;
                    }
                }
                else
                {
                    // With no system in the model the datapaths are still converted and written,
                    // but no system file is produced.
                    this.systemToConvert = null;
                }
            }


            // Convert all IP blocks for inclusion in cloned datapaths
            // and the project file.
            convertIpBlocks();

            // Convert all controllers
            foreach (Controller controller in model.Controllers.Values)
            {
                // The controllers loop must run before the clone loop, because clones are resolved
                // by reading the entities that controllers added to datapaths.
                if (controller == null) throw new NullReferenceException();
                convertController(controller);
            }

            // Convert all clones
            foreach (Datapath cloned in model.Datapaths.Values)
            {
                // A clone is mapped to its source's entity, so several keys can share one
                // ConversionEntity, and the indexer throws if the source was never converted.
                if (!datapaths.ContainsKey(cloned.LocalName))
                {
                    // A datapath that has not been converted must be a clone
                    Debug.Assert(cloned.ClonedFromDatapath != null);

                    // Add the datapath associated with the clone to the datapaths dictionary
                    // so that we can retrieve both at the same time
                    datapaths.Add(cloned.LocalName, datapaths[cloned.ClonedFromDatapath]);
                }
            }


            // Now that all datapaths are populated we can afford to
            // setup the child datapaths of our converted datapaths.
            foreach (ConversionEntity entity in datapaths.Values.Distinct())
            {
                // This runs only after the clone loop so that child lookups can find clones as
                // well as original datapaths. An entity shared by a clone is set up once.
                entity.SetupChildDatapaths();
            }


            // Create the file containing the top level system if a system was
            // declared in the GEZEL model. Also handle if a system was not 
            // declared at all.
            if (this.systemToConvert != null)
            {
                system system = model.Systems[systemToConvert];

                // If we're creating a simulation system we be providing open ports
                // to the environment as signals. If we're creating a system for
                // synthesis we'll be creating ports on the top entity and mapping
                // these.
                if (configuration.CreatePortsOnTopEntityForUnconnectedNetsInSystem)
                    systemFile = convertSystemForSynthesis(system);
                else
                    systemFile = convertSystemForSimulation(system);
            }

            // Resolve runs after the system file is built so that both datapath files and the
            // system file are resolved before writing.
            resolve();

            // Make sure we have the text_io library to link
            // with files that have added display directives
            if (configuration.ConvertDisplayDirectives && !libraries.Contains(Peltatro.Badger.Vhdl.LibraryFiles.Libraries.PeltatroTextIo))
                libraries.Add(Peltatro.Badger.Vhdl.LibraryFiles.Libraries.PeltatroTextIo);

            // Convert(false) still resolves everything and returns the datapaths, but writes
            // nothing to disk.
            if (doWrite)
                write(configuration.OutputFolder);

            return datapaths;
        }


        /// <summary>
        /// Writes all converted output to disk
        /// </summary>
        /// <param name="outputDirectory">Location to write output.</param>
        private void write(string outputDirectory)
        {
         	// Write all converted files to disk
            foreach (DesignFile file in sourceFiles)
            {
                // Datapath files are written before the system file and the libraries.
                file.Write(outputDirectory);
                fileWritten(outputDirectory, file.FileName);
            }

            // Write the system file if it exists
            if (systemFile != null)
            {
                systemFile.Write(outputDirectory);
                fileWritten(outputDirectory, systemFile.FileName);
            }

            // Write all library declarations to disk
            foreach (Libraries library in libraries)
            {
                LibraryFiles.OutputLibraryFile(library, outputDirectory);
                fileWritten(outputDirectory, LibraryFiles.GetLibraryFileName(library));
            }

            // Create an ISE project file to the output folder
            if (configuration.CreateXilinxIseProjectFile)
            {
                CreateXilinxIseProjectFile(outputDirectory);
                fileWritten(outputDirectory, "badger_ise.npl");
            }
        }

        /// <summary>
        /// Records a written file in the conversion result, by the path it was written to.
        /// </summary>
        private void fileWritten(string outputDirectory, string fileName)
        {
            ConversionSetup.ConversionResult.FilesWritten.Add(outputDirectory == null ? fileName : outputDirectory + "//" + fileName);
        }


        /// <summary>
        /// Resolves all data stored in DataFiles.
        /// </summary>
        private void resolve()
        {
            // Resolve source files
            foreach (DesignFile file in sourceFiles)
                file.Resolve();
            
            // Resolve system file
            if (systemFile != null)
                systemFile.Resolve();
        }

        /// <summary>
        /// Create a Xilinx ISE project file for easy synthesis and
        /// implementation of the converted design.
        /// </summary>
        /// <param name="outputDirectory"></param>
        private void CreateXilinxIseProjectFile(string outputDirectory)
        {
            // The project targets one fixed Virtex-4 device and package, whatever the
            // configuration says.
            IseProject project = new IseProject();
            project.ProjectName = "badger_output";
            project.DevicePackage = "ff668";
            project.Device = "xc4vlx25";
            project.DeviceSpeed = "-11";
            project.DeviceFamily = "virtex4";

            // Add all VHDL files; the project file lies beside them, so their names are enough.
            foreach (DesignFile file in sourceFiles)
                project.AddSourceFile(file.FileName);

            // Add all library files
            foreach (Peltatro.Badger.Vhdl.LibraryFiles.Libraries library in libraries)
            {
                project.AddSourceFile(LibraryFiles.GetLibraryFileName(library));
            }

            // Add system file also if we have one
            if (systemFile != null)
                project.AddSourceFile(systemFile.FileName);

            // The project file name is fixed, so a second conversion into the same folder
            // overwrites it.
            string filePath;
            if (outputDirectory == null)
                filePath = "badger_ise.npl";
            else
                filePath = outputDirectory + "//badger_ise.npl"; 

            // Save project file to disk
            project.WriteToFile(filePath);
        }
    }
}
