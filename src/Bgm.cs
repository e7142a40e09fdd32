/// <summary>
/// Background music modes: none, same, play, or custom.
/// </summary>
public enum Bgm
{
	NONE,
	SAME,
	PLAY,
	CUSTOM
}
