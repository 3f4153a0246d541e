/*
 * Checks parser corner cases through the ParseModelTests helpers: signed literal folding, typing
 * of lookup entries and constants, which definition wins on duplicates and where those errors are
 * reported, the text spans of blocks and directives, and the copying done by an ip block clone.
 * The duplicate test checks both the full ordered error list and that the model keeps the first
 * definition, going on to parse what follows.
 */
using System.Collections.Generic;
using System.Linq;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;
using Xunit;
using static Peltatro.Gezel.Parser.Tests.ParseModelTests;

namespace Peltatro.Gezel.Parser.Tests
{
    public class ParserCornerCaseTests
    {
        [Fact]
        public void MinusBeforeHexOrBinaryLiteralGivesTheNegatedValue()
        {
            Model.Model model = ParseClean("dp d { sfg run { x = -0xF; x = -0b1; x = - -5; } }");

            // A minus directly before a hex or binary literal folds into one negative value: -0xF
            // prints as -15.
            Assert.Equal("x = -15", Sfg(model, "d", "run"));
            Assert.Equal("x = -1", Sfg(model, "d", "run", 1));
            Assert.Equal("x = --5", Sfg(model, "d", "run", 2));
            // Two minus signs do not fold: the assignment's right child stays a unary expression,
            // printed --5.
            Assert.IsType<UnaryExpression>(((BinaryExpression)model.Datapaths["d"].SignalFlowGraphs["run"].Expressions[2]).RightChild);
        }

        [Fact]
        public void LookupEntriesAndConstantsTakeTheDeclaredType()
        {
            Model.Model model = ParseClean(
                "constant C : tc(12) = 1;\n" +
                "dp d { lookup t : ns(8) = {1, -3, -0x3, 012, 0b11}; }");

            LookupTable table = model.Datapaths["d"].LookupTables["t"];
            // Each of the five entries, negative ones included, takes the table's ns(8) width.
            Assert.All(table.Values, v => Assert.Equal(8, v.Width));
            // -3 and -0x3 give the same entry.
            Assert.Equal(table[1], table[2]);
            // 012 reads as 12, with no octal meaning for a leading zero, and 0b11 reads as 3.
            Assert.Equal(new[] { 1, 12, 3 }, new[] { table[0].ToInt(), table[3].ToInt(), table[4].ToInt() });
            Assert.Equal(12, model.Constants["C"].Width);
            Assert.True(model.Constants["C"].Signed);
        }

        [Fact]
        public void DuplicatesAreReportedAtTheirPositionAndTheFirstIsKept()
        {
            List<ParseError> errors;
            Model.Model model = Parse(
                "constant C : ns(8) = 1; constant C : ns(8) = 2;\n" +
                "dp e { } dp d { use e(x); use e(x); }\n" +
                "fsm f(d) { state s0;\n state s0; initial s1; state s1; }\n" +
                "system S { d; } system S { e; }\n" +
                "ipblock r(in a : ns(2); out a : ns(8)) { iptype \"rom\"; } ipblock r(in b : ns(2)) { }\n" +
                "dp last { }", out errors);

            // Errors come in source order; s1 is reported because it is declared initial and then
            // listed again with state.
            Assert.Equal(new[] {
                "Duplicate definition of constant 'C' at t.fdl(1,25). Previously defined at t.fdl(1,1).",
                "Duplicate use of datapath 'e' in datapath 'd' at t.fdl(2,27)",
                "Duplicate definition of state 'f.s0' in controller 'f' at t.fdl(4,2)",
                "Initial state 'f.s1' also declared in state list at t.fdl(4,24).",
                "Duplicate definition of system 'S' at t.fdl(5,17). Previously defined at t.fdl(5,1)",
                "Duplicate definition of port 'a' in ip block 'r' at t.fdl(6,29). Previously defined at t.fdl(6,14)",
                "Duplicate definition of ip block 'r' at t.fdl(6,58). Previously defined at t.fdl(6,1)" },
                errors.ConvertAll(e => e.ToString()));
            // The first C, with value 1, is kept; the second is only reported.
            Assert.Equal("1", model.Constants["C"].Value);
            Assert.Equal(new[] { "d" }, model.Systems["S"].UnconnectedDatapaths);
            Assert.Equal(new[] { "a" }, model.IPBlocks["r"].InPorts.Keys);
            // The later out port a duplicates in port a and is dropped, and the second ipblock r
            // with port b is ignored, so r keeps only a.
            Assert.Empty(model.IPBlocks["r"].OutPorts);
            Assert.True(model.Datapaths.ContainsKey("last"));
        }

        [Fact]
        public void BlocksAndFinishSpanTheirOwnText()
        {
            Model.Model model = ParseClean(
                "dp d(in a : ns(2)) { sfg run { $finish; } }\n" +
                "dp c : d\n" +
                "system S { d; }\n" +
                "ipblock r(in b : ns(2)) { }\n" +
                "ipblock q : r");

            Datapath d = model.Datapaths["d"];
            // The end position is the closing '}' itself, column 43 of that line.
            Assert.Equal("t.fdl(1,1)-t.fdl(1,43)", d.StartPosition + "-" + d.EndPosition);
            Expression finish = d.SignalFlowGraphs["run"].Expressions[0];
            // The $finish span runs from '$' at 32 to 'h' at 38, leaving out the ';'.
            Assert.Equal("t.fdl(1,32)-t.fdl(1,38)", finish.StartPosition + "-" + finish.EndPosition);
            // A clone ends on the last character of its source name.
            Assert.Equal("t.fdl(2,1)-t.fdl(2,8)", model.Datapaths["c"].StartPosition + "-" + model.Datapaths["c"].EndPosition);
            Assert.Equal("t.fdl(3,15)", model.Systems["S"].EndPosition.ToString());
            Assert.Equal("t.fdl(4,27)", model.IPBlocks["r"].EndPosition.ToString());
            Assert.Equal("t.fdl(5,13)", model.IPBlocks["q"].EndPosition.ToString());
        }

        [Fact]
        public void HardwiredTakesTraceAndANamelessFsmIsNotRegistered()
        {
            List<ParseError> errors;
            Model.Model model = Parse("dp d { sfg run { } }\nhardwired h(d) { $trace; run; }\nfsm (d) { initial s0; }", out errors);

            // $trace in a hardwired controller is accepted but not listed as an sfg reference.
            Assert.Equal(new[] { "run" }, model.Controllers["h"].SignalFlowGraphRefs);
            // A nameless fsm gives one error, at the '(' where the name should be, and is not
            // registered.
            Assert.Equal("Expected 'identifier' found '(' at t.fdl(3,5)", Assert.Single(errors).ToString());
            Assert.Equal(new[] { "h" }, model.Controllers.Keys);
        }

        [Fact]
        public void IpBlockCloneTakesTheTypeParametersAndPortsOfItsSource()
        {
            Model.Model model = ParseClean(
                "ipblock rom(in a : ns(2); out q : ns(8)) { iptype \"rom\"; ipparm \"file=x\"; }\nipblock rom2 : rom");

            IPBlock clone = model.IPBlocks["rom2"];
            Assert.Equal("rom", clone.IpType);
            Assert.Equal(new[] { "file=x" }, clone.IpParameters);
            Assert.Equal(8, clone.OutPorts["q"].Width);
            Assert.Equal(1, clone.OutPorts["q"].DeclarationPosition);
            // The copied port's Parent is the clone, not rom.
            Assert.Same(clone, clone.InPorts["a"].Parent);
        }
    }
}
