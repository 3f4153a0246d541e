/*
 * Flag that starts set, is cleared by reset and set again by CannotSleep, while testCannotSleep
 * reports its current state.
 */
namespace Peltatro.Gezel.Simulator.Reference
{
    class Sleep
    {
        private bool cannotSleep;

        public Sleep()
        {
            cannotSleep = true;
        }

        internal void reset()
        {
            cannotSleep = false;
        }

        public void CannotSleep()
        {
            cannotSleep = true;
        }

        public bool testCannotSleep()
        {
            return cannotSleep;
        }
    }
}
