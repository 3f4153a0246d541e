namespace Peltatro.Gezel.Model
{
    /// <summary>
    /// "stimulus(net, "file")": the values of the file drive the named net of a system.
    /// </summary>
    public class Stimulus : AbstractEntity<system>
    {
        private readonly string filename;
        private readonly string identifier;

        public Stimulus(system parent, string name, string filename, string identifier, Position startPosition, Position endPosition)
            : base(parent, name, startPosition, endPosition)
        {
            this.filename = filename;
            this.identifier = identifier;
        }

        public string Filename
        {
            get { return filename; }
        }

        /// <summary>
        /// The name of the net it drives.
        /// </summary>
        public string Identifier
        {
            get { return identifier; }
        }
    }
}
