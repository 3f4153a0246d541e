/*
 * Enumerates categories of parse errors: bad assignment targets, unexpected tokens, duplicate
 * definitions, an empty sfg list and newlines inside strings.
 */
namespace Peltatro.Gezel.Model.Errors
{
	public enum ParseErrorType
	{
		InvalidAssignmentLeftExpression,
		UnexpectedTokenExpectedSingle,
		UnexpectedTokenExpectedMultiple,
		DuplicateSymbolDefintion,
		DuplicateSfgDefinition,
		DuplicateDatapathDefintion,
		DuplicateControllerDefinition,
		DuplicateTranstion,
		DuplicateIpType,
		EmptySfgList,
		DuplicateInitialState,
		DuplicateStateDefintion,
		DuplicateConstantDefinition,
		NewlineInString
	}
}
