namespace System.Runtime.CompilerServices;

#if NET5_0_OR_GREATER

#nullable disable

public record IsExternalInit
{
}

#endif // NET5_0_OR_GREATER
