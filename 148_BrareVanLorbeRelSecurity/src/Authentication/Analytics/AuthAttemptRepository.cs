/*
 * Holds at most one pending login attempt and one pending sign-up attempt, plus a marker of which
 * was stored most recently. Each setter writes its slot under a lock and recomputes the marker.
 * Passing null clears the slot, and the marker then falls back to the other slot if it is still
 * held, or to None. The take methods read a held value and clear its slot through those same
 * setters, so the marker keeps matching the slots.
 */
using BrareVan.LorbeRel.Security.Contracts.Messages.Login;
using BrareVan.LorbeRel.Security.Messages.Login;

namespace BrareVan.LorbeRel.Security.Authentication.Analytics;

public sealed class AuthAttemptRepository : IAuthAttemptRepository
{
    private readonly object _lock = new();
    private LoginAttempted? _lastLoginAttempt;
    private SignUpAttempted? _lastSignUpAttempt;
    /// <summary>
    /// None only while both slots are empty; otherwise it names the slot most recently set to a
    /// non-null value.
    /// </summary>
    private LastSetAttemptType _lastSet = LastSetAttemptType.None;

    public void SetLoginAttempt(LoginAttempted value)
    {
        lock (_lock)
        {
            _lastLoginAttempt = value;

            if (_lastLoginAttempt is null)
            {
                _lastSet = _lastSignUpAttempt is null
                    ? LastSetAttemptType.None
                    : LastSetAttemptType.SignUpAttempt;
            }
            else
            {
                _lastSet = LastSetAttemptType.LoginAttempt;
            }
        }
    }

    public void SetSignUpAttempt(SignUpAttempted value)
    {
        lock (_lock)
        {
            _lastSignUpAttempt = value;

            if (_lastSignUpAttempt is null)
            {
                _lastSet = _lastLoginAttempt is null
                    ? LastSetAttemptType.None
                    : LastSetAttemptType.LoginAttempt;
            }
            else
            {
                _lastSet = LastSetAttemptType.SignUpAttempt;
            }
        }
    }

    /// <summary>
    /// Example: a login is set, then a sign-up, so the marker reads SignUpAttempt; the sign-up is
    /// returned and cleared, the marker falls back to LoginAttempt, and a second call returns the
    /// login.
    /// </summary>
    public object? TakeLastAttempt()
    {
        var lastAttempt = GetLastAttempt();
        if (lastAttempt is null)
        {
            return null;
        }

        // Short-circuiting means only the slot named by the marker is cleared.
        if (TryRemoveLastLoginAttempt() || TryRemoveLastSignUpAttempt())
        {
            return lastAttempt;
        }

        return null;
    }

    public LoginAttempted? TakeLoginAttempt()
    {
        var loginAttempt = _lastLoginAttempt;
        if (loginAttempt is null)
        {
            return null;
        }

        // Clears the login slot whichever attempt was set last; the marker falls back to a held
        // sign-up attempt.
        SetLoginAttempt(null!);

        return loginAttempt;
    }

    public bool WasLoginAttempted()
    {
        lock (_lock)
        {
            return _lastLoginAttempt is not null;
        }
    }

    public SignUpAttempted? TakeSignUpAttempt()
    {
        var signUpAttempt = _lastSignUpAttempt;
        if (signUpAttempt is null)
        {
            return null;
        }

        // Clears the sign-up slot whichever attempt was set last, matching the login case.
        SetSignUpAttempt(null!);

        return signUpAttempt;
    }

    private object? GetLastAttempt()
    {
        lock (_lock)
        {
            // A SignUpAttempt marker is only set together with a non-null sign-up slot, which the
            // null-forgiving operator relies on.
            return _lastSet switch
            {
                LastSetAttemptType.LoginAttempt => _lastLoginAttempt,
                LastSetAttemptType.SignUpAttempt => _lastSignUpAttempt!,
                _ => null
            };
        }
    }

    private bool TryRemoveLastLoginAttempt()
    {
        if (_lastSet == LastSetAttemptType.LoginAttempt)
        {
            SetLoginAttempt(null!);
            return true;
        }

        return false;
    }

    private bool TryRemoveLastSignUpAttempt()
    {
        if (_lastSet == LastSetAttemptType.SignUpAttempt)
        {
            SetSignUpAttempt(null!);
            return true;
        }

        return false;
    }

    private enum LastSetAttemptType
    {
        None = 0,
        LoginAttempt = 1,
        SignUpAttempt = 2
    }
}
