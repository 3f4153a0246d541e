using Peltatro.Gezel.Model;

namespace Peltatro.Gezel.Simulator.Reference.Setup
{
	using Model=Peltatro.Gezel.Model.Model;
	
	/// <summary>
	/// The central setup class for all setup operations concerning instantiations of IP blocks.
	/// </summary>
	class IpBlockSetup
	{
		/// <summary>
		/// Only blocks marked InSystem get runtime objects; the others are skipped entirely.
		/// </summary>
		internal static void setupIpBlocks(Simulation sim, Model model)
		{
			foreach(IPBlock ipBlock in model.IPBlocks.Values)
			{
				if(!ipBlock.InSystem)
					continue;

				setupIpBlock(sim, ipBlock, model);
			}
		}

		/// <summary>
		/// Signals are created before the parameters are applied, so a block that reacts to a
		/// parameter already has its inputs and outputs attached.
		/// </summary>
		internal static void setupIpBlock(Simulation sim, IPBlock ipBlock, Model model)
		{
			// A block that is both in the system and a datapath's child is set up once.
			if(sim.IpBlocks.ContainsKey(ipBlock.Id))
				return;

			// create ip block
			AbstractIpBlock ipBlockSim = sim.IpBlocks[ipBlock.Id] = IpBlockFactory.Create(ipBlock, sim); 
	
			// create input signals
			foreach(InPort p in ipBlock.InPorts.Values)
			{
				Symid nId = p.Id;
				InputSignal s = new InputSignal(nId, p.Width, (p.Signed ? 1 : 0), p.Name);
				sim.signals[nId] = s;
				// The block registers the port under its local name, which CheckTerminal-style
				// matching relies on, while the global signal table uses the full name.
				ipBlockSim.addInput(s, p.LocalName, (uint) p.Width, (uint) (p.Signed ? 1 : 0));
			}

			// create output signals
			foreach(OutPort p in ipBlock.OutPorts.Values)
			{
				Symid nId = p.Id;
				IpOutputSignal s = new IpOutputSignal(nId, ipBlockSim);
				sim.signals[nId] = s;
				ipBlockSim.addOutput(s, p.LocalName, (uint) p.Width, (uint) (p.Signed ? 1 : 0));
			}

			// set parameters

			foreach(string paramstr in ipBlock.IpParameters)
			{
				ipBlockSim.SetParameter(paramstr);
			}

			// add it to the list
			sim.IpBlocks[ipBlock.Id] = ipBlockSim;
		}
	}
}
