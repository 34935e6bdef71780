using System;
using System.IO;
using System.Text.Json;
using System.Windows;

namespace LorbeRel.Application.Lifetime;

/// <summary>
/// Puts the main window back where the user left it: the placement is read when tracking starts and
/// written whenever the window closes, to a file in the user's app data.
/// </summary>
public class WindowPlacementTracker
{
    private readonly string _path = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LorbeRel", "window-placement.json");

    public record Placement(double Left, double Top, double Width, double Height, bool Maximized);

    public void StartTracking(Window window)
    {
        if (Read() is { } placement)
        {
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            (window.Left, window.Top, window.Width, window.Height) = (placement.Left, placement.Top, placement.Width, placement.Height);
            if (placement.Maximized)
            {
                window.WindowState = WindowState.Maximized;
            }
        }

        window.Closing += (_, _) => Write(new Placement(window.RestoreBounds.Left, window.RestoreBounds.Top,
            window.RestoreBounds.Width, window.RestoreBounds.Height, window.WindowState == WindowState.Maximized));
    }

    private Placement? Read()
    {
        try
        {
            return File.Exists(_path) ? JsonSerializer.Deserialize<Placement>(File.ReadAllText(_path)) : null;
        }
        catch (Exception e) when (e is IOException or JsonException or UnauthorizedAccessException)
        {
            return null;
        }
    }

    private void Write(Placement placement)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(_path)!);
        File.WriteAllText(_path, JsonSerializer.Serialize(placement));
    }
}
