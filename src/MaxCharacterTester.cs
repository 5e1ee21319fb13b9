using UnityEngine;

public class MaxCharacterTester : MonoBehaviour
{
	public int gridWidth = 5;
	
	public int gridHeight = 5;
	
	public bool combineOn = true;
	
	public GameObjectPoolManager[] pools;
	
	public SkinnedMeshCombiner combiner;
	
	public UILabel modeLabel;
	
	public bool swapModes;
	
	private static bool _combineOn = false;

	// Awake is called when the script instance is being loaded.
	void Awake()
	{
	}

	// Start is called just before any of the Update methods is called the first time.
	void Start()
	{
		if(_combineOn)
		{
			combiner.CombineMeshes();
			modeLabel.text = "Combining";
		}
		else
		{
			modeLabel.text = "Full";
		}
		
		float yOffset = 0.0f;
		foreach(GameObjectPoolManager pool in pools)
		{
			for(int freeCount = pool.numFreeObjects, i = 0; i < freeCount; i++)
			{
				GameObject go = pool.GetFreeGameObject();
				
				go.transform.Translate(i%gridWidth * 1.0f, yOffset, i/gridWidth);
				
				go.SetActiveRecursively(true);
				
				Animation anim = go.GetComponentInChildren<Animation>();
			
				anim[anim.clip.name].time = Random.value;
				anim.Play();
			}

			yOffset += 1.5f;
		}
	}

	// Update is called every frame, if the MonoBehaviour is enabled.
	void Update()
	{
		if (swapModes && Input.GetMouseButtonDown(0))
		{
			_combineOn = !_combineOn;
			
			Application.LoadLevel(Application.loadedLevelName);
		}
	}
}
