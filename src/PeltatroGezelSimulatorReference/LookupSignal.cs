/*
 * Simulator node that reads a constant lookup table. Each Evaluate reads the index, checks it
 * against the table length and copies that entry into a value of the table's width and sign.
 */
using System.Collections.Generic;
using Peltatro.Math;

namespace Peltatro.Gezel.Simulator.Reference
{
    /// <summary>
    /// T(i): the entry of a lookup table at the index's value, in the table's width and sign.
    /// </summary>
    class LookupSignal : AbstractSignal
    {
        private readonly AbstractSignal index;
        private readonly Peltatro.Gezel.Model.LookupTable table;
        private Integer value;

        public LookupSignal(Symid id, AbstractSignal index, Peltatro.Gezel.Model.LookupTable table)
            : base(id, null)
        {
            this.index = index;
            this.table = table;
            value = new Integer(table.Width, table.Signed);
        }

        /// <summary>
        /// There is no generation check here, so every call evaluates the index again.
        /// </summary>
        internal override Integer Evaluate(AbstractIpBlock ip, long g)
        {
            // The index is read as unsigned. Example: a 4-entry table accepts 0 to 3, and index 4
            // throws.
            var i = index.Evaluate(ip, g).ToUInt();
            if (i >= table.Values.Length)
                throw new ExpressionEvaluationException(string.Format(
                    "Index {0} out of range of lookup table '{1}'", i, table.Name));
            value.ValueCopy(table[(int)i]);
            return value;
        }

        internal override Integer PeekValue() { return value; }

        internal override uint Width() { return (uint)value.Width; }

        internal override uint Signed() { return (uint)(value.Signed ? 1 : 0); }

        /// <summary>
        /// Only the index can lead back to another signal, because the table is fixed.
        /// </summary>
        public override bool TraceToSignal(Symid toSignalId, List<AbstractSignal> signals)
        {
            return index.TraceToSignal(toSignalId, signals);
        }
    }
}
