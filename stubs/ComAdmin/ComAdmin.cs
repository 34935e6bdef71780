// Stand-in for the COMAdmin interop assembly (the COM+ admin catalog type library, Windows only): the three
// late-bound (IDispatch) interfaces SensEvents uses to add a transient SENS subscription. Off Windows the
// catalog can't be created, and the caller logs that and goes on without logon events.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace COMAdmin;

[ComImport, Guid("DD662187-DFC2-11D1-A2CF-00805FC79235"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
public interface COMAdminCatalog
{
    object GetCollection(string bstrCollName);
}

[ComImport, Guid("6EB22872-8A19-11D0-81B6-00A0C9231C29"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
public interface ICatalogCollection
{
    object Add();

    int SaveChanges();
}

[ComImport, Guid("6EB22871-8A19-11D0-81B6-00A0C9231C29"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
public interface ICatalogObject
{
    [IndexerName("Value")]
    object this[string bstrPropName] { get; set; }
}
