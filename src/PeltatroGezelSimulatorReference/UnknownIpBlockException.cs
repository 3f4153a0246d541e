/*
 * Exception for an IP block whose type is not known, with a message built on each read from the
 * block's ip type and name.
 */
using System;
using Peltatro.Gezel.Model;

namespace Peltatro.Gezel.Simulator.Reference
{
    public class UnknownIpBlockException : ApplicationException
    {
        private readonly IPBlock ipBlock;

        public UnknownIpBlockException(IPBlock block)
        {
            ipBlock = block;
        }

        public override string Message
        {
            get { return string.Format("Unknown iptype '{0}' specified by ipblock '{1}'", ipBlock.IpType, ipBlock.Name); }
        }
    }
}
