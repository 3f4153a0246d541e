namespace Peltatro.Gezel.Simulator.Reference
{
    /// <summary>
    /// An output port of a datapath: assigned in its sfgs like a sig.
    /// </summary>
    class OutputSignal : Signal
    {
        public OutputSignal(Simulation sim, DatapathContext ctx, Symid id, int width, int sign, string name)
            : base(sim, ctx, id, width, sign, name, true)
        {
        }
    }
}
