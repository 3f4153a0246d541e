/*
 * Outcome of a simulation run: either Success or Failure.
 */
namespace Peltatro.Gezel.Simulator.Reference
{
    public enum SimulationResultType
    {
        Success,
        Failure
    }
}
