/*
 * Names the kind of control that the click, hover and show UI events report as item_type. Through
 * the converter attribute each member is written as its EnumMember string rather than as a number,
 * so CheckBox goes out as "check_box" and TabOrScreen as "tab_or_screen". Multi-word members take
 * an underscore between the words.
 */
using System.Net.Http;
using System.Text.Json;
namespace MooseBridaLiaLite {
          [System.Text.Json.Serialization.JsonConverter(typeof(System.Text.Json.Serialization.JsonStringEnumMemberConverter))]
          public enum BridaLiaLiteUserInterfaceItemType
          {
              [System.Runtime.Serialization.EnumMember(Value = @"button")]
              Button,
              [System.Runtime.Serialization.EnumMember(Value = @"check_box")]
              CheckBox,
              [System.Runtime.Serialization.EnumMember(Value = @"dropdown")]
              Dropdown,
              [System.Runtime.Serialization.EnumMember(Value = @"hyperlink")]
              Hyperlink,
              [System.Runtime.Serialization.EnumMember(Value = @"radio_button")]
              RadioButton,
              [System.Runtime.Serialization.EnumMember(Value = @"slider")]
              Slider,
              [System.Runtime.Serialization.EnumMember(Value = @"switch")]
              Switch,
              [System.Runtime.Serialization.EnumMember(Value = @"tab_or_screen")]
              TabOrScreen,
              [System.Runtime.Serialization.EnumMember(Value = @"text_box")]
              TextBox,
          };
}
