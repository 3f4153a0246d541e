namespace Peltatro.Badger.ErrorHandling
{
    public class TypeResolveError : ConversionError
    {
        private Vhdl.ITypedComponent component;

        public Vhdl.ITypedComponent Component
        {
            get { return component; }
        }

        /// <summary>
        /// The constructor is private, so no instance can be created from outside this class.
        /// </summary>
        private TypeResolveError(Vhdl.ITypedComponent component) : base()
        {
            this.component = component;                                         
        }
    }
}
