/*
 * External function mapping a call's argument values to a long array.
 */
namespace priletix
{
    public delegate long[] LSIntArrayExternalFunction(LSExternalArgumentValues argumentValues);
}
