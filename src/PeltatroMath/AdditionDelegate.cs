using System;
using System.Collections.Generic;
using Peltatro.Math;
using System.Reflection.Emit;
using System.Reflection;

namespace Peltatro.Math
{
    /// <summary>
    /// Builds and runs a routine that adds two multi-word unsigned numbers stored as uint arrays,
    /// least significant word at index 0. Call Create, then init, then Invoke.
    /// </summary>
    public class AdditionDelegate
    {
        /// <summary>
        /// Holds the argument array passed to the routine in the order result, first operand,
        /// second operand. This matches the parameter order declared in Create.
        /// </summary>
        private object[] arguments;

        /// <summary>
        /// The result array must hold at least as many words as the width given to Create, or the
        /// emitted stores run past its end.
        /// </summary>
        public void init(uint[] r, uint[] a, uint[] b)
        {
            arguments = new object[] { r, a, b };
        }

        public delegate uint[] AdditionInvoker(uint[] result, uint[] a, uint[] b);
        public uint[] Invoke()
        {
            // Invoke throws if Create has not run, because addMethod is still null. The returned
            // array is the same result array passed to init.
            return (uint[])addMethod.Invoke(null, arguments);
        }
        private DynamicMethod addMethod;
        public AdditionDelegate()
        {

        }
        /// <summary>
        /// Uses the one-byte forms of the constant-load opcode for 0 through 8 and the general form
        /// for any other index.
        /// </summary>
        private void EmitIndexPosition(ILGenerator il, int position)
        {
            switch (position)
            {
                case 0:
                    il.Emit(OpCodes.Ldc_I4_0);
                    break;
                case 1:
                    il.Emit(OpCodes.Ldc_I4_1);
                    break;
                case 2:
                    il.Emit(OpCodes.Ldc_I4_2);
                    break;
                case 3:
                    il.Emit(OpCodes.Ldc_I4_3);
                    break;
                case 4:
                    il.Emit(OpCodes.Ldc_I4_4);
                    break;
                case 5:
                    il.Emit(OpCodes.Ldc_I4_5);
                    break;
                case 6:
                    il.Emit(OpCodes.Ldc_I4_6);
                    break;
                case 7:
                    il.Emit(OpCodes.Ldc_I4_7);
                    break;
                case 8:
                    il.Emit(OpCodes.Ldc_I4_8);
                    break;
                default:
                    il.Emit(OpCodes.Ldc_I4, position);
                    break;
            }
        }

        /// <summary>
        /// Widens the word to 64 bits without sign extension so that adding two words and a carry
        /// cannot lose the top bit.
        /// For example, 0xFFFFFFFF + 0xFFFFFFFF + 1 = 0x1FFFFFFFF.
        /// </summary>
        private void EmitLoadParameter1EntryOnStack(ILGenerator il, int position)
        {
            il.Emit(OpCodes.Ldarg_1);
            EmitIndexPosition(il, position);
            il.Emit(OpCodes.Ldelem_U4);
            il.Emit(OpCodes.Conv_U8);
        }

        /// <summary>
        /// Parks the 32-bit value on top of the stack in local 2, because stelem needs the array
        /// and index below the value.
        /// </summary>
        private void EmitStoreTopOfStackToResultEntry(ILGenerator il, int position)
        {
            il.Emit(OpCodes.Stloc_2);
            il.Emit(OpCodes.Ldarg_0);
            EmitIndexPosition(il, position);
            il.Emit(OpCodes.Ldloc_2);
            il.Emit(OpCodes.Stelem_I4);
            il.Emit(OpCodes.Nop);
        }

        private void EmitLoadParameter2EntryOnStack(ILGenerator il, int position)
        {
            il.Emit(OpCodes.Ldarg_2);
            EmitIndexPosition(il, position);
            il.Emit(OpCodes.Ldelem_U4);
            il.Emit(OpCodes.Conv_U8);
        }

        /// <summary>
        /// Emits one column of the addition. The low 32 bits of the sum go to result[position], and
        /// the high bits become the carry into the next column, which is always 0 or 1.
        /// </summary>
        private void EmitAddBothOperands(ILGenerator il, int position)
        {
            EmitLoadParameter1EntryOnStack(il, position);              //Stack = [p1[Position]] =              | a
            EmitLoadParameter2EntryOnStack(il, position);              //Stack = [p2[Position]] =              | a | b
            il.Emit(OpCodes.Add);                                      //Stack = [p1[Position]+p2[Position]] = | T
            il.Emit(OpCodes.Ldloc_1);                                  //Stack = [CarryBit] =                  | T | C
            il.Emit(OpCodes.Conv_I8);                                  //Stack = [CarryBit] =                  | T | C
            il.Emit(OpCodes.Add);                                      //Stack = [p1[Position]+p2[POsition]+CarryBit] = | T
            // The 64-bit sum is kept on the stack because it is needed twice: once truncated for
            // the result word and once shifted for the carry.
            il.Emit(OpCodes.Dup);                                      //Stack = [p1[Position]+p2[POsition]+CarryBit] = | T | T
            il.Emit(OpCodes.Conv_U4);                                  //Stack = [p1[Position]+p2[POsition]+CarryBit] = | T | T_L
            EmitStoreTopOfStackToResultEntry(il, position);            //result[Position] = [p1[Position]+p2[POsition]+CarryBit];
            // Shifting the 64-bit sum right by 32 leaves only the bit that overflowed this word.
            // For 0x1FFFFFFFF that gives a carry of 1.
            il.Emit(OpCodes.Ldc_I4_S, (sbyte)32);                      //Stack = [32] =                        | T | 32
            il.Emit(OpCodes.Shr);                                      //Stack = [p1[Position]+p2[POsition]+CarryBit] >> 32 = | T_H
            il.Emit(OpCodes.Conv_U4);                                  //Stack = [p1[Position]+p2[POsition]+CarryBit] >> 32 = | T_H_Trunc
            il.Emit(OpCodes.Stloc_1);                                  //CarryBit = [p1[Position]+p2[POsition]+CarryBit] >> 32

        }

        /// <summary>
        /// Used once the second operand has run out of words. Only the first operand's word and the
        /// incoming carry are added.
        /// </summary>
        private void EmitAddOperand1AndCarry(ILGenerator il, int position)
        {
            EmitLoadParameter1EntryOnStack(il, position);                           //Stack = [p1[Position]] =              | a
            il.Emit(OpCodes.Ldloc_1);                                               //Stack = [CarryBit] =                  | a | C
            il.Emit(OpCodes.Conv_U8);                                               //Stack = [CarryBit] =                  | a | C
            il.Emit(OpCodes.Add);                                                   //Stack = [p1[Position]+CarryBit] =     | T
            il.Emit(OpCodes.Dup);                                                   //Stack = [p1[Position]+CarryBit] =     | T | T
            il.Emit(OpCodes.Conv_U4);                                               //Stack = [p1[Position]+CarryBit] =     | T | T_L
            EmitStoreTopOfStackToResultEntry(il, position);                         //result[Position] = [p1[Position]+CarryBit];
            il.Emit(OpCodes.Ldc_I4_S, (sbyte)32);                                   //Stack = [32] =                        | T | 32
            il.Emit(OpCodes.Shr);                                                   //Stack = [p1[Position]+CarryBit] >> 32 = | T_H
            il.Emit(OpCodes.Conv_U4);                                               //Stack = [p1[Position]+CarryBit] >> 32 = | T_H_Trunt
            il.Emit(OpCodes.Stloc_1);                                               //Carry = [p1[Position]+CarryBit] >> 32

        }

        /// <summary>
        /// Mirrors EmitAddOperand1AndCarry for the columns where only the second operand still has
        /// words.
        /// </summary>
        private void EmitAddOperand2AndCarry(ILGenerator il, int position)
        {
            EmitLoadParameter2EntryOnStack(il, position);                           //Stack = [p2[Position]] =              | a
            il.Emit(OpCodes.Ldloc_1);                                               //Stack = [CarryBit] =                  | a | C
            il.Emit(OpCodes.Conv_U8);                                               //Stack = [CarryBit] =                  | a | C
            il.Emit(OpCodes.Add);                                                   //Stack = [p2[Position]+CarryBit] =     | T
            il.Emit(OpCodes.Dup);                                                   //Stack = [p2[Position]+CarryBit] =     | T | T
            il.Emit(OpCodes.Conv_U4);                                               //Stack = [p2[Position]+CarryBit] =     | T | T_L
            EmitStoreTopOfStackToResultEntry(il, position);                         //result[Position] = [p2[Position]+CarryBit];
            il.Emit(OpCodes.Ldc_I4_S, (sbyte)32);                                   //Stack = [32] =                        | T | 32
            il.Emit(OpCodes.Shr);                                                   //Stack = [p2[Position]+CarryBit] >> 32 = | T_H
            il.Emit(OpCodes.Conv_U4);                                               //Stack = [p2[Position]+CarryBit] >> 32 = | T_H_Trunt
            il.Emit(OpCodes.Stloc_1);                                               //Carry = [p2[Position]+CarryBit] >> 32
        }

        /// <summary>
        /// Writes the final carry as one extra top word. Callers must only emit this when the
        /// result has a word beyond the wider operand.
        /// </summary>
        private void EmitSetCarry(ILGenerator il, int position)
        {
            il.Emit(OpCodes.Ldloc_1);
            il.Emit(OpCodes.Conv_U4);
            EmitStoreTopOfStackToResultEntry(il, position);							//Result[Position] = Carry
        }

        /// <summary>
        /// Emits fully unrolled code with one block per word and no run-time loop, so the arrays
        /// passed later must match the widths given here. The signed flags are not read.
        /// </summary>
        public void Create(int resultWidth,
                                         bool resultIsSigned,
                                         int parameterOneWidth,
                                         bool parameterOneSigned,
                                         int parameterTwoWidth,
                                         bool parameterTwoSigned)
        {
            Type[] parameters = new Type[] {typeof(uint[]),                    //uint[]            Result
                                            typeof(uint[]),                    //uint[]            ParameterOne
                                            typeof(uint[]),                    //uint[]            ParameterTwo
                                            }; 
            // The final true skips JIT visibility checks. The owner type ties the method to this
            // class's module.
            addMethod = new DynamicMethod("add", MethodAttributes.Public | MethodAttributes.Static, CallingConventions.Standard, typeof(uint[]), parameters, typeof(AdditionDelegate), true);
            ILGenerator il = addMethod.GetILGenerator();
            LocalBuilder i = il.DeclareLocal(typeof(int));    //1 Current Position in the loop
            LocalBuilder carryBit = il.DeclareLocal(typeof(int));     //2 Carry Bit from computation at last position
            LocalBuilder temp = il.DeclareLocal(typeof(int));      //3 Local integer temp variable
            LocalBuilder temp2 = il.DeclareLocal(typeof(int));      //4 Loop counter position number.

            //Determine number of uint in the width of each operand
            parameterOneWidth = parameterOneWidth % 32 != 0 ? (parameterOneWidth / 32) + 1 : parameterOneWidth / 32;
            // Widths arrive in bits and are rounded up to whole 32-bit words. For example, 33 bits
            // becomes 2 words and 64 bits stays 2.
            parameterTwoWidth = parameterTwoWidth % 32 != 0 ? (parameterTwoWidth / 32) + 1 : parameterTwoWidth / 32;
            resultWidth = resultWidth % 32 != 0 ? (resultWidth / 32) + 1 : resultWidth / 32;

            // The carry must start at 0 so the lowest column adds only the two operand words.
            il.Emit(OpCodes.Ldc_I4_0);                                      //Stack = [0] =                         | 0
            il.Emit(OpCodes.Stloc_0);                                       //Position = [0] =                      |
            il.Emit(OpCodes.Ldc_I4_0);                                      //Stack = [0] =                         | 0
            il.Emit(OpCodes.Stloc_1);                                       //Carry = [0] =
            il.Emit(OpCodes.Ldc_I4_0);
            il.Emit(OpCodes.Stloc_2);

            // The branches cover the columns in three ranges: columns where both operands have
            // words, columns where only the wider operand remains, and an optional carry word. The
            // result width caps how many columns are written.
            if (parameterOneWidth > parameterTwoWidth)                       
            {
                // If the result is no wider than the shorter operand, every result word has both
                // operands, and any carry out of the top word is dropped.
                if (resultWidth <= parameterTwoWidth)                       //Result is filled by both parameters
                {
                    for (int position = 0; position < resultWidth; position++)
                    {
                        EmitAddBothOperands(il, position);
                    }
                }
                else                                                        //Some of result is not filled by parameterTwo
                {
                    // The result has room past the wider operand, so the final carry gets its own
                    // word at index parameterOneWidth.
                    if (resultWidth > parameterOneWidth)                    //All of parameterOne fits within result
                    {
                        int position = 0;
                        for (; position < parameterTwoWidth; position++)
                        {
                            EmitAddBothOperands(il, position);
                        }
                        for (; position < parameterOneWidth; position++)
                        {
                            EmitAddOperand1AndCarry(il, position);
                        }
                        EmitSetCarry(il, position);                         //Set carry position to carry value
                    }
                    else
                    {
                        // The result ends inside the first operand, so the columns stop at
                        // resultWidth and the last carry is discarded.
                        int position = 0;
                        for (; position < parameterTwoWidth; position++)
                        {
                            EmitAddBothOperands(il, position);
                        }
                        for (; position < resultWidth; position++)
                        {
                            EmitAddOperand1AndCarry(il, position);
                        } 
                    }
                }
            }
            else
            {
                // Also covers equal operand widths.
                if (resultWidth <= parameterOneWidth)                       //Result is filled by both parameters
                {
                    for (int position = 0; position < resultWidth; position++)
                    {
                        EmitAddBothOperands(il, position);
                    }
                }
                else                                                        //Some of result is not filled by parameterOne
                {
                    // This branch runs only when the second operand is at least as wide as the
                    // first. If the widths are equal, the middle loop adds nothing and the carry
                    // goes straight to index parameterTwoWidth.
                    if (parameterTwoWidth < resultWidth)                    //All of parameterTwo fits within result
                    {
                        int position = 0;
                        for (; position < parameterOneWidth; position++)
                        {
                            EmitAddBothOperands(il, position);
                        }
                        for (; position < parameterTwoWidth; position++)
                        {
                            EmitAddOperand2AndCarry(il, position);
                        }
                        EmitSetCarry(il, position);                         //Set carry position to carry value
                    }
                    else
                    {
                        // The result ends inside the second operand, so the last carry is
                        // discarded.
                        int position = 0;
                        for (; position < parameterOneWidth; position++)
                        {
                            EmitAddBothOperands(il, position);
                        }
                        for (; position < resultWidth; position++)
                        {
                            EmitAddOperand2AndCarry(il, position);
                        }
                    }
                }
            }
            // Returns the caller's result array itself, filled in place, not a new array.
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ret);                                           //return result[];
        }
    }
}
