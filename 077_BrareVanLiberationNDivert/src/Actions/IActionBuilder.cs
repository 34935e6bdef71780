/*
 * Declares a contract that produces a Transaction and an NDivertAction.
 */
namespace BrareVan.Liberation.NDivert.Actions
{
    internal interface IActionBuilder
    {
        public Transaction CreateTransaction();

        public NDivertAction CreateAction();
    }
}
