using UnityEngine;

/// <summary>
/// A way of handling a dialogue box with NGUI 3+.
/// Borrowed ideas from http://forum.unity3d.com/threads/example-dynamically-create-a-dialogue-box-with-a-speech-tail.231056/#post-1597746
/// </summary>
[ExecuteInEditMode]
public class UIDialogueBoxOptimised : MonoBehaviour
{
	/// <summary>
	/// Our widget
	/// </summary>
	public UITiledSprite m_LeftBorder, m_RightBorder, m_TopBorder, m_BottomBorder;

	/// <summary>
	/// The widget corners that will always be simple sprites.
	/// </summary>
	public UISprite m_TopLeftCorner, m_TopRightCorner, m_BottomRightCorner, m_BottomLeftCorner;

	/// <summary>
	/// The dialogue box's background.
	/// </summary>
	public UISprite m_BoxBackground;

	/// <summary>
	/// The dialogue box scale.
	/// </summary>
	public Vector2 m_DialogueBoxScale = new Vector2(250, 250);
	
	/// <summary>
	/// The distance between how far the borders are offset from the background border.
	/// </summary>
	public float m_BorderOffset = 48.0f;

	/// <summary>
	/// The distance that the corners are offset from the borders.
	/// </summary>
	public float m_CornerOffset;

	/// <summary>
	/// On level load, update the box layout.
	/// </summary>
	private void Awake()
	{
		UpdateDialogueBoxLayout();
	}

	/// <summary>
	/// Called once per frame if the script is enabled.
	/// This way, we can always use our dialogue box to check its progress in-editor.
	/// </summary>
	void Update()
	{
		if(!Application.isPlaying)
		{
			m_DialogueBoxScale.x *= transform.localScale.x;
			m_DialogueBoxScale.y *= transform.localScale.y;
			
			transform.localScale = Vector3.one;
			UpdateDialogueBoxLayout();
		}
		else
		{
			if(!m_UpdateInEditorWhileRunning)
			{
				return;
			}

			UpdateDialogueBoxLayout();
		}
	}

	/// <summary>
	/// Determines whether we should update the dialogue box in editor while running. Useful for debugging.
	/// </summary>
	public bool m_UpdateInEditorWhileRunning;

	/// <summary>
	/// Updates the dialogue box layout.
	/// </summary>
	public void UpdateDialogueBoxLayout()
	{
		// Don't bother if we're missing any important references.
		if( m_LeftBorder == null ||
			m_RightBorder == null ||
			m_TopBorder == null ||
			m_BottomBorder == null ||
			m_TopLeftCorner == null ||
			m_TopRightCorner == null ||
			m_BottomRightCorner == null ||
			m_BottomLeftCorner == null ||
			m_BoxBackground == null)
		{
			return;
		}
		
		// Get the size of this asset.
		Texture2D t2d = m_BottomBorder.mainTexture as Texture2D;

		// Derive the width and height of a pixel here for the following calculations.
		float width = Mathf.Abs(m_BottomBorder.outerUV.width * t2d.width);
		float height = Mathf.Abs(m_BottomBorder.outerUV.height * t2d.height);
		
		// World scales. no more pixel perfect shenanigans.
		float sideBorderScaleX = m_DialogueBoxScale.y - m_BorderOffset;
		float topAndBottomBorderScaleX = m_DialogueBoxScale.x - m_BorderOffset;
		
		m_LeftBorder.transform.localScale = new Vector3(sideBorderScaleX, height, 1);
		m_RightBorder.transform.localScale = new Vector3(sideBorderScaleX, height, 1);
		m_TopBorder.transform.localScale = new Vector3(topAndBottomBorderScaleX, height, 1);
		m_BottomBorder.transform.localScale = new Vector3(topAndBottomBorderScaleX, height, 1);
		
		m_LeftBorder.transform.eulerAngles = new Vector3(0.0f, 0.0f, 90.0f);
		m_BottomBorder.transform.eulerAngles = new Vector3(0.0f, 0.0f, 180.0f);
		m_RightBorder.transform.eulerAngles = new Vector3(0.0f, 0.0f, 270.0f);
		
		// Extents based on scale.
		float halfWidth = m_DialogueBoxScale.x / 2.0f;
		float halfHeight = m_DialogueBoxScale.y / 2.0f;
		
		m_LeftBorder.transform.localPosition = new Vector3(-halfWidth, 0.0f, 0.0f);
		m_RightBorder.transform.localPosition = new Vector3(halfWidth, 0.0f, 0.0f);
		m_TopBorder.transform.localPosition = new Vector3(0.0f, halfHeight, 0.0f);
		m_BottomBorder.transform.localPosition = new Vector3(0.0f, -halfHeight, 0.0f);
		
		float cornerOriginX = m_DialogueBoxScale.x / 2.0f + m_CornerOffset;
		float cornerOriginY = m_DialogueBoxScale.y / 2.0f + m_CornerOffset;
		
		m_TopLeftCorner.transform.localPosition = new Vector3(-cornerOriginX, cornerOriginY, 0.0f);
		m_TopRightCorner.transform.localPosition = new Vector3(cornerOriginX, cornerOriginY, 0.0f);
		m_BottomRightCorner.transform.localPosition = new Vector3(cornerOriginX, -cornerOriginY, 0.0f);
		m_BottomLeftCorner.transform.localPosition = new Vector3(-cornerOriginX, -cornerOriginY, 0.0f);
		
		m_BottomLeftCorner.transform.eulerAngles = new Vector3(0.0f, 0.0f, 90.0f);
		m_BottomRightCorner.transform.eulerAngles = new Vector3(0.0f, 0.0f, 180.0f);
		m_TopRightCorner.transform.eulerAngles = new Vector3(0.0f, 0.0f, 270.0f);
		
		// Scale the box background properly and center it.
		m_BoxBackground.transform.localScale = new Vector3(m_DialogueBoxScale.x, m_DialogueBoxScale.y, 1);		
		m_BoxBackground.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Simple SetAll method.
	/// </summary>
	/// <param name="a_Color"></param>
	public void SetAllColor(Color a_Color)
	{
		m_LeftBorder.color = a_Color;
		m_RightBorder.color = a_Color;
		m_TopBorder.color = a_Color;
		m_BottomBorder.color = a_Color;
	
		m_TopLeftCorner.color = a_Color;
		m_TopRightCorner.color = a_Color;
		m_BottomLeftCorner.color = a_Color;
		m_BottomRightCorner.color = a_Color;

		m_BoxBackground.color = a_Color;
	}
}
