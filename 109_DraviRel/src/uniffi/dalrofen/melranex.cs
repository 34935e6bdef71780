/*
 * Exposes a native file-transfer engine to C# through a handle-holding object. Each method
 * converts its arguments to FFI form, calls one matching native function with a status record, and
 * raises LibdropException when that status reports an error. Methods that return data receive a
 * RustBuffer and lift it back into a string or a list of TransferInfo. A companion converter moves
 * the object across the boundary, either as its safe handle or, inside serialized buffers, as an
 * 8-byte big-endian pointer value. The only state the calls share is the native handle, and no
 * call order is enforced on the C# side.
 */
namespace uniffi.dalrofen {

/// <summary>
/// Every method passes GetHandle() from the FFIObject base as the first native argument, so all
/// operations act on the native object behind the wrapped safe handle.
/// </summary>
internal class DalroFen : FFIObject<DalroFenSafeHandle>, IDalroFen {
  public DalroFen(DalroFenSafeHandle pointer) : base(pointer) {}

  public void
  DownloadFile(string transferId, string fileId, string destination) {
    // The three strings are lowered inside the lambda that RustCallWithError runs, and the native
    // call fills _status. The converter given as the first argument turns an error status into a
    // LibdropException.
    _UniffiHelpers.RustCallWithError<LibdropException>(FfiConverterTypeLibdropException.INSTANCE,
        (ref RustCallStatus _status) => _UniFFILib.uniffi_dalrofen_fn_method_dalrofen_download_file(
            GetHandle(), FfiConverterString.INSTANCE.Lower(transferId),
            FfiConverterString.INSTANCE.Lower(fileId), FfiConverterString.INSTANCE.Lower(destination), ref _status));
  }

  // Method FinalizeTransfer
  public void FinalizeTransfer(string transferId) {
    _UniffiHelpers.RustCallWithError<LibdropException>(FfiConverterTypeLibdropException.INSTANCE,
        (ref RustCallStatus _status) => _UniFFILib.uniffi_dalrofen_fn_method_dalrofen_finalize_transfer(
            GetHandle(), FfiConverterString.INSTANCE.Lower(transferId), ref _status));
  }


  // Method NetworkRefresh
  public void NetworkRefresh() {
    _UniffiHelpers.RustCallWithError<LibdropException>(FfiConverterTypeLibdropException.INSTANCE,
        (ref RustCallStatus _status) => _UniFFILib.uniffi_dalrofen_fn_method_dalrofen_network_refresh(
            GetHandle(), ref _status));
  }


  // Method NewTransfer
  public string NewTransfer(string peer, System.Collections.Generic.List<TransferDescriptor> descriptors) {
    // This overload of RustCallWithError returns the native RustBuffer result.
    // FfiConverterString.Lift then decodes that buffer into the returned string, after peer and
    // the descriptor list have been lowered for the call.
    return FfiConverterString.INSTANCE.Lift(
        _UniffiHelpers.RustCallWithError<RustBuffer, LibdropException>(FfiConverterTypeLibdropException.INSTANCE,
            (ref RustCallStatus _status) => _UniFFILib.uniffi_dalrofen_fn_method_dalrofen_new_transfer(GetHandle(), FfiConverterString.INSTANCE.Lower(peer),
                                                FfiConverterSequenceTypeTransferDescriptor.INSTANCE.Lower(
                                                    descriptors),
                                                ref _status)));
  }

  // Method PurgeTransfers
  public void PurgeTransfers(System.Collections.Generic.List<string> transferIds) {
    // The list of ids is lowered as a single sequence value, not one call per id.
    _UniffiHelpers.RustCallWithError<LibdropException>(FfiConverterTypeLibdropException.INSTANCE,
        (ref RustCallStatus _status) => _UniFFILib.uniffi_dalrofen_fn_method_dalrofen_purge_transfers(GetHandle(),
            FfiConverterSequenceString.INSTANCE.Lower(transferIds),
            ref _status));
  }

  // Method PurgeTransfersUntil
  public void PurgeTransfersUntil(long until) {
    // The value of until is passed as a 64-bit integer through FfiConverterInt64, with no range
    // check on this side.
    _UniffiHelpers.RustCallWithError<LibdropException>(FfiConverterTypeLibdropException.INSTANCE,
        (ref RustCallStatus _status) => _UniFFILib.uniffi_dalrofen_fn_method_dalrofen_purge_transfers_until(
            GetHandle(), FfiConverterInt64.INSTANCE.Lower(until),
            ref _status));
  }

  // Method RejectFile
  public void RejectFile(string transferId, string fileId) {
    _UniffiHelpers.RustCallWithError<LibdropException>(FfiConverterTypeLibdropException.INSTANCE,
        (ref RustCallStatus _status) => _UniFFILib.uniffi_dalrofen_fn_method_dalrofen_reject_file(
            GetHandle(), FfiConverterString.INSTANCE.Lower(transferId),
            FfiConverterString.INSTANCE.Lower(fileId),
            ref _status));
  }

  // Method RemoveFile
  public void RemoveFile(string transferId, string fileId) {
    _UniffiHelpers.RustCallWithError<LibdropException>(FfiConverterTypeLibdropException.INSTANCE,
        (ref RustCallStatus _status) => _UniFFILib.uniffi_dalrofen_fn_method_dalrofen_remove_file(
            GetHandle(), FfiConverterString.INSTANCE.Lower(transferId),
            FfiConverterString.INSTANCE.Lower(fileId),
            ref _status));
  }

  // Method SetFdResolver
  public void SetFdResolver(FdResolver resolver) {
    // The resolver object is lowered by FfiConverterTypeFdResolver before it is handed to the
    // native side.
    _UniffiHelpers.RustCallWithError<LibdropException>(FfiConverterTypeLibdropException.INSTANCE,
        (ref RustCallStatus _status) => _UniFFILib.uniffi_dalrofen_fn_method_dalrofen_set_fd_resolver(
            GetHandle(), FfiConverterTypeFdResolver.INSTANCE.Lower(resolver),
            ref _status));
  }

  // Method Start
  public void Start(string addr, Config config) {
    // Start takes both the address string and a Config record. Either one failing to convert, or
    // the native start failing, surfaces as an exception.
    _UniffiHelpers.RustCallWithError<LibdropException>(FfiConverterTypeLibdropException.INSTANCE,
        (ref RustCallStatus _status) => _UniFFILib.uniffi_dalrofen_fn_method_dalrofen_start(GetHandle(),
            FfiConverterString.INSTANCE.Lower(addr), FfiConverterTypeConfig.INSTANCE.Lower(config),
            ref _status));
  }


  // Method Stop
  public void Stop() {
    _UniffiHelpers.RustCallWithError<LibdropException>(FfiConverterTypeLibdropException.INSTANCE,
        (ref RustCallStatus _status) => _UniFFILib.uniffi_dalrofen_fn_method_dalrofen_stop(GetHandle(), ref _status));
  }


  // Method TransfersSince
  public System.Collections.Generic.List<TransferInfo> TransfersSince(long since) {
    // Works like NewTransfer, except that the returned buffer is decoded as a sequence of
    // TransferInfo records.
    return FfiConverterSequenceTypeTransferInfo.INSTANCE.Lift(
        _UniffiHelpers.RustCallWithError<RustBuffer, LibdropException>(FfiConverterTypeLibdropException.INSTANCE,
            (ref RustCallStatus _status) => _UniFFILib.uniffi_dalrofen_fn_method_dalrofen_transfers_since(
                GetHandle(), FfiConverterInt64.INSTANCE.Lower(since),
                ref _status)));
  }
}





/// <summary>
/// Converts DalroFen objects both ways across the boundary, matching Write to Read and Lower to
/// Lift.
/// </summary>
internal class FfiConverterTypeDalroFen : FfiConverter<DalroFen, DalroFenSafeHandle> {
    public static FfiConverterTypeDalroFen INSTANCE = new FfiConverterTypeDalroFen();
    public override DalroFenSafeHandle Lower(DalroFen value) {
      return value.GetHandle();
    }
    public override DalroFen Lift(DalroFenSafeHandle value) {
      // Lift wraps the given handle in a new DalroFen instance.
      return new DalroFen(value);
    }

    public override DalroFen Read(BigEndianStream stream) {
      // Reads the 8-byte value that Write produced and wraps it in a new safe handle, so each Read
      // yields a separate DalroFen around the same native object.
      return Lift(new DalroFenSafeHandle(new System.IntPtr(stream.ReadLong())));
    }

    public override int AllocationSize(DalroFen value) {
      // Eight bytes matches the single 64-bit long that Write emits.
      return 8;
    }

    public override void Write(DalroFen value, BigEndianStream stream) {
      // The raw pointer is widened to Int64 and written big-endian, so it fits in 8 bytes on both
      // 32-bit and 64-bit processes.
      stream.WriteLong(Lower(value).DangerousGetRawFfiValue().ToInt64());
    }
  }
}
