/*
 * Reports an instruction word that no decoder accepts. It keeps the raw value and puts it in the
 * message both in decimal and as grouped binary.
 */
using System;
using System.Linq;
using System.Text;

namespace Peltatro.Microblaze.Simulator.Engine {
    public class UnknownInstructionException : Exception {
        #region PrivateFields
        private uint value; 
        #endregion
        #region PublicConstructors
        public UnknownInstructionException(uint value)
            : base("Unknown instruction: " + value + "(" + getBinaryString(value) + ")") {
            this.value = value;
        } 
        #endregion
        #region HelperMethods

        /// <summary>
        /// Groups the 32 bits from bit 31 down as 6, 5, 5, 6 and 10 bits. For example, 0x80000000
        /// prints 100000 00000 00000 000000 0000000000.
        /// </summary>
        private static string getBinaryString(uint value) {
            StringBuilder b = new StringBuilder();
            for (int i = 31; i > 25; i--) b.Append((value >> i) & 1);
            b.Append(" ");
            for (int i = 25; i > 20; i--) b.Append((value >> i) & 1);
            b.Append(" ");
            for (int i = 20; i > 15; i--) b.Append((value >> i) & 1);
            b.Append(" ");
            for (int i = 15; i >= 10; i--) b.Append((value >> i) & 1);
            b.Append(" ");
            for (int i = 9; i >= 0; i--) b.Append((value >> i) & 1);
            return b.ToString();
        } 

        #endregion
    }
}
