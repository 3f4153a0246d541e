/*
 * Base for unary conversion operators that stores a target width and a source type, both readable
 * and settable by subclasses, which SignedConversion uses to choose its rendered conversion call.
 */
using System;
using Peltatro.Badger.Vhdl.Types;
using Type = Peltatro.Badger.Vhdl.Types.Type;

namespace Peltatro.Badger.Vhdl.Operators.Unary
{
    public abstract class ConversionBase : UnaryFunction
    {
        private int width;
        private Type from;

        protected int Width
        {
            get { return width; }
            set { width = value; }
        }

        protected Type From
        {
            get { return from; }
            set { from = value; }
        }

        public ConversionBase(int width, Type from) { this.width = width; this.from = from; }
    }
}
