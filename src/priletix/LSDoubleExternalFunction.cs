/*
 * External function mapping a call's argument values to one double.
 */
namespace priletix
{
    public delegate double LSDoubleExternalFunction(LSExternalArgumentValues argumentValues);
}
