/*
 * Callback for expression tree walks, receiving each node, its parent and a shared parameter.
 */
namespace Peltatro.Gezel.Model
{
	public delegate void ExpressionDelegate(Expression expression, Expression parent, object parameter);
}
