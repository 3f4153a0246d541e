/*
 * Named VHDL array type that can be declared. Write emits an unconstrained array over Natural with
 * the given element type.
 */
using System;
using System.CodeDom.Compiler;

namespace Peltatro.Badger.Vhdl.Types
{
    public class UserDefinedArrayType : ArrayType, IDeclarativeItem
    {
        private string name;
        /// <summary>
        /// This counter is shared by all instances and never reset, so the first type gets id
        /// 10000, the next 10001, and so on.
        /// </summary>
        private static int id = 10000;
        public UserDefinedArrayType(string name, int width, Type elementType)
            : base(new TypeId(id++, name), width, elementType)
        {
            this.name = name;
        }

        public void Write(IndentedTextWriter writer)
        {
            writer.WriteLine("Type {0} is Array (Natural range <>) of {1};", this.name, this.ElementType.ToString());
        }
    }
}
