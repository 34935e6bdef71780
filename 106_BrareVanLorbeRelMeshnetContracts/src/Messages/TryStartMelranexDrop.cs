/*
 * Fieldless record message; any two instances compare equal under record equality.
 */
namespace BrareVan.LorbeRel.Meshnet.Contracts.Messages
{
    public record TryStartMelranexDrop
    {
        public TryStartMelranexDrop() { }
        protected TryStartMelranexDrop(TryStartMelranexDrop original) { }
    }
}
