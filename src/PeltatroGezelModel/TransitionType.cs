/*
 * Kinds of controller transition: simple unconditional, simple conditional, or nested.
 */
namespace Peltatro.Gezel.Model
{
	public enum TransitionType { SimpleUnconditional, SimpleConditional, Nested }
}
