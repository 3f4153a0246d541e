using System.Threading;

namespace Peltatro.Gezel.Model
{
    /// <summary>
    /// The root of every design element and expression node. Each instance gets an Id that no
    /// other entity or expression of the process shares, so the simulator can key one table with
    /// all of them.
    /// </summary>
    public abstract class CommonEntity
    {
        private static int lastId = 0;

        private readonly int id;
        protected string localName;
        protected Position startPosition;
        protected Position endPosition;

        protected CommonEntity(string name, Position startPosition, Position endPosition)
        {
            id = Interlocked.Increment(ref lastId);
            localName = name;
            this.startPosition = startPosition;
            this.endPosition = endPosition;
        }

        /// <summary>
        /// The enclosing element, or null for the model and for expressions.
        /// </summary>
        protected abstract CommonEntity ParentEntity
        {
            get;
        }

        public int Id
        {
            get { return id; }
        }

        /// <summary>
        /// The dot-separated path: "dp.sig" for a signal of datapath "dp". The model adds no
        /// prefix, so an element directly under it is named by its local name.
        /// </summary>
        public string Name
        {
            get
            {
                CommonEntity parent = ParentEntity;
                if (parent == null || parent is Model)
                    return localName;
                return parent.Name + "." + localName;
            }
        }

        public string LocalName
        {
            get { return localName; }
        }

        public Position StartPosition
        {
            get { return startPosition; }
        }

        /// <summary>
        /// Settable because the parser knows the end only after it has read the body.
        /// </summary>
        public Position EndPosition
        {
            get { return endPosition; }
            set { endPosition = value; }
        }

        /// <summary>
        /// The model this element belongs to, found through the parents; null when the chain does
        /// not reach one.
        /// </summary>
        public Model Model
        {
            get
            {
                CommonEntity entity = this;
                while (entity != null && !(entity is Model))
                    entity = entity.ParentEntity;
                return entity as Model;
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
