/// <summary>
/// States of play: first hoop, resumed, paused and slow motion.
/// </summary>
public enum EGameState
{
    FirstHoop,
    Resume,
    Pause,
    SlowMotion
}
