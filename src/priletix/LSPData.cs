namespace priletix.modeler
{
    /// <summary>
    /// A value of the modeler, passed by value to and from the lsp_* functions of EntryPoint.
    /// </summary>
    public struct LSPData
    {
    }
}
