/*
 * Delegate type for a black-box function that computes a long from its argument values.
 */
namespace priletix
{
    public delegate long LSIntBlackBoxFunction(LSBlackBoxArgumentValues argumentValues);

}
