/*
 * Callback signature: gets the environment and the kind of event raised.
 */
namespace priletix
{
    public delegate void LSCallback(PrileTix ls, LSCallbackType type);
}
