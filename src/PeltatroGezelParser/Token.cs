namespace Peltatro.Gezel.Parser
{
    /// <summary>
    /// The kinds of token the tokenizer hands to the parse rules. Nil stands for no source text:
    /// an illegal character or an unknown '$' word, which the rules then report as unexpected.
    /// </summary>
    public enum Token
    {
        Nil, Eof, Identifier, Number, Str,

        // - Keywords -------------------------
        Dp, Sfg, Fsm, Hardwired, Sequencer, System, Ipblock, Ipparm, Iptype, Stimulus, Constant,
        Lookup, Reg, Sig, Ns, Tc, In, Out, Use, State, Initial, If, Then, Else,

        // - Directives -----------------------
        Display, FinishDirective, Cycle, Dec, Hex, Bin, DpDirective, SfgDirective, TraceDirective,

        // - Punctuation ----------------------
        LeftParenthesis, RightParenthesis, LeftBrace, RightBrace, LeftBracket, RightBracket,
        Semicolon, Comma, Colon, Dot, Quest, Assign, At, Transition,

        // - Operators ------------------------
        Add, Sub, Mul, Div, Mod, Concat, Sla, Sra, And, Ior, Xor, Not,
        Eq, Neq, Lt, Gt, Lte, Gte
    }
}
