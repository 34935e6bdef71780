using System.Runtime.InteropServices;

using System.Runtime.CompilerServices;
namespace moose.bridalia { 
internal static partial class _UniFFILib {
    
    
    [DllImport("moosebridalia", CallingConvention = CallingConvention.Cdecl)]
    public static extern uint ffi_moosebridalia_uniffi_contract_version();

    static _UniFFILib()
    {
        uniffiCheckContractApiVersion();
        uniffiCheckApiChecksums();
        UniffiCallbackInterfaceErrorListener.Register();
        UniffiCallbackInterfaceInitCallback.Register();

    }

    

    private static void uniffiCheckContractApiVersion() {
        var scaffolding_contract_version = ffi_moosebridalia_uniffi_contract_version();
        if (26 != scaffolding_contract_version) {
            throw new UniffiContractVersionException($"moose.bridalia: uniffi bindings expected version `26`, library returned `{scaffolding_contract_version}`");
        }
    }
}
}
