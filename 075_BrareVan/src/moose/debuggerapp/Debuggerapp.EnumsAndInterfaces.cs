/*
 * Declares the status and error enums and the two callback interfaces that DebuggerInit
 * implements, so the native init reports its outcome through PostInit and later failures through
 * OnError.
 */
namespace moose.debuggerapp

{
using System;

// Public interface members begin here.


public

enum DebuggerappOptBool {
    True,
    False,
    None
}
public 

interface InitCallback {
    void PostInit(InitResult initResult,  int errCode,  string errMsg) ;
}
public 

enum InitResult {
    OkAlreadyStarted,
    OkEmptyContext,
    OkExistingContext,
    ErrSqLite,
    ErrInternal
}
public 

interface ErrorListener {
    void OnError(TrackerError error,  uint level,  int code,  string msg) ;
}
public 

enum TrackerError {
    SqLiteError,
    Internal,
    Send
}


internal interface CallStatusErrorHandler<E> where E: Exception {
    E Lift(RustBuffer error_buf);
}


}
