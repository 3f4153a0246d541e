using System.Collections.Generic;
using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Parser
{
    /// <summary>
    /// The top rule: datapaths, controllers, systems, ip blocks and constants in any order, up to
    /// the end of the text.
    /// </summary>
    public static class ParseModel
    {
        public static readonly Set<Token> First = new Set<Token>()
            .Union(ParseDatapath.First).Union(ParseFsm.First).Union(ParseHardwired.First)
            .Union(ParseSequencer.First).Union(ParseSystem.First).Union(ParseIpBlock.First)
            .Union(ParseConstant.First);

        /// <summary>
        /// Returns the model, also when errors were found; the errors are added to the list, which
        /// is created if null.
        /// </summary>
        public static Model.Model Parse(ref List<ParseError> errors, string text, string fileName)
        {
            Model.Model model = new Model.Model();
            Tokenizer t = new Tokenizer(text, fileName);
            Set<Token> follow = First.Union(Token.Eof);

            t.Check(follow);
            while (t.CurrentToken != Token.Eof)
            {
                if (ParseDatapath.First.Contains(t.CurrentToken))
                    ParseDatapath.Parse(follow, t, model);
                else if (ParseFsm.First.Contains(t.CurrentToken))
                    ParseFsm.Parse(follow, t, model);
                else if (ParseHardwired.First.Contains(t.CurrentToken))
                    ParseHardwired.Parse(follow, t, model);
                else if (ParseSequencer.First.Contains(t.CurrentToken))
                    ParseSequencer.Parse(follow, t, model);
                else if (ParseSystem.First.Contains(t.CurrentToken))
                    ParseSystem.Parse(follow, t, model);
                else if (ParseIpBlock.First.Contains(t.CurrentToken))
                    ParseIpBlock.Parse(follow, t, model);
                else
                    ParseConstant.Parse(follow, t, model);
                t.Check(follow);
            }

            if (errors == null)
                errors = new List<ParseError>();
            errors.AddRange(t.Errors);
            return model;
        }
    }
}
