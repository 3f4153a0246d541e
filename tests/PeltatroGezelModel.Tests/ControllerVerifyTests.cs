/*
 * Parses small GEZEL designs, verifies them through the helpers in VerifyTests, and checks what
 * verification links together or reports on the controller and system side. The clean cases use
 * VerifyClean, which fails on any error. They then check that each controller holds its datapath's
 * own signal flow graph objects, that an fsm if/else becomes one conditional transition, and that
 * system statements become nets with one driver and their readers. The fault cases put the shared
 * datapath Dp in front of each snippet and call AssertError, which looks for the message fragment
 * among errors of the named type.
 */
using System.Linq;
using Peltatro.Gezel.Model.Errors;
using Xunit;

namespace Peltatro.Gezel.Model.Tests
{
    /// <summary>
    /// Model.Verify on parsed text, controller and system side: each controller kind joined to
    /// its datapath, system nets, and the error each kind of fault gives.
    /// </summary>
    public class ControllerVerifyTests
    {
        [Fact]
        public void HardwiredControllerAndSystemNetOfTheCounter()
        {
            // The counter's out port q is named in the system, so the single net q has that port
            // as its driver and no in ports reading it.
            Model model = VerifyTests.VerifyClean(
                "dp counter(out q : ns(4)) {\n" +
                "  reg c : ns(4);\n" +
                "  sfg run { c = c + 1; q = c; }\n" +
                "}\n" +
                "hardwired h_counter(counter) { run; }\n" +
                "system S { counter(q); }\n");

            Datapath counter = model.Datapaths["counter"];
            Controller controller = model.Controllers["h_counter"];
            Assert.Same(counter, controller.Datapath);
            // The controller holds the very graph object of the datapath, not a copy.
            Assert.Same(counter.SignalFlowGraphs["run"], controller.SignalFlowGraphs.Values.Single());
            // GetController finds the controller by the name of the datapath it drives.
            Assert.Same(controller, model.GetController("counter"));
            Assert.True(counter.InSystem);
            system.Net q = model.Systems["S"].Nets.Values.Single();
            Assert.Equal("q", q.LocalName);
            Assert.Same(counter.OutPorts["q"], q.OutPort);
            Assert.Empty(q.InPorts);
        }

        [Fact]
        public void FsmControllerOfTheGcd()
        {
            // Registers start at 24 and 36. The fsm runs init once, then stays in s1, running done
            // when m equals n and reduce otherwise.
            Model model = VerifyTests.VerifyClean(
                "dp euclid(out result : ns(8)) {\n" +
                "  reg m : ns(8);\n" +
                "  reg n : ns(8);\n" +
                "  sfg init   { m = 24; n = 36; result = 0; }\n" +
                "  sfg reduce { m = (m > n) ? m - n : m; n = (n > m) ? n - m : n; result = 0; }\n" +
                "  sfg done   { result = m; $display(\"gcd = \", $dec, result); $finish; }\n" +
                "}\n" +
                "fsm ctl(euclid) {\n" +
                "  initial s0;\n" +
                "  state s1;\n" +
                "  @s0 (init) -> s1;\n" +
                "  @s1 if (m == n) then (done) -> s1;\n" +
                "      else (reduce) -> s1;\n" +
                "}\n" +
                "system S { euclid; }\n");

            Datapath euclid = model.Datapaths["euclid"];
            Controller ctl = model.Controllers["ctl"];
            Assert.Same(euclid, ctl.Datapath);
            // Each graph is listed once, in the order the transitions first name it: init from s0,
            // then done and reduce from s1.
            Assert.Equal(new[] { "init", "done", "reduce" }, ctl.SignalFlowGraphs.Keys);
            // Transitions are keyed by source state. The if/else in s1 becomes a single
            // SimpleConditional transition with a first and a second list of graphs.
            Transition s1 = ctl.Transitions["s1"];
            Assert.Equal(TransitionType.SimpleConditional, s1.TransitionType);
            Assert.Equal(new[] { "done" }, s1.FirstTargetSfgs);
            Assert.Equal(new[] { "reduce" }, s1.SecondTargetSfgs);
            // The condition's m resolves to the datapath's register. Reading a register is allowed
            // in a condition, unlike the signal and port reads in the fault cases below.
            Assert.Same(euclid.Registers["m"], ((LeafExpression)((BinaryExpression)s1.Condition).LeftChild).ReferencedEntity);
            Assert.True(euclid.InSystem);
        }

        [Fact]
        public void SequencerControllerOfTheLookupDemo()
        {
            Model model = VerifyTests.VerifyClean(
                "dp seqdemo {\n" +
                "  lookup T : ns(8) = {3, 5, 7, 11};\n" +
                "  reg i : ns(2);\n" +
                "  sig v : ns(8);\n" +
                "  sfg a { v = T(i); i = i + 1; $display($dec, \"T[\", i, \"] = \", v, \" bits \", $bin, v[3:0] # i); }\n" +
                "  sfg b { v = 0; i = i + 1; $display(\"in \", $sfg, \" of \", $dp); }\n" +
                "}\n" +
                "sequencer sq(seqdemo) { a; a; b; }\n" +
                "system S { seqdemo; }\n");

            Controller sq = model.Controllers["sq"];
            Assert.Same(model.Datapaths["seqdemo"], sq.Datapath);
            // The sequencer names a twice but the keys hold a and b once. For a hardwired
            // controller, naming a graph twice is the ControllerMultipleSfg error below.
            Assert.Equal(new[] { "a", "b" }, sq.SignalFlowGraphs.Keys);
            Assert.True(model.Datapaths["seqdemo"].InSystem);
        }

        [Fact]
        public void SystemJoinsPortsStimuliAndNamedLinksIntoNets()
        {
            Model model = VerifyTests.VerifyClean(
                "dp inc(in x : ns(8); out y : ns(8)) { sfg run { y = x + 1; } }\n" +
                "dp show(in v : ns(8)) { sfg run { $display(\"got \", v); } }\n" +
                "hardwired h_inc(inc) { run; }\n" +
                "hardwired h_show(show) { run; }\n" +
                "system S { inc(xin, yy); show.v = yy; stimulus(xin, \"x.txt\"); }\n");

            // inc(xin, yy) binds x to net xin and y to net yy by position, show.v = yy adds v as a
            // reader of yy, and the stimulus drives xin.
            system s = model.Systems["S"];
            Datapath inc = model.Datapaths["inc"], show = model.Datapaths["show"];
            Assert.Equal(new[] { "xin", "yy" }, s.Nets.Keys);
            Assert.Same(inc.OutPorts["y"], s.Nets["yy"].OutPort);
            Assert.Same(show.InPorts["v"], s.Nets["yy"].InPorts.Single());
            Assert.Same(s.Stimuli.Values.Single(), s.Nets["xin"].Stimulus);
            Assert.Same(inc.InPorts["x"], s.Nets["xin"].InPorts.Single());
            // show is joined only by name, yet its positional binding list still yields yy.
            Assert.Equal(new[] { "yy" }, s.GetPositionalBindingList("show"));
            Assert.True(inc.InSystem && show.InSystem);
        }

        private const string Dp = "dp d(in i : ns(1); out o : ns(1)) { reg r : ns(1); sig s : ns(1); sfg run { s = i; o = s; r = s; } }\n";

        /// <summary>
        /// Conditions may read registers but not signals, in ports or out ports. The T(x) case
        /// shows that a signal read through a lookup is still reported, and the else-if case shows
        /// that nested conditions are checked too.
        /// </summary>
        [Theory]
        [InlineData(VerificationErrorType.ControllerUnknownDatapath, "Controller 'f' at t.fdl(2,1) drives 'nosuch'",
            "hardwired f(nosuch) { run; } hardwired h(d) { run; }")]
        [InlineData(VerificationErrorType.ControllerUnknownSfg, "Controller 'f' at t.fdl(2,1) names signal flow graph 'nosuch'",
            "hardwired f(d) { nosuch; }")]
        [InlineData(VerificationErrorType.ControllerMultipleSfg, "Controller 'f' at t.fdl(2,1) names a signal flow graph more than once",
            "hardwired f(d) { run; run; }")]
        [InlineData(VerificationErrorType.ControllerNoTransitions, "Sequencer 'f' at t.fdl(2,1) has no steps",
            "sequencer f(d) { }")]
        [InlineData(VerificationErrorType.ControllerNoInitialState, "Fsm 'f' at t.fdl(2,1) has no initial state",
            "fsm f(d) { state s0; @s0 (run) -> s0; }")]
        [InlineData(VerificationErrorType.ControllerFsmNoTransitions, "Fsm 'f' at t.fdl(2,1) has no transitions",
            "fsm f(d) { initial s0; }")]
        [InlineData(VerificationErrorType.ControllerStateNoTransition, "State 'f.s1' at t.fdl(2,24) has no transition",
            "fsm f(d) { initial s0; state s1; @s0 (run) -> s1; }")]
        [InlineData(VerificationErrorType.ControllerUndeclaredSourceState, "Transition 'f.s9' at t.fdl(2,45) leaves a state that is not declared",
            "fsm f(d) { initial s0; @s0 (run) -> s0; @s9 (run) -> s0; }")]
        [InlineData(VerificationErrorType.ControllerUndeclaredTargetState, "Transition 'f.s0' at t.fdl(2,28) goes to undeclared state 's9'",
            "fsm f(d) { initial s0; @s0 (run) -> s9; }")]
        [InlineData(VerificationErrorType.ControllerNoSfg, "Transition 'f.s0' at t.fdl(2,28) runs no signal flow graph",
            "fsm f(d) { initial s0; @s0 $trace -> s0; }")]
        [InlineData(VerificationErrorType.FsmConditionReferencesSignal, "reads signal 's'",
            "fsm f(d) { initial s0; @s0 if (r == s) then (run) -> s0; else (run) -> s0; }")]
        [InlineData(VerificationErrorType.FsmConditionReferencesSignal, "reads signal 'x'",
            "hardwired h(d) { run; } dp e { lookup T : ns(1) = {0, 1}; reg r : ns(1); sig x : ns(1); sfg run { x = r; } }\n" +
            "fsm f(e) { initial s0; @s0 if (T(x)) then (run) -> s0; else (run) -> s0; }")]
        [InlineData(VerificationErrorType.FsmConditionReferencesInPort, "reads in port 'i'",
            "fsm f(d) { initial s0; @s0 if (r) then (run) -> s0; else if (i) then (run) -> s0; else (run) -> s0; }")]
        [InlineData(VerificationErrorType.FsmConditionReferencesOutPort, "transition 'f.s0' at t.fdl(2,28) reads out port 'o'",
            "fsm f(d) { initial s0; @s0 if (o) then (run) -> s0; else (run) -> s0; }")]
        [InlineData(VerificationErrorType.SystemUnknownDatapathOrIpBlock, "System 'S' at t.fdl(3,1) uses 'nosuch'",
            "hardwired h(d) { run; }\nsystem S { d; nosuch(n); }")]
        [InlineData(VerificationErrorType.SystemInvalidPort, "System 'S' at t.fdl(3,1): net 'n' joins port nosuch of 'd'",
            "hardwired h(d) { run; }\nsystem S { d.nosuch = n; }")]
        [InlineData(VerificationErrorType.SystemInvalidPort, "net 'b' joins port number 2 of 'd'",
            "hardwired h(d) { run; }\nsystem S { d(a, n, b); }")]
        [InlineData(VerificationErrorType.SystemPortHasMultipleDrivers, "System 'S' at t.fdl(3,1): net 'n' is driven by both d.o and e.o",
            "hardwired h(d) { run; } dp e(out o : ns(1)) { sfg run { o = 1; } } hardwired he(e) { run; }\nsystem S { d(a, n); e(n); }")]
        [InlineData(VerificationErrorType.SystemPortHasMultipleDrivers, "net 'n' is driven by both d.o and the stimulus at t.fdl(3,21)",
            "hardwired h(d) { run; }\nsystem S { d(a, n); stimulus(n, \"n.txt\"); }")]
        public void EachFaultGivesItsErrorAtItsPlace(VerificationErrorType type, string message, string text)
        {
            VerifyTests.AssertError(type, message, Dp + text);
        }
    }
}
