namespace Peltatro.Gezel.Model
{
    /// <summary>
    /// A $trace of a datapath: the value of the expression is written to the file every cycle. The
    /// file name is also its local name.
    /// </summary>
    public class SignalTrace : AbstractEntity<Datapath>
    {
        private readonly Expression expression;
        private readonly string filename;

        public SignalTrace(Datapath parent, Expression expression, string filename, Position startPosition, Position endPosition)
            : base(parent, filename, startPosition, endPosition)
        {
            this.expression = expression;
            this.filename = filename;
        }

        public Expression Expression
        {
            get { return expression; }
        }

        public string Filename
        {
            get { return filename; }
        }
    }
}
