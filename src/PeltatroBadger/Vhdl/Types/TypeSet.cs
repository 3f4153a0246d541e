/*
 * Stores VHDL types in insertion order without duplicates, tested by the types' own equality. The
 * array constructor, AddRange and Merge all go through Add, so the no-duplicate rule holds for
 * every insertion. Intersection builds a new set and also requires equal Width.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Peltatro.Badger.Vhdl.Types
{
	public class TypeSet : ICollection<Type>, IEnumerable<Type>
	{
		private List<Type> content = new List<Type>();

		#region Accessors

		public int Count
		{
			get
			{
				return this.content.Count;
			}
		}
		
		public Type this[int index]
		{
			get
			{
				return this.content[index];
			}
		}

		public bool IsEmpty()
		{
			return this.content.Count == 0;
		}

		#endregion

		#region Constructors

		public TypeSet()
		{
		}

		public TypeSet(Type type)
		{
			this.Add(type);
		}

		public TypeSet(Type[] range)
		{
			this.AddRange(range);
		}

		#endregion

		#region Public Methods

		public void Add(Type type)
		{
			if (type.Equals(null))
				throw new NullReferenceException("Cannot add 'null' to TypeSet");
			// A type already present is dropped silently, so adding the same type twice leaves
			// Count at 1.
			if (!this.content.Contains(type))
				this.content.Add(type);
		}

		public void AddRange(Type[] types)
		{
			foreach (Type type in types)
				this.Add(type);
		}

		public bool Remove(Type type)
		{
			return this.content.Remove(type);
		}

		public void Clear()
		{
			this.content.Clear();
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		public void CopyTo(Type[] target, int arrayIndex)
		{
			this.content.CopyTo(target, arrayIndex);
		}

		public bool Contains(Type type)
		{
			return this.content.Contains(type);
		}

		public bool Contains(TypeId type)
		{
			foreach (Type t in this.content)
				if (t == type)
					return true;
			return false;
		}

		public Type[] ToArray()
		{
			return this.content.ToArray();
		}
		#endregion

		#region IEnumerable Members

		/// <summary>
		/// foreach over a TypeSet binds to this public method, so elements come back as object and
		/// are cast to the loop variable's type.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return this.content.GetEnumerator();
		}

		#endregion

		#region IEnumerable<Type> Members

		IEnumerator<Type> IEnumerable<Type>.GetEnumerator()
		{
			return this.content.GetEnumerator();
		}

		#endregion

		/// <summary>
		/// Types are joined with a space after each, so two types give "A B " with a trailing
		/// space; an empty set gives "empty".
		/// </summary>
		public override string ToString()
		{
			if (this.content.Count == 0)
				return "empty";
			string text = "";
			foreach (Type type in this.content)
				text += type + " ";
			return text;
		}

		public TypeSet Intersection(TypeSet set)
		{
			TypeSet results = new TypeSet();
			// Keeps this set's order. A type is kept only if some element of set is == to it and
			// has the same Width, so two == types of different widths are left out.
			foreach (Type thisType in this.content)
				foreach (Type thatType in set)
					if (thisType == thatType && thisType.Width == thatType.Width && !results.content.Contains(thisType))
						results.Add(thisType);
			return results;
		}

		public bool ContainsAny(Type[] types)
		{
			// Returns true at the first match; an empty array gives false.
			foreach (Type type in types)
				if (this.content.Contains(type))
					return true;
			return false;
		}

		public bool ContainsAny(TypeSet types)
		{
			foreach (Type type in types.content)
				if (this.content.Contains(type))
					return true;
			return false;
		}

		public void Merge(TypeSet types)
		{
			// Each type goes through Add, so types already present are not duplicated.
			foreach (Type type in types.content)
				this.Add(type);
		}
	}
}
