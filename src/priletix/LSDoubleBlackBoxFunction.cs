/*
 * Delegate type for a black-box function that computes a double from its argument values.
 */
namespace priletix
{
    public delegate double LSDoubleBlackBoxFunction(LSBlackBoxArgumentValues argumentValues);
}
