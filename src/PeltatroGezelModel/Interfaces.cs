using System.Collections.Generic;

namespace Peltatro.Gezel.Model
{
	/// <summary>
	/// Represents a named, unique instance of a design element.
	/// 
	/// Note that LocalName != Name in the case of a nested design element. For example, if
	/// a single instance of a signal called 'Foo' is located inside of a datapath called 
	/// 'Bar', then 'Foo'.LocalName == "Foo" and 'Foo'.Name == "Bar.Foo". Name, when invoked
	/// on a design element without a parent, produces the same value as LocalName.
	/// </summary>
	public interface IEntity<T>
	{
		/// <summary>
		/// An identification number which uniquely identifies this entity.
		/// </summary>
		int Id
		{
			// Two entities with equal names can still be told apart by their Id.
			get;
		}

		/// <summary>
		/// The fully-qualified name of a design element, including the dot-separated path
		/// of you're the design element is nested inside.
		/// </summary>
		string Name
		{
			get;
		}
		
		/// <summary>
		/// The base (non-qualified) name of a design element.
		/// </summary>
		string LocalName
		{
			get;
		}

		/// <summary>
		/// The parent (or resource or enclosing design element) 
		/// for this entity, if one exists, or null.
		/// </summary>
		T Parent
		{
			// A top-level element returns null, and then Name equals LocalName.
			get;
		}
	}
	
	/// <summary>
	/// Represents an entity within the Gezel model which has an integer bit width
	/// and sign-ness
	/// </summary>
	public interface ITypedEntity
	{
		/// <summary>
		/// An identification number which uniquely identifies this entity.
		/// </summary>
		int Id
		{
			get;
		}

		/// <summary>
		/// The fully-qualified name of a design element, including the dot-separated path
		/// of you're the design element is nested inside.
		/// </summary>
		string Name
		{
			get;
		}

		/// <summary>
		/// The base (non-qualified) name of a design element.
		/// </summary>
		string LocalName
		{
			get;
		}

		/// <summary>
		/// The number of bits in the value.
		/// </summary>
		int Width
		{
			get;
		}

		/// <summary>
		/// True when the value is read as two's complement.
		/// </summary>
		bool Signed
		{
			get;
		}
	}
	
	/// <summary>
	/// Represents an entity in the model which contains a representation of a Register
	/// Transfer which may be defined by controllers.
	/// </summary>
	public interface ISignalEntity : ITypedEntity
	{
		/// <summary>
		/// The expressions that assign this entity. Verification checks this list for no driver or
		/// several drivers.
		/// </summary>
		List<Expression> Definers
		{
			get;
		}

		/// <summary>
		/// Maps each defining expression to the signal flow graph that holds it.
		/// </summary>
		Dictionary<Expression, SignalFlowGraph> DefiningSignalFlowGraphs
		{
			get;
		}
	}
}
