/*
 * Builds model objects directly, the way the parser would, and checks how they read back:
 * qualified names, positions, distinct ids, port lookup by index, controller lookup, transition
 * shape, datapath dependencies and system bindings. The other two tests start from verified text
 * and then work on a datapath nested inside another and on expansion of child datapaths.
 */
using System.Collections.Generic;
using Peltatro.Gezel.Model;
using Xunit;

namespace Peltatro.Gezel.Model.Tests
{
    public class ModelTests
    {
        /// <summary>
        /// Every position here is in t.fdl, given as line then column and printed as
        /// t.fdl(line,column).
        /// </summary>
        private static Position at(uint line, uint column)
        {
            return new Position("t.fdl", line, column);
        }

        /// <summary>
        /// Builds, as the parser does:
        ///   dp alu(in b, c : ns(8); out a : ns(8)) { reg r : ns(8); sfg run { a = b + c; r = a; } }
        ///   dp top { sig x, y, z : ns(8); use alu(x, y, z); }
        ///   fsm ctl(alu) { initial s0; state s1; @s0 (run) -> s1; @s1 if (r) then (run) -> s0; else (run) -> s1; }
        ///   system sys { alu(p, q); alu.a = r; top; }
        /// </summary>
        [Fact]
        public void ModelBuiltAsTheParserDoesReadsBack()
        {
            var model = new Model();

            // The end position is null here and set later through EndPosition, whereas top passes
            // its end position directly.
            var alu = new Datapath(model, "alu", at(1, 1), null);
            // A port takes its owner, name, width, sign, position index, and start and end
            // positions. GetPortAtPosition looks up the index, so 2 finds out port a and 3 finds
            // nothing.
            alu.InPorts.Add("b", new InPort(alu, "b", 8, false, 0, at(1, 11), at(1, 14)));
            alu.InPorts.Add("c", new InPort(alu, "c", 8, false, 1, at(1, 16), at(1, 17)));
            alu.OutPorts.Add("a", new OutPort(alu, "a", 8, false, 2, at(1, 30), at(1, 31)));
            alu.Registers.Add("r", new Register(alu, "r", 8, false, at(1, 46), at(1, 47)));
            var run = new SignalFlowGraph(alu, "run", at(1, 59), null);
            var sum = new BinaryExpression(ExpressionType.Add,
                new LeafExpression(ExpressionType.Identifier, "b", at(1, 73), at(1, 74)),
                new LeafExpression(ExpressionType.Identifier, "c", at(1, 77), at(1, 78)));
            var assignment = new BinaryExpression(ExpressionType.Assignment,
                new LeafExpression(ExpressionType.Identifier, "a", at(1, 69), at(1, 70)), sum);
            run.Expressions.Add(assignment);
            alu.SignalFlowGraphs.Add("run", run);
            alu.EndPosition = at(1, 95);
            model.Datapaths.Add("alu", alu);

            var top = new Datapath(model, "top", at(2, 1), at(2, 50));
            top.ChildDatapathRefs.Add("alu", new[] { "x", "y", "z" });
            model.Datapaths.Add("top", top);

            var ctl = new Controller(model, "ctl", at(3, 1), null);
            ctl.DatapathRef = "alu";
            ctl.Type = Controller.ControllerType.FSM;
            var s0 = new State(ctl, "s0", at(3, 25), at(3, 26));
            ctl.States.Add("s0", s0);
            ctl.InitialState = s0;
            ctl.States.Add("s1", new State(ctl, "s1", at(3, 37), at(3, 38)));
            // Keyed by source state s0. The transition goes to s1 and runs run.
            ctl.Transitions.Add("s0", new Transition(ctl, "s1", new[] { "run" }, false, "s0", at(3, 41), at(3, 57)));
            // A conditional transition wraps a condition and two plain transitions. TransitionType
            // reports SimpleConditional, and SecondTargetState is the target of the second one,
            // s1.
            var branch = new Transition(ctl, new LeafExpression(ExpressionType.Identifier, "r"),
                new Transition(ctl, "s0", new[] { "run" }, false, "s1", at(3, 77), at(3, 89)),
                new Transition(ctl, "s1", new[] { "run" }, false, "s1", at(3, 96), at(3, 108)),
                "s1", at(3, 63), at(3, 108));
            ctl.Transitions.Add("s1", branch);
            ctl.SignalFlowGraphRefs.Add("run");
            model.Controllers.Add("ctl", ctl);

            var sys = new system(model, "sys", at(4, 1), null);
            foreach (var net in new[] { "p", "q" })
            {
                // Each connector records alu and the number of connections made so far, so p gets
                // position 0 and q gets 1.
                var connection = new system.DatapathConnectionInfo(sys, net);
                connection.Connectors.Add(new system.DatapathConnectorInfo("alu", sys.PortConnections.Count));
                sys.PortConnections.Add(connection.LocalName, connection);
            }
            // The named link is built without a local name. The test reads back whatever LocalName
            // it gets, and that name comes third in alu's positional binding list.
            var link = new system.DatapathConnectionInfo(sys);
            link.Connectors.Add(new system.DatapathConnectorInfo("alu", "a"));
            sys.PortConnections.Add(link.LocalName, link);
            sys.UnconnectedDatapaths.Add("top");
            model.Systems.Add("sys", sys);

            Assert.Equal("alu.a", alu.OutPorts["a"].Name);
            Assert.Equal("alu.run", run.Name);
            Assert.Equal("ctl.s0", s0.Name);
            Assert.Equal("alu", alu.ToString());
            Assert.Equal("a = b + c", assignment.ToString());
            Assert.Same(model, run.Model);
            Assert.Same(model, s0.Model);
            Assert.Equal("t.fdl(1,95)", alu.EndPosition.ToString());
            Assert.Equal(2u, top.StartPosition.LineNumber);

            // Ten objects of several kinds give ten distinct ids.
            var ids = new HashSet<int> { model.Id, alu.Id, top.Id, run.Id, ctl.Id, s0.Id, sys.Id, assignment.Id, sum.Id, sum.LeftChild.Id };
            Assert.Equal(10, ids.Count);

            Assert.Same(alu.OutPorts["a"], alu.GetPortAtPosition(2));
            Assert.Null(alu.GetPortAtPosition(3));
            Assert.Same(ctl, model.GetController("alu"));
            Assert.Equal(TransitionType.SimpleConditional, branch.TransitionType);
            Assert.Equal("s1", branch.SecondTargetState);

            // top depends on alu through its use statement, and the list starts with top itself.
            Assert.Equal(new List<string> { "top", "alu" }, model.GetDependencyList("top"));
            Assert.Equal(new[] { "p", "q", link.LocalName }, sys.GetPositionalBindingList("alu"));
            Assert.Equal(new[] { "alu", "top" }, sys.GetDatapathReferenceNamed());
        }

        /// <summary>
        /// A datapath held by another datapath binds its children through the model above both.
        /// </summary>
        [Fact]
        public void NestedDatapathBindsItsChildDatapath()
        {
            Model model = VerifyTests.VerifyClean(
                "dp alu(in a : ns(8); out q : ns(8)) { sfg run { q = a; } }\nhardwired h(alu) { run; }\n" +
                "dp top(out o : ns(1)) { sfg run { o = 1; } }\nhardwired ht(top) { run; }\n");
            // inner's parent is the top datapath, not the model, and inner is verified alone. alu
            // is still found in the model, so net 0 is read by alu's in port a, and net 1 is read
            // by signal y.
            var inner = new Datapath(model.Datapaths["top"], "inner");
            inner.Signals.Add("x", new Signal(inner, "x", 8, false));
            inner.Signals.Add("y", new Signal(inner, "y", 8, false));
            inner.ChildDatapathRefs.Add("alu", new[] { "x", "y" });
            List<Errors.VerificationError> errors = new List<Errors.VerificationError>();
            List<Errors.VerificationWarning> warnings = new List<Errors.VerificationWarning>();

            inner.Verify(ref errors, ref warnings);

            Assert.Same(model.Datapaths["alu"].InPorts["a"], inner.Nets[0].InPort);
            Assert.Same(inner.Signals["y"], inner.Nets[1].InPort);
        }

        [Fact]
        public void ExpandClonesChildDatapathsAndSkipsIpBlocks()
        {
            Model model = VerifyTests.VerifyClean(
                "ipblock rom(in addr : ns(2); out data : ns(8)) { iptype \"rom\"; }\n" +
                "dp alu(in a : ns(8); out q : ns(8)) { sfg run { q = a; } }\n" +
                "dp top { sig n : ns(2); sig d, z : ns(8); use rom(n, d); use alu(d, z); sfg run { n = 0; } }\n" +
                "hardwired ha(alu) { run; }\nhardwired ht(top) { run; }\n");

            // Expansion adds a copy of alu under the qualified name top.alu. The rom ip block that
            // top uses gets no datapath entry.
            model.Datapaths["top"].Expand();

            Assert.Equal(new[] { "alu", "top", "top.alu" }, model.Datapaths.Keys);
        }
    }
}
