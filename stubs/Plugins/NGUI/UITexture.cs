// Replacement for NGUI 2.x's UITexture: a widget showing the texture it is given.
public class UITexture : UIWidget
{
}
