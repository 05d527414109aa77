namespace priletix
{
    /// <summary>
    /// Member order matters because GetStatus casts the engine's code directly.
    /// </summary>
    public enum LSSolutionStatus
    {
        Inconsistent,
        Infeasible,
        Feasible,
        Optimal
    };
}
