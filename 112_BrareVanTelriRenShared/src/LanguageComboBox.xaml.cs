#nullable disable
using System.Windows;
using System.Windows.Controls;

namespace BrareVan.TelriRen.Shared;

public partial class LanguageComboBox : ResourceDictionary
{

}
