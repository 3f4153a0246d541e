namespace Peltatro.Badger.Vhdl
{
    /// <summary>
    /// A problem found while verifying a resolved design.
    /// </summary>
    public class VerifyMessage
    {
        private string message;

        public VerifyMessage(string message)
        {
            this.message = message;
        }

        public override string ToString()
        {
            return message;
        }
    }
}
