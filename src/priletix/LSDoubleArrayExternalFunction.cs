/*
 * External function mapping a call's argument values to a double array.
 */
namespace priletix
{
    public delegate double[] LSDoubleArrayExternalFunction(LSExternalArgumentValues argumentValues);
}
