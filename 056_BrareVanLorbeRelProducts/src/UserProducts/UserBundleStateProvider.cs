/*
 * Keeps the user bundle state as one record and replaces that record under a lock on each set or
 * reset, so that concurrent setters do not lose each other's field.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Products.Contracts.UserProducts;

namespace BrareVan.LorbeRel.Products.UserProducts;

internal partial class UserBundleStateProvider : IUserBundleStateProvider, IUserBundleStateSetter
{
    /// <summary>
    /// Starting and reset value: Unknown bundle, not app-billed.
    /// </summary>
    private static readonly UserBundleState _defaultState = new(UserProductBundle.Unknown, false);
    private readonly object _lock;
    private readonly ILogger<UserBundleStateProvider> _logger;
    private UserBundleState _state;

    public UserBundleStateProvider(ILogger<UserBundleStateProvider> logger)
    {
        _lock = new();
        _logger = logger;
        _state = _defaultState;
    }
    
    public void SetBundle(UserProductBundle bundle)
    {
        lock (_lock)
        {
            LogBundleSetting(bundle);
            // Copies the current record with only Bundle changed, so the last IsAppBilled value is
            // kept.
            _state = _state with{Bundle = bundle};
        }
    }
    
    public void SetIsAppBilled(bool isAppBilled)
    {
        lock (_lock)
        {
            LogIsAppBilledSetting(isAppBilled);
            _state = _state with{IsAppBilled = isAppBilled};
        }
    }
    
    /// <summary>
    /// Reads the field without taking the lock.
    /// </summary>
    public UserBundleState GetState() => _state;
    
    public void ResetToDefaults()
    {
        lock (_lock)
        {
            LogSettingDefaults();
            // Discards both earlier settings at once.
            _state = _defaultState;
        }
    }
}
