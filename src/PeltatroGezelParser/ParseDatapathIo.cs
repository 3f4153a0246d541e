/*
 * Parses the optional parenthesised port list of a datapath and turns each entry into an InPort or
 * OutPort owned by dp. ParsePortIoList returns the entries. Each entry is checked against the
 * datapath's out ports, in ports, signals and registers, and added only if its name is new. When
 * the current token is not a left parenthesis, nothing is consumed and dp gets no ports.
 */
using System;
using System.Collections.Generic;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;
using Peltatro.Gezel.Parser;
using Peltatro.Math;

namespace Peltatro.Gezel.Parser
{
    public static class ParseDatapathIo
    {
        public static readonly Set<Token> First = new Set<Token>(Token.LeftParenthesis);

        public static void Parse(Set<Token> follow, Tokenizer t, Datapath dp)
        {
            ParserDebug.WriteLine("Entering 'ParseDatapathIo'", ConsoleColor.Red);

            // LeftParenthesis RightParenthesis
            Set<Token> SetFL = new Set<Token>(Token.LeftParenthesis, Token.RightParenthesis);
            SetFL = SetFL.Union(ParsePortIoList.First);

            // Check may skip stray tokens until a left parenthesis, a port list start or a follow
            // token.
            t.Check(follow.Union(SetFL));
            if (t.CurrentToken == Token.LeftParenthesis)
            {
                SetFL.Remove(Token.LeftParenthesis);
                t.Accept(Token.LeftParenthesis, follow.Union(SetFL));

                SetFL.Remove(ParsePortIoList.First);
                List<PortInfo> portList = ParsePortIoList.Parse(
                    follow.Union(SetFL),
                    t);

                int i = 0;
                foreach (PortInfo portInfo in portList)
                {
                    Port p;
                    // The port is built before the duplicate check so the error can name the new
                    // port beside the earlier definition.
                    if (!portInfo.InPort)
                        p = new OutPort(dp, portInfo.Name, portInfo.Type.Width, portInfo.Type.Signed, portInfo.PortPosition, portInfo.StartPosition, portInfo.EndPosition);
                    else
                        p = new InPort(dp, portInfo.Name, portInfo.Type.Width, portInfo.Type.Signed, portInfo.PortPosition, portInfo.StartPosition, portInfo.EndPosition);

                    // The first table holding the name decides the error, checked in the order out
                    // ports, in ports, signals, registers; for example, a second in port a reports
                    // against the first in port a. A port with a taken name is not added.
                    if (dp.OutPorts.ContainsKey(portInfo.Name))
                        t.Errors.Add(new DuplicateSymbolDefinitionParseError(p, dp.OutPorts[portInfo.Name], dp));
                    else if (dp.InPorts.ContainsKey(portInfo.Name))
                        t.Errors.Add(new DuplicateSymbolDefinitionParseError(p, dp.InPorts[portInfo.Name], dp));
                    else if (dp.Signals.ContainsKey(portInfo.Name))
                        t.Errors.Add(new DuplicateSymbolDefinitionParseError(p, dp.Signals[portInfo.Name], dp));
                    else if (dp.Registers.ContainsKey(portInfo.Name))
                        t.Errors.Add(new DuplicateSymbolDefinitionParseError(p, dp.Registers[portInfo.Name], dp));
                    else
                    {
                        if (portInfo.InPort)
                            dp.InPorts.Add(portInfo.Name, (InPort)p);
                        else
                            dp.OutPorts.Add(portInfo.Name, (OutPort)p);

                        i++;
                    }
                }
                
                // The closing parenthesis is accepted against the caller's follow set alone; from
                // ParseDatapath that set still holds the body's left brace.
                t.Accept(Token.RightParenthesis, follow);
            }
            else
            {
                // Nothing Is Good
            }
            
            ParserDebug.WriteLine("Leaving 'ParseDatapathIo'", ConsoleColor.Yellow);
        }
    }
}
