/*
 * Parses GEZEL source strings with ParseModel.Parse and checks the built model (datapaths,
 * controllers, systems, ip blocks, constants), the printed form of expressions and the text and
 * positions of parse errors. Every test goes through the helpers Parse, ParseClean and Sfg, which
 * ParserCornerCaseTests also imports statically. Sources that should parse cleanly use ParseClean,
 * so any error fails the test before the model is looked at. Sources with mistakes use Parse and
 * compare the whole error list, then check that the model still holds what came before and after
 * each mistake.
 */
using System.Collections.Generic;
using System.Linq;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;
using Xunit;

namespace Peltatro.Gezel.Parser.Tests
{
    public class ParseModelTests
    {
        internal static Model.Model Parse(string text, out List<ParseError> errors)
        {
            // The list starts as null and goes in by ref, so ParseModel.Parse must hand one back:
            // ParseClean and the error tests call ConvertAll on it.
            errors = null;
            return ParseModel.Parse(ref errors, text, "t.fdl");
        }

        internal static Model.Model ParseClean(string text)
        {
            List<ParseError> errors;
            Model.Model model = Parse(text, out errors);
            // Comparing the error strings rather than the objects makes a failing assertion show
            // each message with its position.
            Assert.Empty(errors.ConvertAll(e => e.ToString()));
            return model;
        }

        internal static string Sfg(Model.Model model, string datapath, string sfg, int index = 0)
        {
            // Picks the sfg by datapath and sfg name, then its expression by order in the sfg, and
            // returns that expression's printed text.
            return model.Datapaths[datapath].SignalFlowGraphs[sfg].Expressions[index].ToString();
        }

        /// <summary>
        /// Both skeletons declare sfg run in mydp, one driven by an fsm and one by a hardwired
        /// controller named ctrl.
        /// </summary>
        [Theory]
        // The skeletons that Toad inserts.
        [InlineData("dp mydp {\n  sfg run {\n  }\n}\n\nfsm ctrl(mydp) {\n\tinitial s0;\n @s0 run -> s0;\n}\n")]
        [InlineData("dp mydp {\n  sfg run {\n  }\n}\n\nhardwired ctrl(mydp) { run; }\n")]
        public void SkeletonsParseWithoutError(string skeleton)
        {
            Model.Model model = ParseClean(skeleton);

            Assert.True(model.Datapaths["mydp"].SignalFlowGraphs.ContainsKey("run"));
            // The controller's references must be exactly ["run"], whichever controller kind the
            // skeleton uses.
            Assert.Equal(new[] { "run" }, model.Controllers["ctrl"].SignalFlowGraphRefs);
        }

        [Fact]
        public void DatapathConstructsBuildTheirEntities()
        {
            Model.Model model = ParseClean(
                "dp alu(in a, b : ns(8); out q : tc(9)) {\n" +
                "  sig s : ns(8); reg r : tc(4);\n" +
                "  lookup tab : ns(8) = {1, 2, 0x4};\n" +
                "  sfg run { sig l : ns(2); s = a + b; q = s == r ? tab(a) : (tc(9)) s[3:0]; $display(\"s=\", $cycle, s); }\n" +
                "  sfg stop { $finish; }\n" +
                "  $trace(s, \"s.txt\");\n" +
                "}\n" +
                "dp top { sig x, y : ns(8); sig z : tc(9); use alu(x, y, z); }\n" +
                "dp alu2 : alu\n");

            Datapath alu = model.Datapaths["alu"];
            // Positions follow the port list: a is 0 and b is 1, from "in a, b".
            Assert.Equal(new[] { 0, 1 }, alu.InPorts.Values.Select(p => p.DeclarationPosition));
            Assert.Equal(9, alu.OutPorts["q"].Width);
            Assert.True(alu.Registers["r"].Signed);
            Assert.Equal(3, alu.LookupTables["tab"].Values.Length);
            Assert.Equal("l", alu.SignalFlowGraphs["run"].Signal.LocalName);
            Assert.Equal("s = a + b", Sfg(model, "alu", "run"));
            // The source slice s[3:0] prints as s[0:3], and the cast prints as (tc(9)) with no
            // space before s.
            Assert.Equal("q = s == r ? tab(a) : (tc(9))s[0:3]", Sfg(model, "alu", "run", 1));
            Assert.Equal(ExpressionType.DisplayDirective, alu.SignalFlowGraphs["run"].Expressions[2].ExpressionType);
            Assert.Equal(ExpressionType.FinishDirective, alu.SignalFlowGraphs["stop"].Expressions[0].ExpressionType);
            Assert.Equal("s.txt", alu.Tracers.Single().Filename);
            // The actual names of use alu(x, y, z) are kept in call order under the child's name.
            Assert.Equal(new[] { "x", "y", "z" }, model.Datapaths["top"].ChildDatapathRefs["alu"]);
            Assert.Equal("alu", model.Datapaths["alu2"].ClonedFromDatapath);
        }

        [Fact]
        public void ControllersReadStatesTransitionsAndSequences()
        {
            Model.Model model = ParseClean(
                "dp d { sfg run { } sfg stop { } }\n" +
                "fsm f(d) {\n" +
                "  initial s0; state s1, s2;\n" +
                "  @s0 (run, $trace) -> s1;\n" +
                "  @s1 if (a == b) then (run) -> s0; else if (a < b) then stop -> s2; else run -> s1;\n" +
                "  @s2 ($trace, stop) -> s2;\n" +
                "}\n" +
                "hardwired h(d) { run; stop; }\n" +
                "sequencer q(d) { run; (run, stop); stop }\n");

            Controller f = model.Controllers["f"];
            Assert.Equal("s0", f.InitialState.LocalName);
            // initial s0 and state s1, s2 give 3, so the initial state is counted among States.
            Assert.Equal(3, f.States.Count);
            // $trace marks the transition traced whether it comes first, as for s0, or last, as
            // for s2.
            Assert.True(f.Transitions["s0"].IsTrace);
            Assert.True(f.Transitions["s2"].IsTrace);
            // The if / else if / else chain on s1 makes a single nested transition rather than
            // three.
            Assert.Equal(TransitionType.Nested, f.Transitions["s1"].TransitionType);
            // The fsm uses run three times and stop twice, yet each sfg is listed once, in order
            // of first use.
            Assert.Equal(new[] { "run", "stop" }, f.SignalFlowGraphRefs);
            Assert.Equal(Controller.ControllerType.Hardwired, model.Controllers["h"].Type);
            // The sequencer keeps repeats and flattens the group: run; (run, stop); stop gives
            // run, run, stop, stop, and its last step needs no ';'.
            Assert.Equal(new[] { "run", "run", "stop", "stop" }, model.Controllers["q"].SignalFlowGraphRefs);
        }

        [Fact]
        public void SystemsIpBlocksAndConstantsAreRegistered()
        {
            Model.Model model = ParseClean(
                "constant K : ns(8) = 12;\n" +
                "ipblock rom(in addr : ns(2); out data : ns(8)) { iptype \"rom\"; ipparm \"file=x.txt\"; }\n" +
                "system S { top; alu(n1, n2); rom(n1, alu.q); alu.a = rom.addr; top.x = n3; alu.b = n3; stimulus(n2, \"in.txt\"); }\n");

            // The constant's value is kept as the source text "12".
            Assert.Equal("12", model.Constants["K"].Value);
            IPBlock rom = model.IPBlocks["rom"];
            Assert.Equal("rom", rom.IpType);
            Assert.Equal(new[] { "file=x.txt" }, rom.IpParameters);
            // data gets position 1 after addr at 0, so the count runs across in and out ports
            // together.
            Assert.Equal(1, rom.OutPorts["data"].DeclarationPosition);
            system s = model.Systems["S"];
            // A block named alone in a system, like top;, is listed as unconnected.
            Assert.Equal(new[] { "top" }, s.UnconnectedDatapaths);
            Assert.Equal(new[] { "alu", "rom" }, s.PortConnections["n1"].Connectors.Select(c => c.BlockName));
            // Net n3 collects its connectors in source order: top.x = n3, then alu.b = n3.
            Assert.Equal(new[] { "top", "alu" }, s.PortConnections["n3"].Connectors.Select(c => c.BlockName));
            Assert.Equal("n2", s.Stimuli.Values.Single().Identifier);
        }

        [Fact]
        public void TyposAreReportedAtTheirPositionAndParsingGoesOn()
        {
            List<ParseError> errors;
            Model.Model model = Parse(
                "dp alu(in a : ns(8); out q : ns(8)) {\n" +
                "  sfg run { q = a + 1 }\n" +
                "}\n" +
                "foo bar;\n" +
                "dp b { sig x : ns(3); }\n" +
                "fsm f(alu) { initial s0; @s0 run -> s0 }\n", out errors);

            // Columns count from 1: the missing ';' is reported at the '}' in column 23 of "  sfg
            // run { q = a + 1 }".
            Assert.Equal(new[] {
                "Expected ';' found '}' at t.fdl(2,23)",
                "Unexpected token 'identifier' found at t.fdl(4,1)",
                "Expected ';' found '}' at t.fdl(6,40)" }, errors.ConvertAll(e => e.ToString()));
            Assert.Equal(2u, errors[0].ErrorMessage.Position.LineNumber);
            // After the stray "foo bar;" parsing recovers, so both alu and b are registered.
            Assert.Equal(new[] { "alu", "b" }, model.Datapaths.Keys);
            // The statement whose ';' was missing is still kept in its sfg.
            Assert.Equal("q = a + 1", Sfg(model, "alu", "run"));
            Assert.True(model.Controllers.ContainsKey("f"));
        }

        [Fact]
        public void BinaryOperatorsOfOneLevelGroupLeftToRight()
        {
            Model.Model model = ParseClean(
                "dp d { sfg run { x = a - 3 - 2; x = a - 3 + 2; x = a / b * c % d; x = a << b >> c; x = a < b == c; " +
                "x = a | b | c; x = a # b # c; } }");

            // Each of these operators groups to the left: a - 3 - 2 prints as (a - 3) - 2.
            Assert.Equal("x = (a - 3) - 2", Sfg(model, "d", "run"));
            Assert.Equal("x = (a - 3) + 2", Sfg(model, "d", "run", 1));
            Assert.Equal("x = ((a / b) * c) % d", Sfg(model, "d", "run", 2));
            Assert.Equal("x = (a << b) >> c", Sfg(model, "d", "run", 3));
            Assert.Equal("x = (a < b) == c", Sfg(model, "d", "run", 4));
            // Ior stays right-recursive; it is associative.
            Assert.Equal("x = a | (b | c)", Sfg(model, "d", "run", 5));
            // A concatenation keeps its right operand as the left child: a # b # c is c, then (b, then a).
            BinaryExpression concat = (BinaryExpression)((BinaryExpression)model.Datapaths["d"].SignalFlowGraphs["run"].Expressions[6]).RightChild;
            Assert.Equal("c", concat.LeftChild.ToString());
            Assert.Equal("b", ((BinaryExpression)concat.RightChild).LeftChild.ToString());
            Assert.Equal("a", ((BinaryExpression)concat.RightChild).RightChild.ToString());
        }
    }
}
