using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;

namespace BrareVan.LorbeRel.Meshnet.App.Handlers
{
    /// <summary>
    /// Handles <see cref="ShowMeshnetMainWindow"/> message.
    /// Prepares main window navigation state for showing.
    /// </summary>
    internal class MeshnetNavigationHandler : IUiEventHandler<ShowMeshnetMainWindow>
    {
        /// <summary>
        /// This is used to switch the shell to the Meshnet tab.
        /// </summary>
        private readonly INavigator _navigator;

        /// <summary>
        /// Initializes a new instance of the <see cref="MeshnetNavigationHandler"/> class.
        /// </summary>
        /// <param name="navigator">An instance of <see cref="INavigator"/>.</param>
        public MeshnetNavigationHandler(INavigator navigator)
        {
            _navigator = navigator;
        }

        /// <summary>
        /// A message handler.
        /// </summary>
        /// <param name="message">Processed message.</param>
        /// <param name="cancellationToken">Task cancellation token. Has to be provided.</param>
        /// <returns>A <see cref="Task"/> representing any asynchronous operation.</returns>
        public async Task Handle(ShowMeshnetMainWindow message, CancellationToken cancellationToken)
        {
            // "meshnet" must match the tab key that the navigator has registered.
            await _navigator.NavigateToMainTab("meshnet", cancellationToken);
        }
    }
}
