namespace Peltatro.Gezel.Simulator.Reference
{
    /// <summary>
    /// Starts as "cannot sleep"; reset clears it and any CannotSleep call sets it again.
    /// </summary>
    class Sleep
    {
        private bool flag;

        public Sleep()
        {
            flag = true;
        }

        internal void reset()
        {
            flag = false;
        }

        public void CannotSleep()
        {
            flag = true;
        }

        public bool testCannotSleep()
        {
            return flag;
        }
    }
}
