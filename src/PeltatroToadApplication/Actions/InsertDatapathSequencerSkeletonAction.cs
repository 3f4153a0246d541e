using System;

namespace Peltatro.Toad.Application.Actions
{
    /// <summary>
    /// Inserts a datapath with one sfg and a sequencer that runs it every cycle.
    /// </summary>
    public class InsertDatapathSequencerSkeletonAction : InsertGezelTextAction
    {
        private const string skeleton =
            "dp mydp {\n  sfg run {\n  }\n}\n\nsequencer ctrl(mydp) {\n  run;\n}\n";

        public override void Execute(object sender, EventArgs e)
        {
            Insert(skeleton);
        }
    }
}
