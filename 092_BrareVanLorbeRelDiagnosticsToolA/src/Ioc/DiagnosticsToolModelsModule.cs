/*
 * Registers the tool's view models and views with Autofac, each as its own concrete type. Every
 * view model and most views become single instances kept for the container's lifetime. Two popup
 * views instead produce a fresh instance on each resolve.
 */
using Autofac;
using BrareVan.LorbeRel.DiagnosticsTool.Application.ViewModels;
using BrareVan.LorbeRel.DiagnosticsTool.Application.Views;
using System;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Ioc
{
    public class DiagnosticsToolModelsModule : Autofac.Module
    {
        /// <inheritdoc />
        protected override void Load(ContainerBuilder builder)
        {
            RegisterSingletons(builder,
                typeof(DiagnosticsViewModel),
                typeof(AppResetViewModel),
                typeof(NetworkResetViewModel),
                typeof(LogViewModel),
                typeof(ShellViewModel),
                typeof(DnsToggleViewModel),
                typeof(VisualCppRuntimePopupViewModel),
                typeof(DisableAuditPolicyViewModel),
                typeof(DiagnosticsWarningViewModel),
                typeof(EnableAuditPolicyViewModel),
                typeof(KillSwitchResetViewModel));

            RegisterViews(builder);
        }

        private static void RegisterViews(ContainerBuilder builder)
        {
            // ReportSentPopupView is registered again below as a single instance, and Autofac uses
            // the last registration, so it resolves as one shared view while the other two give a
            // new view per resolve.
            builder.RegisterType<DiagnosticsWarningView>();
            builder.RegisterType<ReportSentPopupView>();
            builder.RegisterType<UploadToEvriLixPopupView>();

            RegisterSingletons(builder,
                typeof(DiagnosticsView),
                typeof(AppResetView),
                typeof(NetworkResetView),
                typeof(EnableAuditPolicyView),
                typeof(DisableAuditPolicyView),
                typeof(LogView),
                typeof(ShellView),
                typeof(VisualCppRuntimePopupView),
                typeof(ReportSentPopupView),
                typeof(DnsToggleView),
                typeof(KillSwitchResetView));
        }

        /// <summary>
        /// An empty type list registers nothing; a type listed twice gets two registrations, and
        /// the later one wins.
        /// </summary>
        private static void RegisterSingletons(ContainerBuilder builder, params Type[] types)
        {
            foreach (var type in types)
            {
                builder.RegisterType(type).SingleInstance();
            }
        }
    }
}
