/*
 * Models an input port on a datapath or IP block; all behaviour lives in Port, and the
 * constructors only forward their arguments. The protected two-argument forms pass -1 to the base,
 * while the public forms carry width, sign, declaration position and an optional source span.
 * Clone rebuilds the port with the same declaration under a new datapath parent.
 */
namespace Peltatro.Gezel.Model
{
	public class InPort : Port
	{
		protected InPort(Datapath parent, string name) : base(parent, name, -1)
		{

		}

		protected InPort(IPBlock parent, string name) : base(parent, name, -1)
		{

		}

		public InPort(IPBlock parent, string name, int width, bool signed, int pos) : base(parent, name, width, signed, pos)
		{
		}

		public InPort(IPBlock parent, string name, int width, bool signed, int pos, Position startPosition, Position endPosition) : base(parent, name, width, signed, pos, startPosition, endPosition)
		{		
		}

		public InPort(Datapath parent, string name, int width, bool signed, int pos) : base(parent, name, width, signed, pos)
		{

		}

		public InPort(Datapath parent, string name, int width, bool signed, int pos, Position startPosition, Position endPosition) : base(parent, name, width, signed, pos, startPosition, endPosition)
		{

		}

		public InPort Clone(Datapath newParent)
		{			
			return new InPort(newParent, this.localName, this.Width, this.Signed, this.DeclarationPosition, startPosition, endPosition);			
		}
	}
}
