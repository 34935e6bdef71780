namespace uniffi.telio;

/// <summary>
/// The binding's top-level functions, lowering and lifting through the converters as the generator writes them.
/// </summary>
internal static class TelioMethods {
    public static Features DeserializeFeatureConfig(string fstr) =>
        FfiConverterTypeFeatures.INSTANCE.Lift(_UniffiHelpers.RustCallWithError<RustBuffer, TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_telio_fn_func_deserialize_feature_config(FfiConverterString.INSTANCE.Lower(fstr), ref _status)));

    public static Config DeserializeMeshnetConfig(string cfgStr) =>
        FfiConverterTypeConfig.INSTANCE.Lift(_UniffiHelpers.RustCallWithError<RustBuffer, TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_telio_fn_func_deserialize_meshnet_config(FfiConverterString.INSTANCE.Lower(cfgStr), ref _status)));

    public static string GeneratePublicKey(string secretKey) =>
        FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_telio_fn_func_generate_public_key(FfiConverterString.INSTANCE.Lower(secretKey), ref _status)));

    public static string GenerateSecretKey() =>
        FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_telio_fn_func_generate_secret_key(ref _status)));

    public static Features GetDefaultFeatureConfig() =>
        FfiConverterTypeFeatures.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_telio_fn_func_get_default_feature_config(ref _status)));

    public static void SetGlobalLogger(TelioLogLevel logLevel, TelioLoggerCb logger) =>
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_telio_fn_func_set_global_logger(FfiConverterTypeTelioLogLevel.INSTANCE.Lower(logLevel), FfiConverterTypeTelioLoggerCb.INSTANCE.Lower(logger), ref _status));
}
