namespace BrareVan.Liberation.NDivert.Actions
{
    /// <summary>
    /// Factory for the transaction and action objects used to apply rules.
    /// </summary>
    internal interface IActionBuilder
    {
        public NDivertTransaction CreateTransaction();

        public NDivertAction CreateAction();
    }
}
