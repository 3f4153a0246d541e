/*
 * An ordered set stored in a List, used here for the parsers' First and follow token sets. Add
 * ignores items already present, so elements keep their first-insertion order, and each of
 * Contains, Add and Remove scans the list. Union returns a new set and leaves the receiver
 * unchanged, while Add and the Remove overloads change the receiver in place. That is why parser
 * code assigns the result of Union but calls Remove directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Peltatro.Gezel.Parser
{
    public class Set<T> : ICollection<T>
    {
        private List<T> content = new List<T>();

        public Set() { }
        /// <summary>
        /// With one argument, this overload is chosen over the params form. Both constructors go
        /// through Add, so repeated arguments are dropped: A, B, A gives a set holding A and B.
        /// </summary>
        public Set(T t)
        {
            Add(t);
        }
        public Set(params T[] list)
        {
            AddRange(list);
        }

        #region ICollection<T> Members
        public bool IsReadOnly
        {
            get { return false; }
        }
        public bool IsEmpty
        {
            get { return Count == 0; }
        }
        public int Count
        {
            get { return this.content.Count; }
        }

        public void Clear()
        {
            this.content.Clear();
        }
        public void CopyTo(T[] array, int index)
        {
            content.CopyTo(array, index);
        }
        public void Add(T item)
        {
            // The Contains test keeps each item at most once.
            if (!content.Contains(item)) content.Add(item);
        }
        public void AddRange(T[] list)
        {
            foreach (T item in list) Add(item);
        }
        public bool Remove(T item)
        {
            // Returns false when the item is absent.
            if (content.Contains(item))
                return content.Remove(item);
            return false;
        }
        /// <summary>
        /// The results of the single removals are discarded, so absent items are ignored.
        /// </summary>
        public void Remove(params T[] items)
        {
            foreach (T item in items) Remove(item);
        }
        public void Remove(Set<T> set)
        {
            foreach (T item in set) { Remove(item); }
        }
        public bool Contains(T item)
        {
            return content.Contains(item);
        }
        /// <summary>
        /// The index is the insertion position.
        /// </summary>
        public T this[int index]
        {
            get { return content[index]; }
        }
        /// <summary>
        /// For example, a set holding A, united with B, returns a new set holding A and B; the
        /// original still holds only A.
        /// </summary>
        public Set<T> Union(T tok)
        {
            Set<T> ret = this.Clone();
            ret.Add(tok);
            return ret;
        }

        public Set<T> Union(Set<T> set)
        {
            Set<T> ret = this.Clone();
            foreach (T tok in set) ret.Add(tok);
            return ret;
        }
        public Set<T> Union(params T[] tokens)
        {
            Set<T> ret = this.Clone();
            foreach (T tok in tokens) ret.Add(tok);
            return ret;
        }

        /// <summary>
        /// Builds a new list from the elements; reference-type elements are shared, not copied.
        /// </summary>
        public Set<T> Clone()
        {
            Set<T> clone = new Set<T>();
            foreach (T tok in this.content)
                clone.Add(tok);
            return clone;
        }
        #endregion
        #region IEnumerable<T> Members
        /// <summary>
        /// foreach over a Set&lt;T&gt; variable binds to this public non-generic enumerator, so
        /// each element comes back as object and is cast to the loop variable's type.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return this.content.GetEnumerator();
        }
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return this.content.GetEnumerator();
        }

        #endregion

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            foreach (T tok in this.content) sb.Append(tok.ToString() + ", ");
            // Removes the separator after the last element, so two elements print as {A, B} and an
            // empty set prints as {}.
            if (this.content.Count > 0) sb.Remove(sb.Length - 2, 2);
            sb.Append("}");
            return sb.ToString();
        }
    }
}
