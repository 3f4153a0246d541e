using System;

namespace Peltatro.Gezel.Simulator.Reference
{
    /// <summary>
    /// Names the iptype an ip block class simulates, e.g. [IpBlock("rom")].
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class IpBlockAttribute : Attribute
    {
        public string Name { get; private set; }

        public IpBlockAttribute(string ipType)
        {
            Name = ipType;
        }
    }
}
