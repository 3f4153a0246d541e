namespace Peltatro.Badger.Vhdl.Statements
{
    /// <summary>
    /// A statement that holds other statements; it is the parent container of the expressions
    /// built inside it.
    /// </summary>
    public interface IStatementCollection : IComponent
    {
    }
}
