/*
 * Single asynchronous operation that refreshes meshnet service state.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Service;
internal interface IMeshnetServiceRefresher
{
    Task Refresh();
}
