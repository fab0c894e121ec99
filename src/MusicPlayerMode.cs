/// <summary>
/// The two play modes that the host hands to MusicPlayer: normal or random.
/// </summary>
public enum MusicPlayerMode
{
    NormalPlay,
    RandomPlay
}
