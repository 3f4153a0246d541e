namespace Peltatro.Gezel.Parser
{
    /// <summary>
    /// A parsed ns(n) or tc(n); a type missing after a syntax error stays unsigned and 1 bit wide.
    /// One instance is shared by all names declared with it.
    /// </summary>
    public class SignalTypeInfo
    {
        private int width = 1;
        private bool signed = false;

        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        public bool Signed
        {
            get { return signed; }
            set { signed = value; }
        }
    }
}
