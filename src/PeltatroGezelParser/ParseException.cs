/*
 * Exception for a parse failure; given a Position, it appends that position's line number to the
 * message and keeps the Position.
 */
using System;

using Peltatro.Gezel.Model;

namespace Peltatro.Gezel.Parser {
   public class ParseException : System.ApplicationException
   {
      public readonly Position Position;

      public ParseException (String message) : base (message)
      {
      }

      public ParseException(String message, Position pos) : base(message + "at line " + pos.LineNumber)
      {
         Position = pos;
      }
   }
}
