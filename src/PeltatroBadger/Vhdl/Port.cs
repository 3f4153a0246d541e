using Type = Peltatro.Badger.Vhdl.Types.Type;

namespace Peltatro.Badger.Vhdl
{
    /// <summary>
    /// An entity port. DeclarationPosition is the port's place in the GEZEL declaration; clock and
    /// reset use -1.
    /// </summary>
    public class Port : Signal
    {
        private PortDirection portDirection;
        private int declarationPosition;

        public Port(Type type, GezelType gezelType, string name, PortDirection direction, int declarationPosition)
            : base(type, gezelType, name)
        {
            this.portDirection = direction;
            this.declarationPosition = declarationPosition;
        }

        public PortDirection PortDirection
        {
            get { return portDirection; }
        }

        public int DeclarationPosition
        {
            get { return declarationPosition; }
        }

        /// <summary>
        /// "name : in std_logic", without the separating semicolon.
        /// </summary>
        public string GetDeclaration()
        {
            string direction = portDirection == PortDirection.In ? "in" : portDirection == PortDirection.Out ? "out" : "inout";
            return string.Format("{0} : {1} {2}", Name, direction, Type);
        }
    }
}
