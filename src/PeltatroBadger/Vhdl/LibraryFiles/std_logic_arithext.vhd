-- std_logic_arithext: support functions for VHDL written by Badger (Peltatro).
-- Extends IEEE std_logic_arith with bit extension and with division and modulus
-- of signed/unsigned operands. Division truncates toward zero; the modulus takes
-- the sign of the divisor. Results are as wide as the wider operand.

library ieee;
use ieee.std_logic_1164.all;
use ieee.std_logic_arith.all;

package std_logic_arithext is
	function logic_zero_ext(a : std_logic; w : integer) return std_logic_vector;
	function logic_sign_ext(a : std_logic; w : integer) return std_logic_vector;

	function "/"(l : unsigned; r : unsigned) return std_logic_vector;
	function "/"(l : signed; r : signed) return std_logic_vector;
	function "/"(l : unsigned; r : signed) return std_logic_vector;
	function "/"(l : signed; r : unsigned) return std_logic_vector;

	function "mod"(l : unsigned; r : unsigned) return std_logic_vector;
	function "mod"(l : signed; r : signed) return std_logic_vector;
	function "mod"(l : unsigned; r : signed) return std_logic_vector;
	function "mod"(l : signed; r : unsigned) return std_logic_vector;
end std_logic_arithext;

package body std_logic_arithext is
	function maximum(a : integer; b : integer) return integer is
	begin
		if a > b then
			return a;
		end if;
		return b;
	end maximum;

	-- a bit as a vector of w bits: '0' above it
	function logic_zero_ext(a : std_logic; w : integer) return std_logic_vector is
		variable v : std_logic_vector(w - 1 downto 0) := (others => '0');
	begin
		v(0) := a;
		return v;
	end logic_zero_ext;

	-- a bit as a vector of w bits: copies of it above it
	function logic_sign_ext(a : std_logic; w : integer) return std_logic_vector is
		variable v : std_logic_vector(w - 1 downto 0) := (others => a);
	begin
		return v;
	end logic_sign_ext;

	-- long division; the quotient, or the remainder when remainder is true
	function udivide(l : unsigned; r : unsigned; remainder : boolean) return unsigned is
		constant n : integer := maximum(l'length, r'length);
		variable num : unsigned(n - 1 downto 0) := conv_unsigned(l, n);
		variable den : unsigned(n downto 0) := conv_unsigned(r, n + 1);
		variable part : unsigned(n downto 0) := (others => '0');
		variable quotient : unsigned(n - 1 downto 0);
	begin
		for i in n - 1 downto 0 loop
			part := part(n - 1 downto 0) & num(i);
			if part >= den then
				part := part - den;
				quotient(i) := '1';
			else
				quotient(i) := '0';
			end if;
		end loop;
		if remainder then
			return part(n - 1 downto 0);
		end if;
		return quotient;
	end udivide;

	-- signed division on the magnitudes, n bits wide
	function sdivide(l : signed; r : signed; remainder : boolean; n : integer) return std_logic_vector is
		variable result : signed(n - 1 downto 0);
		variable negative : boolean;
	begin
		result := conv_signed(udivide(unsigned(signed'(abs(l))), unsigned(signed'(abs(r))), remainder), n);
		if remainder then
			negative := l(l'left) = '1';
		else
			negative := (l(l'left) = '1') /= (r(r'left) = '1');
		end if;
		if negative then
			result := -result;
		end if;
		-- a remainder of operands with different signs is moved by the divisor to take its sign
		if remainder and result /= 0 and l(l'left) /= r(r'left) then
			result := result + conv_signed(r, n);
		end if;
		return std_logic_vector(result);
	end sdivide;

	function "/"(l : unsigned; r : unsigned) return std_logic_vector is
	begin
		return std_logic_vector(udivide(l, r, false));
	end "/";

	function "/"(l : signed; r : signed) return std_logic_vector is
	begin
		return sdivide(l, r, false, maximum(l'length, r'length));
	end "/";

	function "/"(l : unsigned; r : signed) return std_logic_vector is
	begin
		return sdivide(conv_signed(l, l'length + 1), r, false, maximum(l'length, r'length));
	end "/";

	function "/"(l : signed; r : unsigned) return std_logic_vector is
	begin
		return sdivide(l, conv_signed(r, r'length + 1), false, maximum(l'length, r'length));
	end "/";

	function "mod"(l : unsigned; r : unsigned) return std_logic_vector is
	begin
		return std_logic_vector(udivide(l, r, true));
	end "mod";

	function "mod"(l : signed; r : signed) return std_logic_vector is
	begin
		return sdivide(l, r, true, maximum(l'length, r'length));
	end "mod";

	function "mod"(l : unsigned; r : signed) return std_logic_vector is
	begin
		return sdivide(conv_signed(l, l'length + 1), r, true, maximum(l'length, r'length));
	end "mod";

	function "mod"(l : signed; r : unsigned) return std_logic_vector is
	begin
		return sdivide(l, conv_signed(r, r'length + 1), true, maximum(l'length, r'length));
	end "mod";
end std_logic_arithext;
