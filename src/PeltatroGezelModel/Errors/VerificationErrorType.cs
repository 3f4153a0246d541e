/*
 * Enumerates kinds of verification errors, grouped by the design element they concern:
 * controllers, FSM states and conditions, system port wiring, datapaths, expressions and
 * identifiers. UnspecifiedError is the kind the OutPort definer checks report, with the specific
 * detail carried in the message text instead.
 */
namespace Peltatro.Gezel.Model.Errors
{
	public enum VerificationErrorType
	{
		EmptyDesign,
		UnspecifiedError,

		// Controllers
		ControllerNoTransitions,
		ControllerNoInitialState,
		ControllerUndeclaredSourceState,
		ControllerUndeclaredTargetState,
		ControllerUnknownDatapath,
		ControllerUnknownSfg,
		ControllerMultipleSfg,
		ControllerNoSfg,
		ControllerFsmNoTransitions,

		// FSMs
		ControllerStateNoTransition,
		ControllerMultipleStateDefinitions,

		// Conditions
		FsmConditionReferencesSignal,
		FsmConditionReferencesInPort,
		FsmConditionReferencesOutPort,

		// System
		SystemInvalidPort,
		SystemPortHasMultipleDrivers,
		SystemUnknownDatapathOrIpBlock,

		// Datapath
		DatapathNoController,

		// Expressions
		ExpressionInvalidIdentifier,
		ExpressionInvalidIntegerValue,
		ExpressionLeftHandSideNotAssignable,
		ExpressionAssignmentOutsideSfg,

		UnknownIdentifier,

		CloneUnknownDatapath, MultipleUsesOfTracerFile, IpBlockNoType,
		NoSuchDatapathOrIpBlock,
		ChildDatapathPortListError
	}
}
