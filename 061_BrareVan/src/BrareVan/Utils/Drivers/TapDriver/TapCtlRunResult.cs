/*
 * Exit code and captured stderr of one tool run; Success means the exit code was 0.
 */
namespace BrareVan.Utils.Drivers.TapDriver;

public class TapCtlRunResult
{
    public bool Success => this.ExitCode == 0;

    public int ExitCode { get; set; }

    public string ErrorOutput { get; set; }
}
