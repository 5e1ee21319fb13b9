// Replacement for NGUI 2.x's UISlicedSprite: a UISprite drawn in nine slices (nothing more is kept).
public class UISlicedSprite : UISprite
{
}
