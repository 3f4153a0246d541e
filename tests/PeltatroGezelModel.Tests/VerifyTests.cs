/*
 * Parses GEZEL text under the file name t.fdl, runs model verification on it, then checks the
 * resolved model or the errors reported. Verify is the shared entry point: it fails on any parse
 * error, starts the error and warning lists as null, verifies, and hands the lists back through
 * its out parameters. VerifyClean also fails on any verification error, and AssertError looks for
 * a message fragment among errors of one type. ControllerVerifyTests and ModelTests reuse these
 * helpers, so changing them changes those tests too.
 */
using System.Collections.Generic;
using System.Linq;
using Peltatro.Gezel.Model.Errors;
using Peltatro.Gezel.Parser;
using Xunit;

namespace Peltatro.Gezel.Model.Tests
{
    /// <summary>
    /// Model.Verify on parsed text, datapath side: what it resolves in a correct design, and the
    /// error each kind of fault gives.
    /// </summary>
    public class VerifyTests
    {
        internal static Model Verify(string text, out List<VerificationError> errors, out List<VerificationWarning> warnings)
        {
            List<ParseError> parseErrors = null;
            Model model = ParseModel.Parse(ref parseErrors, text, "t.fdl");
            // Parse errors are compared as strings so that a failed assertion prints their text.
            Assert.Empty(parseErrors.ConvertAll(e => e.ToString()));
            errors = null;
            warnings = null;
            model.Verify(ref errors, ref warnings);
            return model;
        }

        internal static Model VerifyClean(string text)
        {
            List<VerificationError> errors;
            List<VerificationWarning> warnings;
            Model model = Verify(text, out errors, out warnings);
            Assert.Empty(errors.ConvertAll(e => e.ToString()));
            return model;
        }

        [Fact]
        public void CorrectDesignVerifiesAndIsResolved()
        {
            List<VerificationError> errors;
            List<VerificationWarning> warnings;
            // The design covers a constant, an ip block, a register local to a graph, a lookup,
            // child datapaths bound by position, a trace, and a copy alu2 of alu.
            Model model = Verify(
                "constant K : ns(8) = 3;\n" +
                "ipblock rom(in addr : ns(2); out data : ns(8)) { iptype \"rom\"; ipparm \"file=x.txt\"; }\n" +
                "dp alu(in a, b : ns(8); out q : ns(8)) {\n" +
                "  reg r : ns(8);\n" +
                "  lookup T : ns(8) = {1, 2, 4, 8};\n" +
                "  sfg run { reg acc : ns(8); acc = r; r = a + K; q = T(acc[1:0]) / b; }\n" +
                "}\n" +
                "dp top(out o : ns(8)) {\n" +
                "  sig x, y, z, d : ns(8);\n" +
                "  reg n : ns(2);\n" +
                "  use alu(x, y, z);\n" +
                "  use rom(n, d);\n" +
                "  sfg run { x = 1; y = d; o = z; n = n + 1; }\n" +
                "  $trace(o, \"o.txt\");\n" +
                "}\n" +
                "dp alu2 : alu\n" +
                "hardwired h_alu(alu) { run; }\n" +
                "hardwired h_alu2(alu2) { run; }\n" +
                "hardwired h_top(top) { run; }\n" +
                "system S { top(o); }\n", out errors, out warnings);

            Assert.Empty(errors.ConvertAll(e => e.ToString()));
            // The division, once in alu and once in its copy.
            Assert.Equal(2, warnings.Count(w => w.ToString().Contains("operator /")));

            Datapath alu = model.Datapaths["alu"];
            SignalFlowGraph run = alu.SignalFlowGraphs["run"];
            var accAssignment = (BinaryExpression)run.Expressions[0];
            var rAssignment = (BinaryExpression)run.Expressions[1];
            // acc, declared inside run, resolves to the graph's own register, while r resolves to
            // the datapath's register.
            Assert.Same(run.Register, ((LeafExpression)accAssignment.LeftChild).ReferencedEntity);
            Assert.Same(alu.Registers["r"], ((LeafExpression)rAssignment.LeftChild).ReferencedEntity);
            var k = (LeafExpression)((BinaryExpression)rAssignment.RightChild).RightChild;
            Assert.Same(model.Constants["K"], k.ReferencedEntity);
            Assert.Equal(3, model.Constants["K"].IntegerValue.ToInt());
            // The graph that defines r is keyed by the expression assigned to r, a + K.
            Assert.Same(run, alu.Registers["r"].DefiningSignalFlowGraphs[rAssignment.RightChild]);

            Datapath top = model.Datapaths["top"];
            // In top, use alu(x, y, z) makes net z driven by alu's out port q and read by signal
            // z. use rom(n, d) makes net n driven by register n and read by rom's addr.
            Datapath.Net z = top.Nets.Single(n => n.LocalName == "z");
            Assert.Same(alu.OutPorts["q"], z.OutPort);
            Assert.Same(top.Signals["z"], z.InPort);
            Datapath.Net addr = top.Nets.Single(n => n.LocalName == "n");
            Assert.Same(model.IPBlocks["rom"].InPorts["addr"], addr.InPort);
            Assert.Same(top.Registers["n"], addr.OutPort);

            Datapath alu2 = model.Datapaths["alu2"];
            // The copy records the name it came from, has alu's in ports, and owns its own
            // register objects, each with a single definer.
            Assert.Equal("alu", alu2.ClonedFromDatapath);
            Assert.Equal(new[] { "a", "b" }, alu2.InPorts.Keys);
            Assert.NotSame(alu.Registers["r"], alu2.Registers["r"]);
            Assert.Single(alu2.Registers["r"].Definers);

            Assert.True(top.InSystem);
            Assert.True(alu.InSystem);
            Assert.True(model.IPBlocks["rom"].InSystem);
            // System S names only top. alu and rom are reached through top, but alu2 is not.
            Assert.False(alu2.InSystem);
        }

        [Theory]
        [InlineData(VerificationErrorType.ExpressionInvalidIdentifier, "'nosuch' found at 't.fdl(2,37)",
            "dp d(out o : ns(1)) { sfg run { o = nosuch; } }")]
        [InlineData(VerificationErrorType.ExpressionAssignmentOutsideSfg, "'o' outside a signal flow graph at t.fdl(2,52)",
            "dp d(out o : ns(1)) { sfg run { o = 1; } $trace((o = 1), \"f.txt\"); }")]
        [InlineData(VerificationErrorType.ExpressionLeftHandSideNotAssignable, "'K' at t.fdl(3,20)",
            "constant K : ns(1) = 1;\ndp d { sfg run { K = 0; } }")]
        [InlineData(VerificationErrorType.UnspecifiedError, "Signal d.s at position t.fdl(4,12) has multiple definers",
            "dp c(out p : ns(1)) { sfg run { p = 1; } }\nhardwired hc(c) { run; }\ndp d { sig s : ns(1); use c(s); sfg run { s = 0; } }")]
        [InlineData(VerificationErrorType.IpBlockNoType, "IP block 'b' at t.fdl(3,1) has no iptype",
            "dp d(out o : ns(1)) { sfg run { o = 1; } }\nipblock b(in a : ns(1)) { ipparm \"x\"; }")]
        [InlineData(VerificationErrorType.NoSuchDatapathOrIpBlock, "Signal 'd.s' bound to non-existing datapath or IP-block 'nosuch' at t.fdl(2,",
            "dp d { sig s : ns(1); use nosuch(s); sfg run { s = 0; } }")]
        [InlineData(VerificationErrorType.CloneUnknownDatapath, "Datapath 'd' at t.fdl(2,1) is a copy of 'nosuch'",
            "dp d : nosuch")]
        [InlineData(VerificationErrorType.DatapathNoController, "Datapath 'e' at t.fdl(2,44) has no controller",
            "dp d(out o : ns(1)) { sfg run { o = 1; } } dp e(out o : ns(1)) { sfg run { o = 1; } }")]
        [InlineData(VerificationErrorType.EmptyDesign, "The design has no datapath", "")]
        public void EachFaultGivesItsErrorAtItsPlace(VerificationErrorType type, string message, string text)
        {
            AssertError(type, message, "hardwired h(d) { run; }\n" + text);
        }

        /// <summary>
        /// Verifying the text gives an error of that type whose message holds the given part.
        /// </summary>
        internal static void AssertError(VerificationErrorType type, string message, string text)
        {
            List<VerificationError> errors;
            List<VerificationWarning> warnings;
            Verify(text, out errors, out warnings);

            // Only errors of the given type are joined, one per line, so a fragment that appears
            // only in an error of another type fails.
            Assert.Contains(message, string.Join("\n", errors.Where(e => e.Type == type)));
        }

        [Fact]
        public void CopyOfADatapathReportsItsErrorsAtTheirPlace()
        {
            List<VerificationError> errors;
            List<VerificationWarning> warnings;
            Verify("constant K : ns(1) = 1;\ndp d { sfg run { K = 0; } }\ndp e : d\n" +
                "hardwired hd(d) { run; }\nhardwired he(e) { run; }\n", out errors, out warnings);

            Assert.Equal(new[] { "Cannot assign 'K' at t.fdl(2,20)", "Cannot assign 'K' at t.fdl(2,20)" },
                errors.Select(e => e.ToString()));
        }

        [Fact]
        public void UnspecifiedWarningPrintsText()
        {
            Assert.Equal("Unspecified warning", new VerificationWarning().ToString());
        }

        [Fact]
        public void ConcatenationAndDatapathDirectivePrintAsGezelText()
        {
            Model model = VerifyClean("dp d(out o : ns(4)) { reg i : ns(2); sfg run { o = o # i; $display(\"in \", $dp); i = 1; } }\n" +
                "hardwired h(d) { run; }");

            List<Expression> expressions = model.Datapaths["d"].SignalFlowGraphs["run"].Expressions;
            // Only the first two expressions are compared. # prints with a space on each side, and
            // $dp prints as written.
            Assert.Equal(new[] { "o = o # i", "$display(\"in \", $dp)" }, expressions.Take(2).Select(e => e.ToString()));
        }

        [Fact]
        public void ConstantThatIsNoIntegerIsReported()
        {
            // A constant leaf whose text "0z" does not read as an integer, verified on its own
            // with an empty error list and a null warning list.
            var constant = new LeafExpression(ExpressionType.Constant, "0z", new Position("t.fdl", 1, 5), null);
            List<VerificationError> errors = new List<VerificationError>();
            List<VerificationWarning> warnings = null;

            constant.Verify(ref errors, ref warnings);

            Assert.Equal(VerificationErrorType.ExpressionInvalidIntegerValue, errors.Single().Type);
            Assert.Contains("'0z' into an integer value at t.fdl(1,5)", errors.Single().ToString());
        }
    }
}
