/*
 * Parses one port declaration, 'in|out names : type', into one PortInfo per name, all sharing the
 * same direction and signal type. The caller's portPosition counter advances once per port, so
 * indices run on across the whole port list. For example, starting at 2, names a and b get
 * positions 2 and 3 and leave the counter at 4.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Parser
{

    /// <summary>
    /// Parser class for a single port IO template
    /// </summary>
    public static class ParsePortIoElement  
    {
        public static readonly Set<Token> First = new Set<Token>(Token.In,Token.Out);
        //   first(port_io_element) = {in, out}

        public static List<PortInfo> Parse(Set<Token> follow, Tokenizer t,ref int portPosition)
        {
            // { in, out, ':', {LIST, SIGNAL_TYPE }, FOLLOW }
            Set<Token> local = new Set<Token>(Token.In, Token.Out, Token.Colon);
            local = local.Union(ParseList.First);
            local = local.Union(ParseSignalType.First);
            t.Check(follow.Union(local));
            // { {LIST, SIGNAL_TYPE }, FOLLOW }
            local.Remove(Token.In, Token.Out);

            bool isInput = false;
            bool error = false;
            if (t.CurrentToken == Token.In) {
                isInput = true;
                t.Accept(Token.In, follow.Union(local));
            } else if (t.CurrentToken == Token.Out) {
                isInput = false;
                t.Accept(Token.Out, follow.Union(local));
            } else {
                // A missing direction is recorded, but the names and colon are still parsed so the
                // input is consumed.
                error = true;
                t.Errors.Add(
                    new UnexpectedTokenParseError(t.CurrentPosition,
                                                    t.CurrentToken,
                                                    follow.Union(local)));
            }
            local.Remove(ParseList.First);
            List<CompoundPosition> positions = new List<CompoundPosition>();
            List<string> names = ParseList.Parse(follow.Union(local), t,ref positions);
            // Names and positions are parallel lists, indexed together in the loop below.
            System.Diagnostics.Debug.Assert(names.Count == positions.Count);
            local.Remove(Token.Colon);
            t.Accept(Token.Colon, follow.Union(local));
            // After a direction error an empty list is returned. The signal type is not parsed and
            // portPosition is not advanced.
            if (error)        // ok, this is very ugly, but we have to use the list
                return new List<PortInfo>(); // parse to check the syntax...
            SignalTypeInfo signalType = ParseSignalType.Parse(follow, t);
            List<PortInfo> result = new List<PortInfo>();
            for (int i = 0; i < names.Count; i++)  
                result.Add(new PortInfo(names[i], 
                                        signalType, 
                                        isInput,
                                        portPosition++,
                                        positions[i].StartPosition,
                                        positions[i].EndPosition));
            return result;
        }
    }
}
