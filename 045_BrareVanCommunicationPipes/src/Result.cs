/*
 * Holds either a value or an error, depending on which factory or implicit conversion built it,
 * and _isOk records which side is set. Every accessor branches on _isOk and calls only the
 * delegate for the side that is present, so the other field, left at default, is never read.
 */
namespace BrareVan.Communication.Pipes;
// it is expected that Error is always a class. it will be null when Result is created with a value.
public readonly struct Result<Value, Error>
{
    private readonly Error _error;
    private readonly Value _value;
    /// <summary>
    /// This is false for default(Result), so an uninitialized struct behaves as an error that holds
    /// default(Error).
    /// </summary>
    private readonly bool _isOk;
    private Result(Value value)
    {
        _error = default!;
        _isOk = true;
        _value = value;
    }
    private Result(Error error)
    {
        _value = default!;
        _isOk = false;
        _error = error;
    }


    public static Result<Value, Error> FromError(Error error) => new(error);
    public static Result<Value, Error> FromValue(Value value) => new(value);

    public Value GetValue(Func<Error, Exception> toException)
    {
        if (!_isOk)
        {
            throw toException(_error);
        }
        return _value;
    }

    public Value GetValueOr(Func<Error, Value> tryRecover) => _isOk ? _value : tryRecover(_error);
    public R GetValueAs<R>(Func<Value, R> transform, Func<Error, R> tryRecover) => _isOk ? transform(_value) : tryRecover(_error);

    public Result<ValOther, ErrOther> Select<ValOther, ErrOther>(Func<Value, Result<ValOther, ErrOther>> mapValue, Func<Error, Result<ValOther, ErrOther>> mapError) => _isOk ? mapValue(_value) : mapError(_error);
    /// <summary>
    /// Swaps the two sides: a value becomes the error of the flipped type, and an error becomes its
    /// value.
    /// </summary>
    public Result<Error, Value> Flip() => _isOk ? Result<Error, Value>.FromError(_value) : Result<Error, Value>.FromValue(_error);
    public ErrOther SelectFlipError<ErrOther>(Func<Error, ErrOther> mapError, Func<Value, ErrOther> tryRecover) => _isOk ? tryRecover(_value) : mapError(_error);
    /// <summary>
    /// The value side reaches the new result type through its implicit Value conversion, and the
    /// error side through its implicit Error conversion.
    /// </summary>
    public Result<Value, ErrOther> SelectError<ErrOther>(Func<Error, ErrOther> mapError) => _isOk ? _value : mapError(_error);
    public Result<ValOther, Error> SelectValue<ValOther>(Func<Value, Result<ValOther, Error>> mapValue) => _isOk ? mapValue(_value) : _error;
    /// <summary>
    /// Returns false for an error without ever calling peek.
    /// </summary>
    public bool IsValueFit(Func<Value, bool> peek) => _isOk && peek(_value);
    public bool IsErrorFit(Func<Error, bool> peek) => !_isOk && peek(_error);
    public bool IsValue() => _isOk;

    public static implicit operator Result<Value, Error>(Value value) => new(value);
    public static implicit operator Result<Value, Error>(Error err) => new(err);
}
