/*
 * Kinds of event a callback can be registered for during Solve.
 */
namespace priletix
{
    public enum LSCallbackType
    {
        PhaseStarted,
        PhaseEnded,
        Display,
        Ticked
    };
}
