/*
 * Groups the Unity inspector references for one multiplayer zone's 3D view: wandering sheep and
 * lizard units, the zone display, building roots with their effects, and collection displays. It
 * has no methods.
 */
using UnityEngine;

public class MultiplayerZone3DAssets : MonoBehaviour {

	// Movement stuff
	public AsyncUnitWanderer m_SheepUnitWanderer;
	public AsyncUnitWanderer m_LizardUnitWanderer;

	// Display of your zone
	public MeshRenderer m_ZoneCircleMeshRenderer;
	public GameObject m_3DKnight;
	public GameObject m_RequiresDefendingGameObjectParent;
	public GameObject m_HasGoldMineRoot;
	public GameObject m_HasBarracksRoot;
	/// <summary>
	/// Arrays, so several particle systems can be assigned per building.
	/// </summary>
	public ParticleSystem[] m_GoldMineBuiltParticles;
	public ParticleSystem[] m_BarracksBuiltParticles;
	public GoldCollectionDisplay m_GoldCollectionDisplay;
	public KnightTrainedCollectionDisplay m_KnightTrainedCollectionDisplay;
	public DirigibleDisplay m_DirigibleDisplay;
}
