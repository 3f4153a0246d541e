/*
 * Maps a file name to one of three shared highlighting strategies, chosen by its extension. The
 * strategies are built once as static fields, so every file of the same language gets the same
 * instance. GEZEL keywords match case-sensitively, while VHDL keywords ignore case because VHDL
 * identifiers are case-insensitive.
 */
using System.IO;
using System.Text.RegularExpressions;

namespace Peltatro.Toad.TextEditor.Document
{
    /// <summary>
    /// Picks the keyword colouring of a file from its extension: GEZEL (.fdl), VHDL (.vhd) or none.
    /// </summary>
    public static class HighlighterFactory
    {
        // The parser's keywords and directives.
        private static readonly HighlightingStrategy gezel = new HighlightingStrategy(
            "dp sfg fsm hardwired sequencer system ipblock iptype ipparm stimulus constant sig reg lookup use in out " +
            "ns tc state initial if then else $display $finish $cycle $dec $hex $bin $dp $sfg $trace", RegexOptions.None);

        private static readonly HighlightingStrategy vhdl = new HighlightingStrategy(
            "abs access after alias all and architecture array assert attribute begin block body buffer bus case " +
            "component configuration constant disconnect downto else elsif end entity exit file for function generate " +
            "generic group guarded if impure in inertial inout is label library linkage literal loop map mod nand new " +
            "next nor not null of on open or others out package port postponed procedure process pure range record " +
            "register reject rem report return rol ror select severity signal shared sla sll sra srl subtype then to " +
            "transport type unaffected units until use variable wait when while with xnor xor", RegexOptions.IgnoreCase);

        /// <summary>
        /// Built with no keyword list, this strategy is returned for every extension other than the
        /// two above.
        /// </summary>
        private static readonly HighlightingStrategy plain = new HighlightingStrategy(null, RegexOptions.None);

        public static HighlightingStrategy CreateHighlightingStrategyForFile(string fileName)
        {
            // The extension is lowered first, so Counter.FDL still gets GEZEL colouring. A name
            // with no extension gives an empty string and falls through to plain.
            switch (Path.GetExtension(fileName).ToLowerInvariant())
            {
                case ".fdl":
                    return gezel;
                case ".vhd":
                    return vhdl;
                default:
                    return plain;
            }
        }
    }
}
