-- peltatro_text_io: procedures that the display processes written by Badger
-- (Peltatro) use to print values. A digit whose bits are not all '0' or '1'
-- prints as 'X'.

library ieee;
use ieee.std_logic_1164.all;
use ieee.std_logic_arith.all;
use std.textio.all;

package peltatro_text_io is
	procedure write_logic(l : inout line; v : std_logic);
	procedure write_hex(l : inout line; v : std_logic_vector);
	procedure write_dec_unsigned(l : inout line; v : std_logic_vector);
	procedure write_dec_signed(l : inout line; v : std_logic_vector);
end peltatro_text_io;

package body peltatro_text_io is
	procedure write_logic(l : inout line; v : std_logic) is
		constant image : string(1 to 9) := "UX01ZWLH-";
	begin
		write(l, image(std_logic'pos(v) + 1));
	end write_logic;

	procedure write_hex(l : inout line; v : std_logic_vector) is
		constant digits : string(1 to 16) := "0123456789abcdef";
		constant n : integer := (v'length + 3) / 4;
		variable x : std_logic_vector(4 * n - 1 downto 0) := (others => '0');
		variable d : integer;
		variable known : boolean;
		variable lead : boolean := true;
	begin
		x(v'length - 1 downto 0) := v;
		for i in n - 1 downto 0 loop
			d := 0;
			known := true;
			for j in 3 downto 0 loop
				case x(4 * i + j) is
					when '0' | 'L' => d := d * 2;
					when '1' | 'H' => d := d * 2 + 1;
					when others => known := false;
				end case;
			end loop;
			-- zero digits before the first other one are not written, the last digit always is
			lead := lead and known and d = 0 and i > 0;
			if known and not lead then
				write(l, digits(d + 1));
			elsif not known then
				write(l, character'('X'));
			end if;
		end loop;
	end write_hex;

	procedure write_dec_unsigned(l : inout line; v : std_logic_vector) is
		variable x : std_logic_vector(v'length - 1 downto 0) := to_x01(v);
		variable zero : std_logic_vector(v'length - 1 downto 0) := (others => '0');
		variable digits : string(1 to v'length / 3 + 1);
		variable count : integer := 0;
		variable r : integer;
	begin
		if is_x(x) then
			write(l, character'('X'));
			return;
		end if;
		-- divide x by ten until nothing is left, keeping the remainders
		loop
			r := 0;
			for i in x'range loop
				r := r * 2;
				if x(i) = '1' then
					r := r + 1;
				end if;
				if r >= 10 then
					x(i) := '1';
					r := r - 10;
				else
					x(i) := '0';
				end if;
			end loop;
			count := count + 1;
			digits(count) := character'val(character'pos('0') + r);
			exit when x = zero;
		end loop;
		for i in count downto 1 loop
			write(l, digits(i));
		end loop;
	end write_dec_unsigned;

	procedure write_dec_signed(l : inout line; v : std_logic_vector) is
	begin
		if v(v'left) = '1' then
			write(l, character'('-'));
			write_dec_unsigned(l, std_logic_vector(signed'(-signed(v))));
		else
			write_dec_unsigned(l, v);
		end if;
	end write_dec_signed;
end peltatro_text_io;
