/*
 * External function mapping a call's argument values to one long.
 */
namespace priletix
{
    public delegate long LSIntExternalFunction(LSExternalArgumentValues argumentValues);
}
