using System;

namespace BrareVan.ErrorDrain.Types;

/// <summary>
/// Provides <see cref="FeatureInfo"/> from known <see cref="Exception"/>.
/// <para/>
/// Can be used as Attribute as well, e.g
/// <tt>[Feature(...)]
/// class MyException : Exception</tt>
/// </summary>
/// <seealso cref="INamespaceFeature"/>
public interface IExceptionFeature
{
    /// <summary>
    /// Maps a specific exception to the product feature it belongs to.
    /// </summary>
    FeatureInfo GetFeature(Exception ex);
}

/// <summary>
/// Provides <see cref="FeatureInfo"/> by <see cref="NamespaceInfo"/> of the <i>unknown</i> <see cref="Exception"/>.
/// <para/>
/// This can be used as a registered in the DI as a singleton or a static class.<br/>
/// If you have your own registration mechanism, you can use <see cref="IExceptionFeature"/> instead as an attribute.
/// </summary>
/// <seealso cref="IExceptionFeature"/>
public interface INamespaceFeature
{
    /// <summary>
    /// Fallback mapping based on the namespace the exception came from.
    /// </summary>
    FeatureInfo GetFeature(NamespaceInfo namespaceInfo);
}
