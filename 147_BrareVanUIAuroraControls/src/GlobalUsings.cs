// The WPF namespaces that TopBar, PopoverToolTip, MarkdownTextBlock and Window use without importing them.
global using System.Windows;
global using System.Windows.Controls;
global using System.Windows.Input;
global using System.Windows.Media;
global using System.Windows.Automation.Peers;
