/*
 * References a signal or port inside an expression, taking its initial VHDL and Gezel types from
 * that signal. Type resolution is delegated to the signal: its possible types are returned
 * unchanged, and SetActualType accepts only a type the signal supports, stores it here and then
 * passes it on to the signal's own SetActualType.
 */
using System;
using System.Collections.Generic;
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Expressions
{
    public class SignalReferenceExpression : Expression
    {
        private Signal signal;

        public Signal Signal
        {
            get { return signal; }
            set { signal = value; }
        }

        public SignalReferenceExpression(IComponent parentContainer, Signal signal, Gezel.Model.Expression expr) :
            base(parentContainer, signal.Type, signal.GezelType, expr) 
        {
            this.signal = signal;
        }

        public override string ToString()
        {
            return signal.ToString();
        }

        public override TypeSet GetPossibleTypes()
        {
            return signal.GetPossibleTypes();
        }

        public override void SetActualType(Entity entity, Process process, Statements.StatementCollection statements, Types.Type type)
        {
            // The check runs before any assignment, so a rejected type leaves both this expression
            // and the signal unchanged; the message lists the signal name, the requested type and
            // the supported ones.
            if (!signal.GetPossibleTypes().Contains(type))
            {
                String msg = String.Format("Actual type must be the same as type of port or signal '{0}'. Vhdl type: {1}, Supported vhdl type(s): {2}.",
                  this.signal.Name, type, signal.GetPossibleTypes());
                throw new Vhdl.TypeResolveException(msg);
            }
            Type = type;
            signal.SetActualType(entity, process, statements, type);
        }

        public override bool VerifyType(ref List<VerifyMessage> messages)
        {
            // An undefined type is reported with the signal's name.
            if (Type == Types.Types.Undefined)
            {
                messages.Add(new VerifyMessage(
                    String.Format("no type set for signal reference expression refering signal '{0}'", signal.Name)));
                return false;
            }
            return true;
        }

        public SignalReferenceExpression(IComponent parentContainer, Signal signal) : base(parentContainer, signal.Type, signal.GezelType)
        {
            this.signal = signal;
        }
    }
}
