/// <summary> The editor window a dialogue interface method or action opens for its parameter. </summary>
public enum CustomWindows
{
	NONE,
	CHAR_PICKER,
}
