/*
 * Expression types as powers of two, so several can be OR-ed together.
 */
namespace priletix
{
    public enum LSExprType
    {
        Bool = 1,
        Int = 2,
        Float = 4,
        Array = 8,
        Set = 16,
        Function = 32,
        Interval = 64
    };
}
