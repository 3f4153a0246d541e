/*
 * Base class of block ports, holding width, sign and the port's index in its block's port list.
 * Subclasses can fix width and sign later through the protected setters, while the position never
 * changes after construction.
 */
namespace Peltatro.Gezel.Model
{
    /// <summary>
    /// An in or out port of a block, with its place in the block's port list.
    /// </summary>
    public abstract class Port : AbstractEntity<Block>, ITypedEntity
    {
        private int width;
        private bool signed;
        private readonly int declarationPosition;

        /// <summary>
        /// Leaves width at 0 and signed at false until a subclass sets them.
        /// </summary>
        protected Port(Block parent, string name, int declarationPosition)
            : base(parent, name)
        {
            this.declarationPosition = declarationPosition;
        }

        /// <summary>
        /// Start and end positions default to null, as in AbstractEntity.
        /// </summary>
        protected Port(Block parent, string name, int width, bool signed, int declarationPosition)
            : this(parent, name, width, signed, declarationPosition, null, null)
        {
        }

        protected Port(Block parent, string name, int width, bool signed, int declarationPosition, Position startPosition, Position endPosition)
            : base(parent, name, startPosition, endPosition)
        {
            this.width = width;
            this.signed = signed;
            this.declarationPosition = declarationPosition;
        }

        public int Width
        {
            get { return width; }
            protected set { width = value; }
        }

        public bool Signed
        {
            get { return signed; }
            protected set { signed = value; }
        }

        public int DeclarationPosition
        {
            get { return declarationPosition; }
        }
    }
}
