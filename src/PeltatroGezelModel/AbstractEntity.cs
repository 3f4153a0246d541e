/*
 * Base for model entities that know their parent in the model tree. The typed parent is exposed as
 * Parent, and the same object is given to CommonEntity as ParentEntity.
 */
namespace Peltatro.Gezel.Model
{
    /// <summary>
    /// An entity whose parent has the type T.
    /// </summary>
    public abstract class AbstractEntity<T> : CommonEntity, IEntity<T> where T : CommonEntity
    {
        protected T parent;

        /// <summary>
        /// The shorter constructors pass null for the missing name and positions.
        /// </summary>
        protected AbstractEntity(T parent)
            : this(parent, null)
        {
        }

        protected AbstractEntity(T parent, string name)
            : this(parent, name, null, null)
        {
        }

        protected AbstractEntity(T parent, string name, Position startPosition, Position endPosition)
            : base(name, startPosition, endPosition)
        {
            this.parent = parent;
        }

        public T Parent
        {
            get { return parent; }
        }

        protected override CommonEntity ParentEntity
        {
            get { return parent; }
        }
    }
}
