/*
 * Reads system and ipblock declarations into the model. A system body is a run of datapath lines
 * and stimulus lines. A datapath line marks a datapath as unconnected, joins one of its ports to a
 * named connection, links two ports directly, or binds a whole argument list. Each link is stored
 * in sys.PortConnections as a DatapathConnectionInfo holding DatapathConnectorInfo entries. An ip
 * block is either declared with a port list and an iptype/ipparm body, or copied by name from a
 * block stored earlier. As with the expression parsers, each method passes a follow set plus
 * recovery tokens to the tokenizer and records problems in t.Errors, and a system or block is
 * added to the parent model only after its whole declaration has been parsed.
 */
using System;
using System.Collections.Generic;

using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Parser
{
	public static class ParseSystem
	{
		public static readonly Set<Token> First = new Set<Token>(Token.System);

		/// <summary>
		/// Parses "system name { ... }". The model object is created before the body so that the
		/// nested parsers can attach connections and stimuli to it; its end position is filled in
		/// only after the body.
		/// </summary>
		public static void Parse(Set<Token> follow, Tokenizer t, Model.Model parent)
		{
			Set<Token> recovery = new Set<Token>(Token.Identifier, Token.LeftBrace, Token.RightBrace);
			recovery = recovery.Union(ParseSystemDefintion.First);

			Position startPos = t.CurrentPosition;
			t.Accept(Token.System, follow.Union(recovery));
			// The name is read before Accept. If the token is not an identifier, the name stays
			// null and the system is parsed but not stored.
			string systemName = t.CurrentToken == Token.Identifier ? t.CurrentString : null;

			system sys = new Model.system(parent, systemName, startPos, null);

			// Each header token leaves the recovery set once it has been passed, so later Accept
			// calls resynchronise only on tokens still ahead.
			recovery.Remove(Token.Identifier);
			t.Accept(Token.Identifier, follow.Union(recovery));

			recovery.Remove(Token.LeftBrace);
			t.Accept(Token.LeftBrace, follow.Union(recovery));
			recovery.Remove(ParseSystemDefintion.First);
			ParseSystemDefintion.Parse(follow.Union(recovery), t, sys);

			sys.EndPosition = t.CurrentEndPosition;

			recovery.Remove(Token.RightBrace);
			t.Accept(Token.RightBrace, follow.Union(recovery));

			// A system without a name is dropped so that the dictionary is never given a null key;
			// a duplicate name is reported and the first system kept.
			if (systemName != null && parent.Systems.ContainsKey(systemName))
				t.Errors.Add(new DuplicateDefinitionParseError(ParseErrorType.DuplicateSymbolDefintion, "definition of system '" + systemName + "'", startPos, parent.Systems[systemName].StartPosition));
			else if (systemName != null)
				parent.Systems.Add(systemName, sys);
		}
	}

	public static class ParseSystemDefintion
	{
		public static readonly Set<Token> First = new Set<Token>()
			.Union(ParseSystemDatapath.First)
			.Union(ParseSystemStimulus.First);

		/// <summary>
		/// Keeps taking datapath lines, which start with an identifier, and stimulus lines until
		/// the current token starts neither.
		/// </summary>
		public static void Parse(Set<Token> follow, Tokenizer t, Model.system sys)
		{
			Set<Token> recovery = new Set<Token>();
			recovery = recovery.Union(ParseSystemDatapath.First);
			recovery = recovery.Union(ParseSystemStimulus.First);

			bool done = false;
			do
			{
				t.Check(follow.Union(recovery));
				if (ParseSystemDatapath.First.Contains(t.CurrentToken))
				{
					ParseSystemDatapath.Parse(follow.Union(recovery), t, sys);
				}
				else if (ParseSystemStimulus.First.Contains(t.CurrentToken))
				{
					ParseSystemStimulus.Parse(follow.Union(recovery), t, sys);
				}
				else
				{
					done = true;
				}
			} while (!done);
		}
	}

	public static class ParseSystemDatapathBindingList
	{
		public static readonly Set<Token> First = new Set<Token>(Token.Identifier);

		/// <summary>
		/// Parses the argument list of "dp(a, b.c, ...)", where currentDp is the datapath being
		/// bound. A plain name a adds the connector (currentDp, index) to the connection keyed by
		/// a, creating it on first use, so every datapath that lists a shares one connection. A
		/// dotted b.c instead gets a connection of its own, built without a name, that links
		/// (currentDp, index) to port c of b.
		/// </summary>
		public static List<string> Parse(Set<Token> follow, Tokenizer t, Model.system sys, string currentDp)
		{
			List<string> connectorNames = new List<string>();

			Set<Token> recovery = new Set<Token>(Token.Identifier, Token.Comma, Token.Dot);

			bool done = false;
			// This is the argument index within this datapath. It advances only when an entry is
			// recorded, so an item whose first name is missing uses no number. For example, in
			// "cpu(a, b.c)" the name a gets index 0 and b.c gets index 1.
			int orderingNumber = 0;
			do
			{
				string firstNamePart = t.CurrentToken == Token.Identifier ? t.CurrentString : null;
				string secondNamePart = null;

				t.Accept(Token.Identifier, follow.Union(recovery));
				t.Check(follow.Union(recovery));

				// A plain name followed by a comma continues the loop. Any token other than a
				// comma or a dot ends the list after this item.
				if (t.CurrentToken == Token.Comma)
				{
					t.Accept(Token.Comma, follow.Union(recovery));
				}
				else if (t.CurrentToken == Token.Dot)
				{
					// After "name.", the list continues only if a comma follows the second name.
					t.Accept(Token.Dot, follow.Union(recovery));

					secondNamePart = t.CurrentToken == Token.Identifier ? t.CurrentString : null;
					t.Accept(Token.Identifier, follow.Union(recovery));

					t.Check(follow.Union(recovery));

					if (t.CurrentToken == Token.Comma)
						t.Accept(Token.Comma, follow.Union(recovery));
					
					else done = true;
				}
				else
				{
					done = true;
				}

				// If the part after the dot was missing, secondNamePart is null and the item falls
				// through to the plain-name case below.
				if (firstNamePart != null && secondNamePart != null)
				{
					system.DatapathConnectionInfo connection = new system.DatapathConnectionInfo(sys);

					system.DatapathConnectorInfo info1 = new system.DatapathConnectorInfo(currentDp, orderingNumber++);
					system.DatapathConnectorInfo info2 = new system.DatapathConnectorInfo(firstNamePart, secondNamePart);
					connection.Connectors.Add(info1);
					connection.Connectors.Add(info2);

					sys.PortConnections.Add(connection.LocalName, connection);
				}
				else if (firstNamePart != null)
				{
					// Reuses the connection already keyed by this name or makes a new one. It is
					// added to the dictionary only when new, so an existing entry is never
					// replaced.
					system.DatapathConnectionInfo connection = sys.PortConnections.ContainsKey(firstNamePart) ? sys.PortConnections[firstNamePart] : new Model.system.DatapathConnectionInfo(sys, firstNamePart);
					system.DatapathConnectorInfo info = new system.DatapathConnectorInfo(currentDp, orderingNumber++);
					connection.Connectors.Add(info);

					if (!sys.PortConnections.ContainsKey(firstNamePart))
						sys.PortConnections.Add(connection.LocalName, connection);
				}
			} while (!done);

			return connectorNames;
		}
	}

	public static class ParseSystemDatapath
	{
		public static readonly Set<Token> First = new Set<Token>(Token.Identifier);

		/// <summary>
		/// Dispatches on what follows the leading identifier. "dp.port = net;" joins a port to the
		/// named net, "dp.port = dp2.port2;" links two ports directly, "dp(list);" binds ports by
		/// argument index, and "dp;" records the datapath as unconnected.
		/// </summary>
		public static void Parse(Set<Token> follow, Tokenizer t, Model.system sys)
		{
			Set<Token> recovery = new Set<Token>(Token.Dot, Token.Assign, Token.Identifier, Token.LeftParenthesis, Token.RightParenthesis, Token.Semicolon);
			recovery = recovery.Union(ParseList.First);

			string firstPart = t.CurrentToken == Token.Identifier ? t.CurrentString : null;

			t.Accept(Token.Identifier, follow.Union(recovery));
			t.Check(follow.Union(recovery));

			if (t.CurrentToken == Token.Dot)
			{
				t.Accept(Token.Dot, follow.Union(recovery));
				string secondPart = t.CurrentToken == Token.Identifier ? t.CurrentString : null;

				// From here on, the dotted forms pass explicit sets of the tokens still to come
				// instead of the recovery set.
				t.Accept(Token.Identifier, follow.Union(Token.Assign, Token.Identifier, Token.Dot, Token.Semicolon));
				t.Accept(Token.Assign, follow.Union(Token.Identifier, Token.Dot, Token.Semicolon));

				string thirdPart = t.CurrentToken == Token.Identifier ? t.CurrentString : null;
				t.Accept(Token.Identifier, follow.Union(Token.Identifier, Token.Dot, Token.Semicolon));

				t.Check(follow.Union(Token.Dot, Token.Identifier, Token.Semicolon));

				if (t.CurrentToken == Token.Semicolon)
				{
					t.Accept(Token.Semicolon, follow);

					if (firstPart != null && secondPart != null && thirdPart != null)
					{
						// This follows the same reuse-or-create rule as plain names in the binding
						// list: every line that names net c adds its port to the one connection
						// keyed by c.
						system.DatapathConnectionInfo connection = sys.PortConnections.ContainsKey(thirdPart) ? sys.PortConnections[thirdPart] : new Model.system.DatapathConnectionInfo(sys, thirdPart);
						system.DatapathConnectorInfo info = new system.DatapathConnectorInfo(firstPart, secondPart);
						connection.Connectors.Add(info);

						if (!sys.PortConnections.ContainsKey(thirdPart))
							sys.PortConnections.Add(connection.LocalName, connection);
					}
				}
				else if (t.CurrentToken == Token.Dot)
				{
					t.Accept(Token.Dot, follow.Union(Token.Identifier, Token.Semicolon));
					string fourthPart = t.CurrentToken == Token.Identifier ? t.CurrentString : null;
					t.Accept(Token.Identifier, follow.Union(Token.Semicolon));

					t.Accept(Token.Semicolon, follow);

					if (firstPart != null && secondPart != null && thirdPart != null && fourthPart != null)
					{
						// A two-port link gets a connection of its own, created without a name,
						// that holds both ports in source order.
						system.DatapathConnectionInfo connection = new Model.system.DatapathConnectionInfo(sys);

						system.DatapathConnectorInfo info1 = new system.DatapathConnectorInfo(firstPart, secondPart);
						system.DatapathConnectorInfo info2 = new system.DatapathConnectorInfo(thirdPart, fourthPart);
						connection.Connectors.Add(info1);
						connection.Connectors.Add(info2);

						sys.PortConnections.Add(connection.LocalName, connection);
					}
				}
				else
				{
					t.Errors.Add(new UnexpectedTokenParseError(t.CurrentPosition, t.CurrentToken, follow.Union(Token.Dot, Token.Identifier, Token.Semicolon)));
				}
			}
			else if (t.CurrentToken == Token.LeftParenthesis)
			{
				// Dot and Assign belong only to the dotted forms, so they are dropped before the
				// parenthesised list is parsed.
				recovery.Remove(Token.Dot, Token.Assign, Token.LeftParenthesis);
				t.Accept(Token.LeftParenthesis, follow.Union(recovery));

				recovery.Remove(ParseList.First);
				ParseSystemDatapathBindingList.Parse(follow.Union(recovery), t, sys, firstPart);

				recovery.Remove(Token.RightParenthesis);
				t.Accept(Token.RightParenthesis, follow.Union(recovery));

				recovery.Remove(Token.Semicolon);
				t.Accept(Token.Semicolon, follow);
			}
			else if (t.CurrentToken == Token.Semicolon)
			{
				t.Accept(Token.Semicolon, follow);

				if (firstPart != null)
					sys.UnconnectedDatapaths.Add(firstPart);
			}
			else
			{
				t.Errors.Add(new UnexpectedTokenParseError(t.CurrentPosition, t.CurrentToken, follow.Union(recovery)));
			}
		}
	}

	public static class ParseSystemStimulus
	{
		public static readonly Set<Token> First = new Set<Token>(Token.Stimulus);

		/// <summary>
		/// Parses "stimulus(identifier, string);". Every token is required in order, and each one
		/// leaves the recovery set once it has been passed.
		/// </summary>
		public static void Parse(Set<Token> follow, Tokenizer t, Model.system sys)
		{
			Set<Token> recovery = new Set<Token>(Token.LeftParenthesis, Token.Identifier, Token.Comma, Token.Str, Token.RightParenthesis, Token.Semicolon);
			Position startPos = t.CurrentPosition;
			t.Accept(Token.Stimulus, follow.Union(recovery));

			recovery.Remove(Token.LeftParenthesis);
			t.Accept(Token.LeftParenthesis, follow.Union(recovery));

			string identifier = t.CurrentToken == Token.Identifier ? t.CurrentString : null;
			recovery.Remove(Token.Identifier);
			t.Accept(Token.Identifier, follow.Union(recovery));

			recovery.Remove(Token.Comma);
			t.Accept(Token.Comma, follow.Union(recovery));

			string typeString = t.CurrentToken == Token.Str ? t.CurrentString : null;
			recovery.Remove(Token.Str);
			t.Accept(Token.Str, follow.Union(recovery));

			recovery.Remove(Token.RightParenthesis);
			t.Accept(Token.RightParenthesis, follow.Union(recovery));

			Position endPos = t.CurrentEndPosition;
			t.Accept(Token.Semicolon, follow);

			// The stimulus is stored only if both the identifier and the string were read.
			if (typeString != null && identifier != null)
			{
				// Keys are numbered by the count of stimuli already stored in this system: the
				// first is stimulus0, and after two stored ones the next is stimulus2. Malformed
				// lines are not stored and so use no number.
				string name = "stimulus" + sys.Stimuli.Count;
				Model.Stimulus stimulus = new Model.Stimulus(sys, name, typeString, identifier, startPos, endPos);
				sys.Stimuli.Add(name, stimulus);
			}
		}
	}

	public static class ParseIpBlock
	{
		public static readonly Set<Token> First = new Set<Token>(Token.Ipblock);

		/// <summary>
		/// Parses either "ipblock name(ports) { ... }" or "ipblock name : source". In both cases
		/// the block is built first and registered in parent.IPBlocks at the end, even after a
		/// malformed header, unless its name is null or already taken.
		/// </summary>
		public static void Parse(Set<Token> follow, Tokenizer t, Model.Model parent)
		{
			Set<Token> recovery = new Set<Token>(Token.Identifier, Token.Colon, Token.LeftBrace, Token.RightBrace, Token.LeftParenthesis, Token.RightParenthesis);
			recovery = recovery.Union(ParseIpBlockDefinition.First);

			Position startPos = t.CurrentPosition;
			t.Accept(Token.Ipblock, follow.Union(recovery));
			string ipBlockName = t.CurrentToken == Token.Identifier ? t.CurrentString : null;
			IPBlock ipBlock = new IPBlock(parent, ipBlockName, startPos, null);

			recovery.Remove(Token.Identifier);
			t.Accept(Token.Identifier, follow.Union(recovery));

			t.Check(follow.Union(follow.Union(recovery)));
			recovery.Remove(Token.Colon);
			recovery.Remove(Token.LeftParenthesis);

			if (t.CurrentToken == Token.LeftParenthesis)
			{
				t.Accept(Token.LeftParenthesis, follow.Union(recovery));

				List<PortInfo> ports = ParsePortIoList.Parse(follow.Union(recovery), t);
				// Each parsed port becomes an InPort or an OutPort keyed by its name, and keeps
				// its width, signedness and position. A duplicate port name is reported and the
				// first port kept.
				foreach (PortInfo port in ports)
				{
					// Both dictionaries are searched, so a port name must be unique across inputs
					// and outputs together, not just within one direction.
					Port previous = ipBlock.InPorts.ContainsKey(port.Name) ? (Port)ipBlock.InPorts[port.Name]
						: ipBlock.OutPorts.ContainsKey(port.Name) ? ipBlock.OutPorts[port.Name] : null;
					if (previous != null)
						t.Errors.Add(new DuplicateDefinitionParseError(ParseErrorType.DuplicateSymbolDefintion, "definition of port '" + port.Name + "' in ip block '" + ipBlockName + "'", port.StartPosition, previous.StartPosition));
					else if (port.InPort)
					{
						InPort inPort = new InPort(ipBlock, port.Name, port.Type.Width, port.Type.Signed, port.PortPosition, port.StartPosition, port.EndPosition);
						ipBlock.InPorts.Add(port.Name, inPort);
					}
					else
					{
						OutPort outPort = new OutPort(ipBlock, port.Name, port.Type.Width, port.Type.Signed, port.PortPosition, port.StartPosition, port.EndPosition);
						ipBlock.OutPorts.Add(port.Name, outPort);
					}
				}

				recovery.Remove(Token.RightParenthesis);
				t.Accept(Token.RightParenthesis, follow.Union(recovery));

				recovery.Remove(Token.LeftBrace);
				t.Accept(Token.LeftBrace, follow.Union(recovery));
				recovery.Remove(ParseIpBlockDefinition.First);
				ParseIpBlockDefinition.Parse(follow.Union(recovery), t, ipBlock);
				ipBlock.EndPosition = t.CurrentEndPosition;

				recovery.Remove(Token.RightBrace);
				t.Accept(Token.RightBrace, follow);
			}
			else if (t.CurrentToken == Token.Colon)
			{
				// The clone form has no body, so the body and bracket tokens leave the recovery
				// set before the colon is accepted.
				recovery.Remove(ParseIpBlockDefinition.First);
				recovery.Remove(Token.LeftBrace, Token.RightParenthesis, Token.RightBrace, Token.Colon);
				t.Accept(Token.Colon, follow.Union(recovery));
				// The clone takes the type, parameters and ports of the block it names, once that
				// block is defined.
				string sourceName = t.CurrentToken == Token.Identifier ? t.CurrentString : null;
				ipBlock.EndPosition = t.CurrentEndPosition;
				t.Accept(Token.Identifier, follow);
				// Only a block already in parent.IPBlocks, that is one declared earlier in the
				// input, can be copied. A name not yet stored leaves the clone without type,
				// parameters or ports, and no error is added here.
				if (sourceName != null && parent.IPBlocks.ContainsKey(sourceName))
				{
					IPBlock source = parent.IPBlocks[sourceName];
					ipBlock.IpType = source.IpType;
					ipBlock.IpParameters.AddRange(source.IpParameters);
					// Ports are re-created with the clone as owner but keep their name, width,
					// signedness and positions, so the two blocks share no port objects. The
					// parameters are appended, so they keep the source's order.
					foreach (InPort p in source.InPorts.Values)
						ipBlock.InPorts.Add(p.LocalName, new InPort(ipBlock, p.LocalName, p.Width, p.Signed, p.DeclarationPosition, p.StartPosition, p.EndPosition));
					foreach (OutPort p in source.OutPorts.Values)
						ipBlock.OutPorts.Add(p.LocalName, new OutPort(ipBlock, p.LocalName, p.Width, p.Signed, p.DeclarationPosition, p.StartPosition, p.EndPosition));
				}
			}
			else
			{
				t.Errors.Add(new UnexpectedTokenParseError(t.CurrentPosition, t.CurrentToken, follow.Union(recovery)));
			}

			// The duplicate check runs after the whole declaration. A second block with a taken
			// name is therefore parsed in full, reported against the first block's start position
			// and then discarded.
			if (ipBlockName != null && parent.IPBlocks.ContainsKey(ipBlockName))
				t.Errors.Add(new DuplicateDefinitionParseError(ParseErrorType.DuplicateSymbolDefintion, "definition of ip block '" + ipBlockName + "'", startPos, parent.IPBlocks[ipBlockName].StartPosition));
			else if (ipBlockName != null)
				parent.IPBlocks.Add(ipBlockName, ipBlock);
		}
	}

	public static class ParseIpBlockDefinition
	{
		public static readonly Set<Token> First = ParseIpBlockDefinitionElement.First;

		/// <summary>
		/// Reads iptype and ipparm statements in any order and number until the current token
		/// starts neither.
		/// </summary>
		public static void Parse(Set<Token> follow, Tokenizer t, IPBlock ipBlock)
		{
			Set<Token> recovery = First;

			bool done = false;
			do
			{
				t.Check(follow.Union(recovery));
				if (ParseIpBlockDefinitionElement.First.Contains(t.CurrentToken))
				{
					ParseIpBlockDefinitionElement.Parse(follow.Union(recovery), t, ipBlock);
				}
				else
				{
					done = true;
				}
			} while (!done);
		}
	}

	public static class ParseIpBlockDefinitionElement
	{
		public static readonly Set<Token> First = ParseIpParam.First.Union(ParseIpType.First);

		public static void Parse(Set<Token> follow, Tokenizer t, IPBlock ipBlock)
		{
			Set<Token> recovery = First;

			t.Check(follow.Union(First));
			if (ParseIpParam.First.Contains(t.CurrentToken))
			{
				ParseIpParam.Parse(follow.Union(recovery), t, ipBlock);
			}
			else if (ParseIpType.First.Contains(t.CurrentToken))
			{
				ParseIpType.Parse(follow.Union(recovery), t, ipBlock);
			}
			else
			{
				t.Errors.Add(new UnexpectedTokenParseError(t.CurrentPosition, t.CurrentToken, follow.Union(recovery)));
			}
		}
	}

	public static class ParseIpType
	{
		public static readonly Set<Token> First = new Set<Token>(Token.Iptype);

		/// <summary>
		/// Parses "iptype string;". A second iptype in the same block is reported, yet its string
		/// still replaces the earlier one, so the last value is kept.
		/// </summary>
		public static void Parse(Set<Token> follow, Tokenizer t, IPBlock ipBlock)
		{
			Set<Token> recovery = new Set<Token>(Token.Str, Token.Semicolon);

			t.Accept(Token.Iptype, follow.Union(recovery));
			if (t.CurrentToken == Token.Str)
			{
				if (ipBlock.IpType != null)
				{
					t.Errors.Add(new DuplicateIpTypeParseError(ipBlock));
				}

				ipBlock.IpType = t.CurrentString;
			}

			recovery.Remove(Token.Str);
			t.Accept(Token.Str, follow.Union(recovery));
			t.Accept(Token.Semicolon, follow);
		}
	}

	public static class ParseIpParam
	{
		public static readonly Set<Token> First = new Set<Token>(Token.Ipparm);

		/// <summary>
		/// Parses "ipparm string;" and appends the string, so parameters keep source order and
		/// repeated values are all kept.
		/// </summary>
		public static void Parse(Set<Token> follow, Tokenizer t, IPBlock ipBlock)
		{
			Set<Token> recovery = new Set<Token>(Token.Str, Token.Semicolon);

			t.Accept(Token.Ipparm, follow.Union(recovery));

			if (t.CurrentToken == Token.Str)
			{
				ipBlock.IpParameters.Add(t.CurrentString);
			}

			recovery.Remove(Token.Str);
			t.Accept(Token.Str, follow.Union(recovery));
			t.Accept(Token.Semicolon, follow);
		}
	}
}
