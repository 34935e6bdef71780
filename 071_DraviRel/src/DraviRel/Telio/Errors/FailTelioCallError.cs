/*
 * Records a failed native call as its method name, its arguments as strings and the result code
 * stored as enum text.
 */
using System;

namespace DraviRel.Telio.Errors
{
    public class FailTelioCallError
    {
        public string Name;
        public string[] Args;
        public string Result;

        public FailTelioCallError(string name, string[] args, TelioResult result)
        {
            Name = name;
            Args = args;
            Result = result.ToString();
        }

        public TelioResult GetTelioCode()
        {
            // Reverses the ToString in the constructor by parsing the stored text back into the
            // enum.
            return (TelioResult)Enum.Parse(typeof(TelioResult), Result);
        }
    }
}
