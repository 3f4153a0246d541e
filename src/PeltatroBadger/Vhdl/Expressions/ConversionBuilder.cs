using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Expressions
{
    /// <summary>
    /// Carries out a conversion plan on an expression.
    /// </summary>
    public static class ConversionBuilder
    {
        /// <summary>
        /// For a plan [t0, t1, ..., tn] wraps expr in one ConversionExpression per step, t0 to t1
        /// innermost, and returns the outermost; a one-type plan returns expr itself. The caller
        /// then resolves the result to tn.
        /// </summary>
        public static Expression ApplyConversion(TypeConversionResult conversion, IComponent parentContainer,
            Entity entity, Process process, Expression expr)
        {
            if (conversion == null)
                throw new TypeResolveException(string.Format("No type conversion found for expression '{0}'", expr));

            Types.Type[] steps = conversion.Conversions;
            Expression result = expr;
            for (int i = 1; i < steps.Length; i++)
                result = new ConversionExpression(parentContainer, result, steps[i - 1], steps[i]);
            return result;
        }
    }
}
