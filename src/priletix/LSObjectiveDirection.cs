/*
 * Objective direction; Minimize is 0 and Maximize is 1.
 */
namespace priletix
{
    public enum LSObjectiveDirection
    {
        Minimize,
        Maximize
    };
}
