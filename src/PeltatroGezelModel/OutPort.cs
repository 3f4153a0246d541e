/*
 * Models an output port whose value comes from expressions that define it or, inside a datapath,
 * from an output port of a child block bound to it by name. Verify walks each child reference's
 * port list. When this port's name appears there, the child port at the same index becomes the
 * driver, unless the port already has definers, which is reported as multiple definers. A datapath
 * port with neither a child driver nor any definer is reported as having none. Clone copies the
 * declaration into a new parent and clones the source signal onto the new port.
 */
using System.Collections.Generic;
using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Model
{
	/// <summary>
	/// Represents a port on an IP-Block which drives a global system-level signal.
	/// </summary>
	public class OutPort : Port, IVerifiable, ISignalEntity
	{
		/// <summary>
		/// Exposed through Source; Clone copies it onto the new port through Signal.Clone.
		/// </summary>
		internal Signal source;

		/// <summary>
		/// Expressions that assign this port; Verify weighs their count against any child binding.
		/// </summary>
		private List<Expression> definers;
		private Dictionary<Expression, SignalFlowGraph> definingSignalFlowGraphs;

		// when used in HDL export, outports can be overriden by inports
		private OutPort outportDriver = null;

		public void Verify(ref List<VerificationError> errors, ref List<VerificationWarning> warnings, params object[] arguments)
		{
			// Only ports owned by a datapath are checked; a port on an IP block returns without
			// adding errors.
			if (parent is Datapath)
			{
				Datapath parentDp = parent as Datapath;
				foreach (string childID in parentDp.ChildDatapathRefs.Keys)
				{
					string[] dpPortList = parentDp.ChildDatapathRefs[childID];

					// Index into the child's port list; for the list (x, y) and this port named y,
					// the child's port at position 1 is examined.
					int position = 0;
					foreach (string portName in dpPortList)
					{
						if (portName == localName)
						{
							// connect the OutPort driver based on the identifiers in the dpPortList
							Block childBlock = null;
							// Datapaths are looked up before IP blocks, so a datapath with the
							// child's name wins if both exist.
							if (this.Model.Datapaths.ContainsKey(childID))
								childBlock = this.Model.Datapaths[childID];
							else if (this.Model.IPBlocks.ContainsKey(childID))
								childBlock = this.Model.IPBlocks[childID];

							// An unknown child, or a binding past its last port, is reported by the
							// datapath and drives nothing.
							Port port = childBlock == null ? null : childBlock.GetPortAtPosition(position);

							// A child output bound to a port that also has definers is a conflict;
							// the first such binding ends verification of this port.
							if (definers.Count > 0 && port is OutPort)
							{
								errors.Add(buildMultipleDefinersError());
								return;
							}
							else if (port is OutPort)
							{
								// Binding found: the child's output now drives this port, and the
								// no-definer check below is skipped.
								outportDriver = port as OutPort;

								return;
							}
						}

						// Also reached after a name match whose child port is not an output, so
						// scanning continues with the next name.
						position++;
					}
				}

				// Reached only when no child output port was bound, so a datapath port then needs
				// at least one definer.
				if (definers.Count == 0)
					errors.Add(this.buildNoDefinerError());
			}
		}

		/// <summary>
		/// Assembles the message from fixed text, this port and its start position; AddPosition
		/// also records that position on the message.
		/// </summary>
		private VerificationError buildNoDefinerError()
		{
			ErrorMessage em = new ErrorMessage();
			em.AddString("Outport ");
			em.AddEntity(this);
			em.AddString(" at position ");
			em.AddPosition(this.startPosition);
			em.AddString(" has no definers");
			return new VerificationError(VerificationErrorType.UnspecifiedError, em);
		}

		/// <summary>
		/// Same layout as the no-definer message, for a port driven both by a child output and by
		/// definers.
		/// </summary>
		private VerificationError buildMultipleDefinersError()
		{
			ErrorMessage em = new ErrorMessage();
			em.AddString("Outport ");
			em.AddEntity(this);
			em.AddString(" at position ");
			em.AddPosition(this.startPosition);
			em.AddString(" has multiple definers");
			return new VerificationError(VerificationErrorType.UnspecifiedError, em);
		}
		
		public Signal Source
		{
			get { return this.source; }
			set { this.source = value; }
		}

		// When used inside the HDL exporter, this property contains the OutPort that drives it,
		// which is either itself, or an OutPort on a child Datapath
		public OutPort OutportDriver
		{
			// Null until Verify binds a child output port or other code in the assembly assigns
			// one through the internal setter.
			get { return outportDriver; }
			internal set { outportDriver = value; }
		}

		public List<Expression> Definers
		{
			get { return definers; }
		}

		public Dictionary<Expression, SignalFlowGraph> DefiningSignalFlowGraphs
		{
			get { return definingSignalFlowGraphs; }
		}

		/// <summary>
		/// Every constructor creates empty definer collections, so Definers and
		/// DefiningSignalFlowGraphs are never null after construction.
		/// </summary>
		public OutPort(IPBlock parent, string name, int width, bool signed, int pos) : base(parent, name, width, signed, pos)
		{
			definers = new List<Expression>();
			definingSignalFlowGraphs = new Dictionary<Expression, SignalFlowGraph>();
		}

		public OutPort(IPBlock parent, string name, int width, bool signed, int pos, Position startPosition, Position endPosition) : base(parent, name, width, signed, pos, startPosition, endPosition)
		{
			definers = new List<Expression>();
			definingSignalFlowGraphs = new Dictionary<Expression, SignalFlowGraph>();
		}

		//! DO NOT USE! This constructor is intended only for derived classes.
        protected OutPort(Datapath parent, string name) : base(parent, name, -1)
		{
			definers = new List<Expression>();
			definingSignalFlowGraphs = new Dictionary<Expression, SignalFlowGraph>();
		}

		//! DO NOT USE! 
        protected OutPort(IPBlock parent, string name) : base(parent, name, -1)
		{
			definers = new List<Expression>();
			definingSignalFlowGraphs = new Dictionary<Expression, SignalFlowGraph>();
		}

		public OutPort(Datapath parent, string name, int width, bool signed, int pos) : base(parent, name, width, signed, pos)
		{
			definers = new List<Expression>();
			definingSignalFlowGraphs = new Dictionary<Expression, SignalFlowGraph>();
		}

		public OutPort(Datapath parent, string name, int width, bool signed, int pos, Position startPosition, Position endPosition) : base(parent, name, width, signed, pos, startPosition, endPosition)
		{
			definers = new List<Expression>();
			definingSignalFlowGraphs = new Dictionary<Expression, SignalFlowGraph>();
		}

		/// <summary>
		/// Copies name, width, sign, declaration position and span under the new IP block and
		/// clones the source signal onto the new port; definers and the driver start empty on the
		/// copy.
		/// </summary>
		public OutPort Clone(IPBlock newParent)
		{
			OutPort newOutport = new OutPort(newParent, this.localName, this.Width, this.Signed, this.DeclarationPosition, this.startPosition, this.endPosition);
			newOutport.source = this.source.Clone(newOutport);
			
			return newOutport;
		}

		/// <summary>
		/// Datapath variant: the source signal is cloned only when one is set; definers and the
		/// driver again start empty on the copy.
		/// </summary>
		public OutPort Clone(Datapath newParent)
		{
			OutPort newOutport = new OutPort(newParent, this.localName, this.Width, this.Signed, this.DeclarationPosition, startPosition, endPosition);
			if (this.source != null)
				newOutport.source = this.source.Clone(newOutport);

			return newOutport;
		}
	}
}
