using System.Collections.Generic;
namespace MooseBridaLiaLite {
          /// <summary>
          /// Receives each sent event body and its header lines, as MooseCore.Tracker passes them.
          /// </summary>
          public delegate void SendCallback(IDictionary<string, object> body, string[] headers);
}
