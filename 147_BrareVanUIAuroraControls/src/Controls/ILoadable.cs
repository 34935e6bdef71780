/*
 * Internal contract exposing a read-only flag telling whether loading is in progress.
 */
namespace BrareVan.UI.Aurora.Controls.Controls;

internal interface ILoadable
{
    public bool IsLoading { get; }
}
