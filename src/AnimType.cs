/// <summary>
/// Animation directions: show or hide, each also with a back variant.
/// </summary>
public enum AnimType
{
	NO_ANIM,
	SHOW,
	SHOW_BACK,
	HIDE,
	HIDE_BACK
}
