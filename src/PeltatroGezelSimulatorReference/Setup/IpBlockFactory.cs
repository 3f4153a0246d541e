using System;
using System.Linq;
using Peltatro.Gezel.Model;

namespace Peltatro.Gezel.Simulator.Reference.Setup
{
    /// <summary>
    /// Creates the simulator of an ip block: the AbstractIpBlock class whose IpBlock attribute
    /// names the block's iptype.
    /// </summary>
    internal static class IpBlockFactory
    {
        internal static AbstractIpBlock Create(IPBlock ipBlock, Simulation sim)
        {
            var type = typeof(AbstractIpBlock).Assembly.GetTypes().FirstOrDefault(t =>
                !t.IsAbstract && typeof(AbstractIpBlock).IsAssignableFrom(t) &&
                t.GetCustomAttributes(typeof(IpBlockAttribute), false).Cast<IpBlockAttribute>()
                    .Any(a => a.Name == ipBlock.IpType));
            if (type == null)
                throw new UnknownIpBlockException(ipBlock);
            var block = (AbstractIpBlock)Activator.CreateInstance(type, ipBlock.Name);
            block.OutputBuffer = sim.OutputBuffer;
            return block;
        }
    }
}
