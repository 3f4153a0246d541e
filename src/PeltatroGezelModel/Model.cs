using System.Collections.Generic;
using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Model
{
    /// <summary>
    /// The root of a parsed design: its datapaths, IP blocks, controllers, systems and constants,
    /// each keyed by its name. The model has no parent and no name, and adds no prefix to the
    /// names of the elements below it.
    /// </summary>
    public class Model : AbstractEntity<CommonEntity>, IVerifiable
    {
        private readonly Dictionary<string, Datapath> datapaths;
        private readonly Dictionary<string, IPBlock> ipBlocks;
        private readonly Dictionary<string, Controller> controllers;
        private readonly Dictionary<string, system> systems;
        private readonly Dictionary<string, LeafExpression> constants;
        private readonly Dictionary<string, SignalTrace> fileToTracerMap;

        public Model()
            : base(null)
        {
            datapaths = new Dictionary<string, Datapath>();
            ipBlocks = new Dictionary<string, IPBlock>();
            controllers = new Dictionary<string, Controller>();
            systems = new Dictionary<string, system>();
            constants = new Dictionary<string, LeafExpression>();
            fileToTracerMap = new Dictionary<string, SignalTrace>();
        }

        public Dictionary<string, Datapath> Datapaths
        {
            get { return datapaths; }
        }

        public Dictionary<string, IPBlock> IPBlocks
        {
            get { return ipBlocks; }
        }

        public Dictionary<string, Controller> Controllers
        {
            get { return controllers; }
        }

        public Dictionary<string, system> Systems
        {
            get { return systems; }
        }

        public Dictionary<string, LeafExpression> Constants
        {
            get { return constants; }
        }

        /// <summary>
        /// The tracer that writes each output file, so that two tracers cannot share one file.
        /// </summary>
        public Dictionary<string, SignalTrace> FileToTracerMap
        {
            get { return fileToTracerMap; }
        }

        /// <summary>
        /// Callers pass null lists, so the lists are created here. Clones are filled in first, so
        /// they are checked like any other datapath; datapaths come before controllers, which
        /// name their graphs, and systems come last, because a datapath learns its children only
        /// when it is verified and a system marks them as in the system.
        /// </summary>
        public void Verify(ref List<VerificationError> errors, ref List<VerificationWarning> warnings, params object[] arguments)
        {
            if (errors == null)
                errors = new List<VerificationError>();
            if (warnings == null)
                warnings = new List<VerificationWarning>();
            if (datapaths.Count == 0)
                errors.Add(new VerificationError(VerificationErrorType.EmptyDesign, new ErrorMessage("The design has no datapath")));
            fillClones(errors);
            foreach (LeafExpression constant in constants.Values)
                constant.Verify(ref errors, ref warnings);
            foreach (IPBlock ipBlock in ipBlocks.Values)
                ipBlock.Verify(ref errors, ref warnings);
            foreach (Datapath datapath in datapaths.Values)
                datapath.Verify(ref errors, ref warnings);
            foreach (Controller controller in controllers.Values)
                controller.Verify(ref errors, ref warnings);
            foreach (Datapath datapath in datapaths.Values)
                if (datapath.controller == null)
                    errors.Add(new VerificationError(VerificationErrorType.DatapathNoController, ErrorMessage.About("Datapath ", datapath, " has no controller")));
            foreach (system sys in systems.Values)
                sys.Verify(ref errors, ref warnings);
        }

        /// <summary>
        /// "dp x : y" leaves x empty; it becomes a copy of y that still names y as its source.
        /// </summary>
        private void fillClones(List<VerificationError> errors)
        {
            foreach (string name in new List<string>(datapaths.Keys))
            {
                string source = datapaths[name].ClonedFromDatapath;
                if (source == null)
                    continue;
                if (!datapaths.ContainsKey(source))
                {
                    errors.Add(new VerificationError(VerificationErrorType.CloneUnknownDatapath,
                        ErrorMessage.About("Datapath ", datapaths[name], " is a copy of '" + source + "', which is no datapath")));
                    continue;
                }
                datapaths[name] = datapaths[source].Clone(name);
                datapaths[name].ClonedFromDatapath = source;
            }
        }

        /// <summary>
        /// The controller of the named datapath, or null if none drives it.
        /// </summary>
        public Controller GetController(string datapathName)
        {
            foreach (Controller controller in controllers.Values)
                if (controller.DatapathRef == datapathName)
                    return controller;
            return null;
        }

        /// <summary>
        /// The named datapath and every datapath it uses, directly or deeper, each once; a clone
        /// brings in the datapath it was cloned from.
        /// </summary>
        public List<string> GetDependencyList(string datapathName)
        {
            List<string> dependencies = new List<string>();
            addDependencies(datapathName, dependencies);
            return dependencies;
        }

        private void addDependencies(string datapathName, List<string> dependencies)
        {
            if (dependencies.Contains(datapathName) || !datapaths.ContainsKey(datapathName))
                return;
            dependencies.Add(datapathName);
            Datapath datapath = datapaths[datapathName];
            if (datapath.ClonedFromDatapath != null)
                addDependencies(datapath.ClonedFromDatapath, dependencies);
            foreach (string child in datapath.ChildDatapathRefs.Keys)
                addDependencies(child, dependencies);
        }
    }
}
