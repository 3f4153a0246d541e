using Peltatro.Gezel.Model;

namespace Peltatro.Gezel.Parser
{
    /// <summary>
    /// The start and end of one name in a list.
    /// </summary>
    public class CompoundPosition
    {
        private readonly Position startPosition;
        private readonly Position endPosition;

        public CompoundPosition(Position startPosition, Position endPosition)
        {
            this.startPosition = startPosition;
            this.endPosition = endPosition;
        }

        public Position StartPosition { get { return startPosition; } }

        public Position EndPosition { get { return endPosition; } }
    }
}
