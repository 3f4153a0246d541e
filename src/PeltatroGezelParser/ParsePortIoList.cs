/*
 * Parses semicolon-separated port declarations and concatenates their PortInfo lists in source
 * order. One portPosition counter, starting at zero, is passed to each element call, so ports are
 * numbered consecutively across the whole block. The loop stops at the first token after an
 * element that is not a semicolon.
 */
using System.Collections.Generic;
using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Parser
{
    /// <summary>
    /// Parser class for port IO blocks
    /// </summary>
    public static class ParsePortIoList 
    {
        ///   {PORT_IO_ELEMENT}
        public static Set<Token> First = ParsePortIoElement.First;

        public static List<PortInfo> Parse(Set<Token> follow, Tokenizer t)
        {
            List<PortInfo> result = new List<PortInfo>();
            // { ';', {PORT_IO_ELEMENT}, FOLLOW }
            Set<Token> local = new Set<Token>(Token.Semicolon);
            local = local.Union(ParsePortIoElement.First);
            bool exitLoop = false;
            int portPosition = 0;
            do {
                result.AddRange(
                    ParsePortIoElement.Parse(follow.Union(local), t,ref portPosition));
                t.Check(follow.Union(local));
                if (t.CurrentToken == Token.Semicolon) {
                    t.Accept(Token.Semicolon, follow.Union(local));
                } else 
                    exitLoop = true;
                 
            } while (!exitLoop);

            return result;
        }
    }
}
