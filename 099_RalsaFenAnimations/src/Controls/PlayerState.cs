/*
 * Enumerates six player states, from Play and Pause to SEEK_TO_END.
 */
namespace RalsaFen.Animations.Controls;

public enum PlayerState
{
    Play,
    Pause,
    Stop,
    Resume,
    IDLE,
    SEEK_TO_END
}
