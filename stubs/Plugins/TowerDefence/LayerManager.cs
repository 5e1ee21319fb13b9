// Replacement for the tower-defence toolkit's LayerManager: the layer index platforms sit on.
public static class LayerManager
{
	public static int LayerPlatform()
	{
		return 31;
	}
}
