/*
 * Builds the VHDL model by hand, resolves it and checks the written VHDL text against exact
 * expected strings. Two helpers do the shared work. write runs any Write method against an
 * IndentedTextWriter over a StringWriter and returns the text with LF line endings. assign appends
 * one signal assignment to a process, resolves the process and returns only that statement's text.
 * The other tests check type equality and type sets, the conversion chains picked by
 * TypeConverter, lookup-table constants, and the support packages written to disk.
 */
using System.CodeDom.Compiler;
using System.IO;
using Peltatro.Badger.Vhdl;
using Peltatro.Badger.Vhdl.Expressions;
using Peltatro.Badger.Vhdl.LibraryFiles;
using Peltatro.Badger.Vhdl.Operators;
using Peltatro.Badger.Vhdl.Statements;
using Peltatro.Badger.Vhdl.Types;
using Xunit;
using Type = Peltatro.Badger.Vhdl.Types.Type;

namespace Peltatro.Badger.Tests
{
    public class VhdlModelTests
    {
        /// <summary>
        /// Captures whatever the callback writes. Flush comes before ToString so that all output
        /// has reached the StringWriter. CRLF becomes LF so the expected strings hold on any
        /// platform.
        /// </summary>
        private static string write(System.Action<IndentedTextWriter> write)
        {
            StringWriter text = new StringWriter();
            IndentedTextWriter writer = new IndentedTextWriter(text);
            write(writer);
            writer.Flush();
            return text.ToString().Replace("\r\n", "\n");
        }

        /// <summary>
        /// Resolves "target &lt;= value;" in a process and returns the statement's text.
        /// </summary>
        private static string assign(Signal target, Expression value, Process process)
        {
            SignalAssignmentStatement statement = new SignalAssignmentStatement(target, value);
            process.Statements.Add(statement);
            // The statement is added to the process before the process is resolved, so it takes
            // part in resolution. Only that statement is written, trimmed of its indentation and
            // trailing newline.
            process.Resolve(null);
            return write(statement.Write).Trim();
        }

        /// <summary>
        /// GEZEL "dp add(in a : ns(8); in b : ns(8); out q : ns(8)) { always { q = a + b; } }",
        /// built by hand as the converter builds it.
        /// </summary>
        [Fact]
        public void AddDatapathWritesItsVhdl()
        {
            // GEZEL type ns(8). The first argument is the sign and the second is the width, as
            // AssignmentWidensByTheSourceSign also uses them.
            GezelType ns8 = new GezelType(false, 8);
            Entity entity = new Entity("add");
            // A port takes its VHDL type, its GEZEL type, its name, its direction and its position
            // index. A StdLogicVector of width 8 is written as std_logic_vector(7 downto 0), whose
            // high bit is the width minus one.
            Port a = new Port(new StdLogicVector(8), ns8, "a", PortDirection.In, 0);
            Port b = new Port(new StdLogicVector(8), ns8, "b", PortDirection.In, 1);
            Port outQ = new Port(new StdLogicVector(8), ns8, "out_q", PortDirection.Out, 2);
            // q is internal. It is added both as a signal and as a declarative item, and the
            // expected text declares it once, between "is" and "begin" of the architecture.
            Signal q = new Signal(new StdLogicVector(8), ns8, "q");
            entity.AddPort(a);
            entity.AddPort(b);
            entity.AddSignal(q);
            entity.AddDeclarativeItem(q);
            // Ports are written in the order they were added, a, b, out_q, and the last one has no
            // semicolon.
            entity.AddPort(outQ);

            // Copies q to out_q whenever q changes, which the expected text shows as
            // out_port_update : process (q).
            Process update = new Process("out_port_update", entity);
            update.AddSignalToSensitivityList(q);
            update.Statements.Add(new SignalAssignmentStatement(outQ, new SignalReferenceExpression(update.Statements, q)));
            entity.AddProcess(update);

            Process combinatorial = new Process("dp_combinatorial", entity);
            combinatorial.AddSignalToSensitivityList(a);
            combinatorial.AddSignalToSensitivityList(b);
            StatementCollection statements = combinatorial.Statements;
            // The sum is typed Unsigned(8) while a and b are std_logic_vector. The expected text
            // therefore casts each operand as unsigned(a) and unsigned(b) and puts the whole sum
            // in parentheses.
            combinatorial.Statements.Add(new SignalAssignmentStatement(q, new BinaryExpression(statements, BinaryOperators.Add,
                new SignalReferenceExpression(statements, a), new SignalReferenceExpression(statements, b), new Unsigned(8), ns8)));
            entity.AddProcess(combinatorial);

            // These lines are written verbatim at the top of the file, followed by one blank line
            // before the entity.
            DesignFile file = new DesignFile("add");
            file.DesignUnit.Add("library ieee;");
            file.DesignUnit.Add("use IEEE.std_logic_1164.all;");
            file.DesignUnit.Add("use IEEE.std_logic_arith.all;");
            file.DesignUnit.Add("library work;");
            file.DesignUnit.Add("use work.std_logic_arithext.all;");
            file.AddEntity(entity);
            file.Resolve();
            file.Resolve(); // the converter resolves processes twice; the second pass changes nothing

            // Processes are written in the order they were added to the entity, each followed by
            // an indented blank line. The file ends with "-- end of file".
            Assert.Equal(
                "library ieee;\n" +
                "use IEEE.std_logic_1164.all;\n" +
                "use IEEE.std_logic_arith.all;\n" +
                "library work;\n" +
                "use work.std_logic_arithext.all;\n" +
                "\n" +
                "Entity add is \n" +
                "    port (\n" +
                "        a : in std_logic_vector(7 downto 0);\n" +
                "        b : in std_logic_vector(7 downto 0);\n" +
                "        out_q : out std_logic_vector(7 downto 0)\n" +
                "    );\n" +
                "end add;\n" +
                "\n" +
                "architecture REGISTER_TRANSFER_LEVEL of add is\n" +
                "\n" +
                "    signal q : std_logic_vector(7 downto 0);\n" +
                "    \n" +
                "    begin\n" +
                "        out_port_update : process (q)\n" +
                "        begin\n" +
                "            out_q <= q;\n" +
                "        end process out_port_update;\n" +
                "        \n" +
                "        dp_combinatorial : process (a, b)\n" +
                "        begin\n" +
                "            q <= (unsigned(a) + unsigned(b));\n" +
                "        end process dp_combinatorial;\n" +
                "        \n" +
                "end architecture REGISTER_TRANSFER_LEVEL;\n" +
                "-- end of file\n",
                write(file.Write));
        }

        [Fact]
        public void TypesCompareByKindAndWidth()
        {
            Type vector = new StdLogicVector(8);
            // Equality goes by kind and width. Two separate StdLogicVector(8) objects are equal,
            // while width 4 or the Unsigned kind is not.
            Assert.True(vector == new StdLogicVector(8));
            Assert.True(vector.Equals(new StdLogicVector(8)));
            Assert.False(vector == new StdLogicVector(4));
            Assert.False(vector == new Unsigned(8));
            // The shared Types values take part in the same comparison. A null Type on the left
            // gives false rather than an exception.
            Assert.True(vector == Types.StdLogicVector);
            Assert.True(vector != Types.Unsigned);
            Assert.False((Type)null == Types.StdLogicVector);
            // Both enumerations have two literals and differ only in name, so the name counts in
            // the comparison.
            Assert.False(new LitteralBasedEnumerationType(2, "state_type") == new LitteralBasedEnumerationType(2, "command_type"));

            // Of three entries, two are equal vectors, so the set keeps two. Intersecting it with
            // {StdLogic} leaves one.
            TypeSet set = new TypeSet(new Type[] { new StdLogicVector(8), new StdLogicVector(8), new StdLogic() });
            Assert.Equal(2, set.Count);
            Assert.True(set.Contains(new StdLogicVector(8)));
            Assert.Equal(1, set.Intersection(new TypeSet(new StdLogic())).Count);
        }

        [Fact]
        public void VectorConversionsFollowTheSourceSign()
        {
            // With a signed GEZEL source, an 8-bit vector reaches Integer(8) through Signed(8).
            // The chain lists source, Signed(8), target.
            Assert.Equal(new Type[] { new StdLogicVector(8), new Signed(8), new Integer(8) },
                TypeConverter.GetConversion(new StdLogicVector(8), new Integer(8), new GezelType(true, 8), null, false).Conversions);
            // Without the source's sign no vector chain is chosen.
            Assert.Null(TypeConverter.GetConversion(new StdLogicVector(8), new Signed(8), null, null, true));
            Assert.Null(TypeConverter.GetConversion(new StdLogicVector(8), new Unsigned(8), null, null, true));
            // A set holding only an 8-wide vector has no conversion to a 4-wide vector, so the set
            // form also returns null.
            Assert.Null(TypeConverter.GetConversion(new TypeSet(new StdLogicVector(8)), new StdLogicVector(4)));
        }

        [Fact]
        public void LookupTableTakesEntriesOfItsElementType()
        {
            // A two-entry ROM type with 4-bit elements. Each entry is written as
            // conv_std_logic_vector(value, 4): the first without a prefix, each later one on its
            // own line prefixed by a comma.
            UserDefinedArrayType rom = new UserDefinedArrayType("rom_table_0", 2, new StdLogicVector(4));
            ArrayTypeValue table = new ArrayTypeValue("tab", true, rom);
            table.AddEntry(new Value(new StdLogicVector(4), "3"));
            table.AddEntry(new Value(new StdLogicVector(4), "12"));

            Assert.Equal(
                "constant tab : rom_table_0 := (\n" +
                "    conv_std_logic_vector(3, 4)\n" +
                "    ,conv_std_logic_vector(12, 4)\n" +
                ");\n",
                write(table.Write));
        }

        [Theory]
        [InlineData(4, false, "q <= conv_std_logic_vector(unsigned(x), 8);")]
        [InlineData(4, true, "q <= conv_std_logic_vector(signed(x), 8);")]
        [InlineData(1, false, "q <= conv_std_logic_vector(unsigned(logic_zero_ext(x, 8)), 8);")]
        [InlineData(1, true, "q <= conv_std_logic_vector(signed(logic_sign_ext(x,8)), 8);")]
        [InlineData(8, false, "q <= x;")]
        public void AssignmentWidensByTheSourceSign(int width, bool signed, string expected)
        {
            // Width 1 uses a single std_logic, which the expected text widens through
            // logic_zero_ext or logic_sign_ext. Width 4 is cast by its GEZEL sign and converted to
            // 8 bits, and width 8 is assigned as it is.
            Type type = width == 1 ? (Type)new StdLogic() : new StdLogicVector(width);
            Signal x = new Signal(type, new GezelType(signed, width), "x");
            Signal q = new Signal(new StdLogicVector(8), new GezelType(false, 8), "q");
            // The process is given no entity. The assign helper resolves it by itself.
            Process process = new Process("p", null);

            Assert.Equal(expected, assign(q, new SignalReferenceExpression(process.Statements, x), process));
        }

        [Fact]
        public void ConcatenationOperandsKeepTheirWidths()
        {
            Signal a = new Signal(new StdLogicVector(4), new GezelType(false, 4), "a");
            Signal b = new Signal(new StdLogicVector(4), new GezelType(false, 4), "b");
            Signal q = new Signal(new StdLogicVector(8), new GezelType(false, 8), "q");
            Process process = new Process("p", null);
            StatementCollection statements = process.Statements;

            // Concatenating two 4-bit operands into an 8-bit target writes no cast around either
            // operand or around the result.
            Assert.Equal("q <= (a & b);", assign(q, new BinaryExpression(statements, BinaryOperators.Concatenation,
                new SignalReferenceExpression(statements, a), new SignalReferenceExpression(statements, b),
                new StdLogicVector(8), new GezelType(false, 8)), process));
        }

        [Fact]
        public void LibraryFilesWriteTheSupportPackages()
        {
            // A fresh directory under the temp path, so repeated runs don't read each other's
            // files. It is deleted recursively at the end.
            string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(directory);
            LibraryFiles.OutputLibraryFile(Libraries.StdLogicArithExt, directory);
            LibraryFiles.OutputLibraryFile(Libraries.PeltatroTextIo, directory);

            // The arithext package is read under a fixed file name, while the text-io file name
            // comes from GetLibraryFileName.
            string arithext = File.ReadAllText(Path.Combine(directory, "std_logic_arithext.vhd"));
            Assert.Contains("package std_logic_arithext is", arithext);
            Assert.Contains("function logic_zero_ext(a : std_logic; w : integer) return std_logic_vector;", arithext);
            Assert.Contains("package peltatro_text_io is", File.ReadAllText(Path.Combine(directory, LibraryFiles.GetLibraryFileName(Libraries.PeltatroTextIo))));
            Directory.Delete(directory, true);
        }
    }
}
