// Replacement for NGUI 2.x's UITiledSprite: a sliced sprite drawn tiled (nothing more is kept).
public class UITiledSprite : UISlicedSprite
{
}
