/*
 * Shows up to two decal-like splat objects with a random texture and random spin, then can shrink
 * or fade them out and reset them. Start caches each splat's scale, color and material and hides
 * the splat. DoSplatter shows the splats and arms fadeTicker from fadeDelay. Update counts the
 * ticker down, scales or fades the splats during its last second, then calls Init to restore the
 * cached state, destroying the object if destroyOnDeath is set.
 */
using UnityEngine;


/// <summary>
/// scrGroundSplatter.cs
/// Script to mimic Decals
/// Simply implement this class to any gameobject that need to work like a decal
/// </summary>
public class scrGroundSplatter : MonoBehaviour 
{

	
	public GameObject splat1;
	public GameObject splat2;
	public Texture2D[] tex1;
	public Texture2D[] tex2;
	public float fadeDelay = -1;
	public bool destroyOnDeath;
	public bool scaleInstead;
	
	protected Vector3 scale1;
	protected Vector3 scale2;
	protected Color color1;
	protected Color color2;
	protected Material mat1;
	protected Material mat2;
	protected float fadeTicker;
	protected bool ready;
	
	protected scrTimeKeeper sTK;
	
	void Start()
	{
		if (!ready)
		{	
			if (splat1 != null)
			{ 
				// Scale mode uses the shared material, so texture changes in DoSplatter apply to
				// the shared material; otherwise renderer.material gives this renderer its own
				// material, whose alpha can be faded.
				if (scaleInstead)
				{
					scale1 = splat1.transform.localScale;
					color1 = splat1.renderer.sharedMaterial.color;
					mat1 = splat1.renderer.sharedMaterial;
				}
				else
				{
					color1 = splat1.renderer.material.color;
					mat1 = splat1.renderer.material;
				}
				
				splat1.SetActive(false);
			}
			
			if (splat2 != null)
			{ 
				if (scaleInstead)
				{
					scale2 = splat2.transform.localScale;
					color2 = splat2.renderer.sharedMaterial.color;
					mat2 = splat2.renderer.sharedMaterial;
				}
				else
				{
					color2 = splat2.renderer.material.color;
					mat2 = splat2.renderer.material;
				}
				
				splat2.SetActive(false);
			}
			
			if (sTK == null) sTK = scrTimeKeeper.Instance;
			fadeTicker = 0f;
			ready = true;
		}
	}
	
	void Update()
	{
		// Zero means idle: Start and Init both set it to zero, so a fadeDelay of zero or less
		// never starts a fade.
		if (fadeTicker != 0f)
		{ 
			fadeTicker -= sTK.f_deltaTime;
			if (fadeTicker < 0f)
			{ 						
				fadeTicker = 0f;
				
				Init();
				
				if (destroyOnDeath) 
					GameObject.Destroy(this.gameObject);
				else 
					return;
			}
			else if (fadeTicker < 1f)
			{
				// During the final second the ticker serves as a 0–1 factor; for example, 0.25
				// left gives a quarter of the cached scale or alpha.
				if (splat1 != null)
				{
					if (scaleInstead)
					{
						splat1.transform.localScale = scale1 * fadeTicker;
					}
					else
					{
						Color splatterColor = color1;
						splatterColor.a *= fadeTicker;
						mat1.color = splatterColor;
					}
				}
				
				if (splat2 != null)
				{
					if (scaleInstead)
					{
						splat2.transform.localScale = scale2 * fadeTicker;
					}
					else
					{
						Color splatterColor = color2;
						splatterColor.a *= fadeTicker;
						mat2.color = splatterColor;
					}
				}
			}
		} 
	}
	
	public void Init()
	{
		if (splat1 != null)
		{
			splat1.SetActive(false);
			if (scaleInstead) splat1.transform.localScale = scale1;
			if (mat1 != null) mat1.color = color1;
		}
		
		if (splat2 != null)
		{
			splat2.SetActive(false);
			if (scaleInstead) splat2.transform.localScale = scale2;
			if (mat2 != null) mat2.color = color2;
		}
		
		fadeTicker = 0f;
	}
	
	
	public void DoSplatter()
	{
		// Sets up the cached materials if this runs before Start.
		if (!ready) Start();  // just to be safe
		
		if (tex1.Length > 0)
		{
			splat1.SetActive(true);
			// Subtracting a tiny amount keeps the index below Length when Random.value is 1; for
			// example, with 3 textures, floor(2.9997) = 2.
			mat1.mainTexture = tex1[Mathf.FloorToInt(Random.value * (tex1.Length - .0001f))];
			splat1.transform.Rotate(0f, Random.value * 360f, 0f);
		}
		
		if (tex2.Length > 0)
		{ 
			splat2.SetActive(true);
			mat2.mainTexture = tex2[Mathf.FloorToInt(Random.value * (tex2.Length - .0001f))];
			splat2.transform.Rotate(0f, Random.value * 360f, 0f);
		}
		
		if (fadeDelay > 0f)
		{
			fadeTicker = fadeDelay;
		}
	}
	
	
	
}
