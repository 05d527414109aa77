namespace priletix
{
    /// <summary>
    /// A Stop call, or an exception from a callback or an external function, leaves the state
    /// Stopped.
    /// </summary>
    public enum LSState
    {
        Modeling,
        Running,
        Paused,
        Stopped
    };
}
