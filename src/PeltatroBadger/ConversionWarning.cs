/*
 * Carries one warning message string, which is set at construction and can be read or replaced
 * through Message.
 */
namespace Peltatro.Badger
{
    public class ConversionWarning
    {
        private string message;

        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        public ConversionWarning(string message)
        {
            this.message = message;
        }
    }
}
