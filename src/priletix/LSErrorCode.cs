/*
 * Error categories; members take the values 0 to 8 in declaration order.
 */
namespace priletix
{
    public enum LSErrorCode
    {
        Api,
        File,
        Model,
        Callback,
        License,
        Solver,
        Internal,
        Modeler,
        Error
    };
}
