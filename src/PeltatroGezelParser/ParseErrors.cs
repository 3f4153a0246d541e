/*
 * Builds the parser's error objects. Each class passes its error type to the ParseError base and
 * fills the inherited errorMessage in its constructor, piecing it together from text, model
 * entities and source positions. The unexpected-token error keeps the set of tokens that would
 * have been accepted, and Tokenizer.Accept and Check create it when the look-ahead token does not
 * fit. The duplicate errors give the later definition's position first and the earlier one after
 * "Previously defined at".
 */
using System;
using System.Diagnostics;

using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Parser
{

   public class UnexpectedTokenParseError : ParseError
   {

      private Position position; 
      private Token tokenFound;
      /// <summary>
      /// Formats the message once, at the end of each constructor. A single expected token gives
      /// "Expected ';' found '}' at " plus the position. Several expected tokens only name the
      /// token found; they are not listed in the text. An empty set fails the assert in debug
      /// builds and takes the several-token branch otherwise.
      /// </summary>
      private void formatError()
      {
         Debug.Assert(tokens.Count > 0);
         if ( tokens.Count == 1 )
         {
            errorMessage = new ErrorMessage();
            errorMessage.AddString(String.Format("Expected '{0}' found '{1}' at ",Tokenizer.TokenToString(tokens[0]), Tokenizer.TokenToString(tokenFound)));
            errorMessage.AddPosition(position);
         }
         else
         {
            errorMessage = new ErrorMessage();
            errorMessage.AddString(String.Format("Unexpected token '{0}' found at ",Tokenizer.TokenToString(tokenFound)));
            errorMessage.AddPosition(position);
         }
      }
      /// <summary>
      /// The initializer runs before any constructor body, so the single-token and params
      /// constructors can add to this set; the Set constructor replaces it.
      /// </summary>
      private Set<Token> tokens = new Set<Token>();
      
      /// <summary>
      /// A call with exactly one Token, as Tokenizer.Accept makes, binds to this overload rather
      /// than the params one. The type is therefore always UnexpectedTokenExpectedSingle.
      /// </summary>
      public UnexpectedTokenParseError(Position position, Token tokenFound, Token token ) : base(ParseErrorType.UnexpectedTokenExpectedSingle)
      {
         this.position = position;
         this.tokenFound = tokenFound;
         tokens.Add(token);
         formatError();
      }
      /// <summary>
      /// The error type depends on how many tokens are expected: more than one gives
      /// UnexpectedTokenExpectedMultiple.
      /// </summary>
      public UnexpectedTokenParseError(Position position, Token tokenFound, params Token[]tokens) : base(tokens.Length > 1 ? ParseErrorType.UnexpectedTokenExpectedMultiple : ParseErrorType.UnexpectedTokenExpectedSingle )
      {
         this.position = position;
         this.tokenFound = tokenFound;
         // With an empty params array the type is still UnexpectedTokenExpectedSingle, and
         // formatError's assert fails.
         this.tokens.AddRange(tokens);
         formatError();
      }

      public UnexpectedTokenParseError(Position position, Token tokenFound, Set<Token>tokens) : base(tokens.Count > 1 ? ParseErrorType.UnexpectedTokenExpectedMultiple : ParseErrorType.UnexpectedTokenExpectedSingle )
      {
         this.position = position;
         this.tokenFound = tokenFound;
         // The set is stored as given. Tokenizer.Check passes expected.Clone() here, not its own
         // expected set.
         this.tokens = tokens;
         formatError();
      }
   }
   public class DuplicateIpTypeParseError : ParseError {

      private IPBlock ipBlock;
      public DuplicateIpTypeParseError(IPBlock ipblock) : base ( ParseErrorType.DuplicateIpType ) 
      {
         ipBlock  = ipblock;
         // The entity is placed between the quotes, so the message reads "... in ip block '<name>'
         // at <position>. Only one allowed."
         errorMessage = new ErrorMessage("Two or more 'iptype' elements found in ip block '" );
         errorMessage.AddEntity(ipBlock);
         errorMessage.AddString("' at ");
         errorMessage.AddPosition(ipblock.StartPosition);
         errorMessage.AddString(". Only one allowed.");
      }
   }

   public class DuplicateTransitionParseError : ParseError {
      private Controller controller;
      private Transition transition1;
      private Transition transition2;
      private String source;
      /// <summary>
      /// transition1 is the one just found and transition2 the earlier one. The state appears only
      /// by its name string. The controller is stored but not used in the message.
      /// </summary>
      public DuplicateTransitionParseError(Transition transition1, Transition transition2, String sourceState, Controller controller) : base (ParseErrorType.DuplicateTranstion ) 
      {
         this.transition1 = transition1;
         this.transition2 = transition2;
         source = sourceState;
         this.controller = controller;

         errorMessage    = new ErrorMessage( "Duplicate use of source state '"+source+"' in transition found at " );
         errorMessage.AddPosition(transition1.StartPosition);
         errorMessage.AddString( ". Previously used at ");
         errorMessage.AddPosition(transition2.StartPosition);
      }
   }

   public class DuplicateControllerNameParseError : ParseError
   {
      private Controller controller1;
      private Controller controller2;
      public DuplicateControllerNameParseError(Controller controller1, Controller controller2) : base(ParseErrorType.DuplicateControllerDefinition)
      {
         this.controller1 = controller1;
         this.controller2 = controller2;

         // controller1 is the new definition and controller2 the one already kept. The name comes
         // from controller1.
         errorMessage = new ErrorMessage("Duplicate definition of controller '");
         errorMessage.AddEntity(controller1);
         errorMessage.AddString("' at ");
         errorMessage.AddPosition(controller1.StartPosition);
         errorMessage.AddString(". Previously defined at ");
         errorMessage.AddPosition(controller2.StartPosition);

      }
      
   }

   public class DuplicateDatapathNameParseError : ParseError
   {
      private Datapath datapath1;
      private Datapath datapath2;
      public DuplicateDatapathNameParseError(Datapath dp1,Datapath dp2) : base(ParseErrorType.DuplicateDatapathDefintion)
      {
         datapath1 = dp1;
         datapath2 = dp2;

         // dp1 is reported as the new definition and dp2 as the one already kept.
         errorMessage = new ErrorMessage("Duplicate definition of datapath '");
         errorMessage.AddEntity(dp1);
         errorMessage.AddString("' at ");
         errorMessage.AddPosition(dp1.StartPosition);
         errorMessage.AddString(". Previously defined at ");
         errorMessage.AddPosition(dp2.StartPosition);
      }
   }

   /// <summary>
   /// A second system, ip block, ip-block port or use of one name, as in "definition of system
   /// 'S'"; the first is kept. Previous is null where the first has no position of its own.
   /// </summary>
   public class DuplicateDefinitionParseError : ParseError
   {
      /// <summary>
      /// what supplies the full description. For example, "definition of system 'S'" gives
      /// "Duplicate definition of system 'S' at &lt;pos&gt;. Previously defined at &lt;prev&gt;".
      /// </summary>
      public DuplicateDefinitionParseError(ParseErrorType type, string what, Position position, Position previous) : base(type)
      {
         errorMessage = new ErrorMessage("Duplicate " + what + " at ");
         errorMessage.AddPosition(position);
         // With no previous position the message stops right after the first position, with no
         // closing sentence.
         if (previous == null)
            return;
         errorMessage.AddString(". Previously defined at ");
         errorMessage.AddPosition(previous);
      }
   }

   /// <summary>
   /// Unlike the other duplicate errors, this one exposes both graphs and their datapath through
   /// properties. sfg1 is the new graph, and its name and position lead the message.
   /// </summary>
   public class DuplicateSignalFlowGraphNameParseError : ParseError
   {
      private SignalFlowGraph sfg1;
      private SignalFlowGraph sfg2;
      private Datapath datapath;

      public SignalFlowGraph First
      {
         get
         {
            return sfg1;
         }
      }

      public SignalFlowGraph Second
      {
         get
         {
            return sfg2;
         }
      }

      public Datapath Datapath
      {
         get
         {
            return datapath;
         }
      }

      public DuplicateSignalFlowGraphNameParseError(SignalFlowGraph sfg1, SignalFlowGraph sfg2, Datapath datapath) : base(ParseErrorType.DuplicateSfgDefinition)
      {
         this.sfg1 = sfg1;
         this.sfg2 = sfg2;
         this.datapath = datapath;

         errorMessage = new ErrorMessage("Duplicate definition of signal flow graph '");
         errorMessage.AddEntity(sfg1);
         errorMessage.AddString("' at ");
         errorMessage.AddPosition(sfg1.StartPosition);
         errorMessage.AddString(". Previously defined at ");
         errorMessage.AddPosition(sfg2.StartPosition);
      }
   }
}
