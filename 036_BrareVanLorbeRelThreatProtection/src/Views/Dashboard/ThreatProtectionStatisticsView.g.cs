#pragma warning disable CS1591

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Dashboard {
    
    
    /// <summary>
    /// ThreatProtectionStatisticsView
    /// </summary>
    public partial class ThreatProtectionStatisticsView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "10.0.14.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/BrareVan.LorbeRel.ThreatProtection.UI;V8.17.2.0;component/views/dashboard/threa" +
                    "tprotectionstatisticsview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Views\Dashboard\ThreatProtectionStatisticsView.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "10.0.14.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            _contentLoaded = true;
        }
    }
}

#pragma warning restore CS1591
