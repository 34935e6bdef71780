/*
 * Wraps an action so that disposing the object runs it, but only on explicit disposal, not on the
 * finalizer path.
 */
using Autofac.Util;
using System;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Ioc
{
    public class DisposableAction(Action action) : Disposable
    {
        private Action Action { get; } = action;

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                Action.Invoke();
            }
        }
    }
}
