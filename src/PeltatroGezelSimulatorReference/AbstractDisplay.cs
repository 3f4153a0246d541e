/*
 * Base for displays that write a value for a given generation into a text buffer; setting the base
 * is optional.
 */
using System;
using System.Text;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Parser;
using Peltatro.Math;

namespace Peltatro.Gezel.Simulator.Reference
{
    abstract class AbstractDisplay
    {
        public abstract void Show(long generation, StringBuilder buffer);

        public virtual void SetBase(int @base) { }
    }
}
