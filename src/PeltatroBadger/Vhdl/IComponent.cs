namespace Peltatro.Badger.Vhdl
{
    /// <summary>
    /// Marks what can be the parent container of an expression: a process or a statement
    /// collection.
    /// </summary>
    public interface IComponent
    {
    }
}
