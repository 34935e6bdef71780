/*
 * Declares logging of messages at a TelioLogLevel, with a settable level.
 */
namespace DraviRel.Telio.Common
{
    public interface ITelioLogging
    {
        void Log(TelioLogLevel logLevel, string message);

        TelioLogLevel LogLevel { get; set; }
    }
}
