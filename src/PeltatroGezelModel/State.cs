namespace Peltatro.Gezel.Model
{
    /// <summary>
    /// A state of an fsm controller.
    /// </summary>
    public class State : AbstractEntity<Controller>
    {
        public State(Controller parent, string name, Position startPosition, Position endPosition)
            : base(parent, name, startPosition, endPosition)
        {
        }
    }
}
