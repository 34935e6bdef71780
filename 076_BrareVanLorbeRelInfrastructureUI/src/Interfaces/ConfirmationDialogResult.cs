namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;

/// <summary>
/// Specifies possible ways to close the confirmation dialog.
/// </summary>
public readonly struct ConfirmationDialogResult
{
    /// <summary>
    /// Result of PositiveButton click. Equals to true.
    /// </summary>
    public static readonly ConfirmationDialogResult Accept = new(true);

    /// <summary>
    /// Result of dialog cancellation. Equals to null.
    /// </summary>
    public static readonly ConfirmationDialogResult Cancel = new();

    /// <summary>
    /// Result of NegativeButton click. Equals to false.
    /// </summary>
    public static readonly ConfirmationDialogResult Decline = new(false);

    /// <summary>
    /// A null result stands for cancellation, as used by Cancel.
    /// </summary>
    public ConfirmationDialogResult(bool? result)
        => Result = result;

    public bool? Result { get; }

    /// <summary>
    /// Lets a result go straight to a bool? consumer.
    /// </summary>
    public static implicit operator bool?(ConfirmationDialogResult confirmationDialogResult)
        => confirmationDialogResult.Result;

    public static implicit operator ConfirmationDialogResult(bool result)
        => new(result);

    public static implicit operator ConfirmationDialogResult(bool? result)
        => new(result);

    /// <summary>
    /// Compares by Result only, so new(true) equals Accept.
    /// </summary>
    public static bool operator ==(ConfirmationDialogResult first, ConfirmationDialogResult second)
        => Equals(first, second);

    public static bool operator !=(ConfirmationDialogResult first, ConfirmationDialogResult second)
        => !Equals(first, second);

    private bool Equals(ConfirmationDialogResult other)
        => Result == other.Result;

    public override bool Equals(object? obj)
    {
        if (obj is null)
        {
            return false;
        }

        // For a struct, this is boxed on each call, so this branch does not decide equality; the
        // type check below does.
        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        return obj.GetType() == GetType() && Equals((ConfirmationDialogResult)obj);
    }

    /// <summary>
    /// Agrees with equality: equal results give equal hashes.
    /// </summary>
    public override int GetHashCode()
        => Result.GetHashCode();
}
