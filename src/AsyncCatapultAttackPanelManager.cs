/*
 * Runs the catapult raid shown before enemies spawn. It counts catapults from the async game data
 * and shows a popup. On each continue press it either drives a catapult model in along a path or
 * has it fire at a random tower. Each catapult destroys one to MAX_TOWERS_KILLED_PER_CATAPULT
 * towers before it counts as broken. Once every catapult is broken or no towers remain, the next
 * press hides the popup and starts enemy spawning. The coroutines share state through the counters
 * and m_HasCatapultEntered.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class AsyncCatapultAttackPanelManager : MonoBehaviour
{
    #region constants

    /// <summary>
    /// Delay in seconds before each catapult attack is carried out
    /// </summary>
    private const float CATAPULT_BREAK_CHANCE = 0.25f;

    /// <summary>
    /// The maximum number of towers a catapult can destroy
    /// </summary>
    private const int MAX_TOWERS_KILLED_PER_CATAPULT = 3;

    #endregion

    #region public properties

    public GameObject m_Root;
    public GameObject m_Collider;
    public UILabel m_PopupBodyLabel;

    public AsyncLevelCatapult m_AsyncCatapultPrefab;
    private AsyncLevelCatapult m_AsyncCatapultInstance;

    public GameObject m_CatapultProjectilePrefab;
    public GameObject m_TowerDestroyedParticleEffectPrefab;

    public AudioClip m_CatapultAttackAudioClip;
    public AudioClip m_CatapultHitAudioClip;

    public float m_CatapultMoveSpeed = 1.0f;
    public float m_CatapultProjectileSpeed = 1.0f;
    public float m_CatapultProjectileRotationSpeed = 1.0f;
    public float m_CatapultRotationTime = 0.5f;
    public float m_MaxShootRange = 10;
    public float m_MaxShootAngle = 20;
    public float m_TotalDistanceDivider = 4;

    #endregion

    #region private properties

    private GameObject m_CatapultProjectileInstance;

    private int m_TotalCatapultsAttacking;
    private int m_NumCatapultsBroken;

    /// <summary>
    /// Placeholder until ShowPopup draws the first quota; it is drawn again each time a catapult
    /// breaks.
    /// </summary>
    private int m_NumTowersToKillWithThisCatapult = -1;
    /// <summary>
    /// Towers killed by the current catapult; reset to zero when it breaks.
    /// </summary>
    private int m_NumTowersKilledWithThisCatapult;

    /// <summary>
    /// Decides whether a continue press moves the catapult in (false) or fires (true); it is not
    /// reset when a catapult breaks, so one model serves every catapult.
    /// </summary>
    private bool m_HasCatapultEntered;

    private UnitTower m_TowerToBeDestroyed;

    #endregion

    #region properties

    private Dictionary<int, int> ExtraCatapultsAttacking
    {
        // Null when there is no async game data, which Start treats as zero catapults.
        get { return GameLevelAsyncManager.m_AsyncGameData != null ? GameLevelAsyncManager.m_AsyncGameData.m_ExtraCatapultsAttacking : null; }
    }

    #endregion

    #region unity events

    private void Awake()
    {
        // Without async data the popup is hidden at once, before Start runs.
        if (GameLevelAsyncManager.m_AsyncGameData == null)
        {
            HidePopup();
        }
    }

    private IEnumerator Start()
    {
        m_TotalCatapultsAttacking = 0;
        if (ExtraCatapultsAttacking != null)
        {
            foreach (KeyValuePair<int, int> kvp in ExtraCatapultsAttacking)
            {
                // Sums the values over all keys; for example, entries {1:2, 4:1} give 3 catapults,
                // and the keys themselves are not used.
                m_TotalCatapultsAttacking += kvp.Value;
            }
        }

        if (GameLevelAsyncManager.m_AsyncGameData != null && GameLevelAsyncManager.m_AsyncGameData.m_IsViewingEyeInTheSky)
        {
            // Viewing mode suppresses the raid whatever the counts are.
            m_TotalCatapultsAttacking = 0;
        }

        if (m_TotalCatapultsAttacking <= 0)
        {
            HidePopup();
            yield break;
        }
        else
        {
            //wait a few frames so waypoints init
            yield return null;
            yield return null;
            yield return null;
            yield return null;
            yield return null;
            yield return null;
            ShowPopup();
        }
    }

    #endregion

    #region private methods

    private void HidePopup()
    {
        m_Collider.SetActive(false);
        m_Root.SetActive(false);
    }

    private void ShowPopup()
    {
        // Random.Range with ints excludes the upper bound, so the quota is 1, 2 or 3.
        m_NumTowersToKillWithThisCatapult = UnityEngine.Random.Range(1, MAX_TOWERS_KILLED_PER_CATAPULT + 1);
    
		m_Collider.SetActive(true);
		m_Root.SetActive(true);

		string str = I18nManager.GetTranslatedString("ZZZZNewTag13-05-30.CatapultsBeingAttackedPrefix") + " " + m_TotalCatapultsAttacking + " ";
		if (m_TotalCatapultsAttacking == 1)
		{
			str += I18nManager.GetTranslatedString("Catapult");
		}
		else
		{
			str += I18nManager.GetTranslatedString("Catapults");
		}
		str += "!\n";

		if (HasTowersToDestroy())
        {
			str += I18nManager.GetTranslatedString("ZZZZNewTag13-05-30.CatapultsFightTillBreaks");
		}
		else
		{
			str += I18nManager.GetTranslatedString("ZZZZNewTag13-05-30.CatapultsLuckyNoTowers");
		}
		m_PopupBodyLabel.text = str;
    }

    private void ContinueAttackPressed()
    {
        if (HasTowersToDestroy())
        {
            //if all catapults broken hide
			if (m_NumCatapultsBroken >= m_TotalCatapultsAttacking)
			{
				HidePopup();
				UInGUI.StartSpawningEnemies();
				return;
			}

			if (!m_HasCatapultEntered)
			{
				// The first press brings the model in; that coroutine then fires the first shot
				// itself, so later presses go straight to DoCatapultAttack.
				MoveCatapultIntoMap();
			}
			else
			{
				DoCatapultAttack();
			}
        }
        else
        {
            HidePopup();
            UInGUI.StartSpawningEnemies();
        }
    }

    private void MoveCatapultIntoMap()
    {
        m_Root.SetActive(false);
        StartCoroutine(DoMoveCatapultIntoMap());
    }

    private IEnumerator DoMoveCatapultIntoMap()
    {
        GameObject catapultGO = (GameObject)Instantiate(m_AsyncCatapultPrefab.gameObject);
        m_AsyncCatapultInstance = catapultGO.GetComponent<AsyncLevelCatapult>();

        PathTD pathToFollow = GameControl.gameControl.m_AsyncCatapultPath;
        if (pathToFollow == null)
        {
            Debug.LogWarning("No catapult path set for this level! Trying default PathTD");
            pathToFollow = SpawnManager.spawnManager.defaultPath;
        }
        
        if (pathToFollow == null)
        {
            Debug.LogError("Couldnt find a path for the catapult to follow Going to attack anyway without any 3D model!");
            // Marked as entered so later presses skip the move-in and attack directly.
            m_HasCatapultEntered = true;
            DoCatapultAttack();
            yield break;
        }

        m_AsyncCatapultInstance.transform.position = pathToFollow.waypoints[0].position;
        // Only waypoints 0 and 1 are used, so the model travels the straight segment between them.
        m_AsyncCatapultInstance.transform.LookAt(pathToFollow.waypoints[1]);

        Vector3 distanceVector = m_AsyncCatapultInstance.transform.position - pathToFollow.waypoints[1].position;
        // Stops within sqrt(0.1), about 0.32 units, of the second waypoint; each frame moves
        // m_CatapultMoveSpeed times delta time toward it.
        while (distanceVector.sqrMagnitude > 0.1f)
        {
            Vector3 direction = (pathToFollow.waypoints[1].position - m_AsyncCatapultInstance.transform.position);
            direction.Normalize();
            m_AsyncCatapultInstance.transform.position += direction * scrTimeKeeper.Instance.f_deltaTime * m_CatapultMoveSpeed;

            distanceVector = m_AsyncCatapultInstance.transform.position - pathToFollow.waypoints[1].position;

            yield return null;
        }

        m_HasCatapultEntered = true;
        DoCatapultAttack();
    }

    private void DoCatapultAttack()
    {
        StartCoroutine(DoCatapultAttackCoroutine());
    }

    private IEnumerator DoCatapultAttackCoroutine()
    {
        // Hides the popup panel during the shot; OnCatapultAttackComplete shows it again.
        m_Root.SetActive(false);

        //wait a bit so that the user cant immediately tell whether the catapult will break
        yield return new WaitForSeconds(CATAPULT_BREAK_CHANCE);

        List<UnitTower> allPossibleTowers = TowersRemaining();
        if (allPossibleTowers != null && allPossibleTowers.Count > 0)
        {
            int randomIndex = UnityEngine.Random.Range(0, allPossibleTowers.Count);
            // The int upper bound of Range is already exclusive, so the clamp leaves the index
            // unchanged.
            randomIndex = Mathf.Clamp(randomIndex, 0, allPossibleTowers.Count - 1);
            m_TowerToBeDestroyed = allPossibleTowers[randomIndex];
        }

        if (m_TowerToBeDestroyed != null)
        {
            // LookAt yields the target rotation, then the original is restored so the loop can
            // turn the model gradually.
            Quaternion initialRotation = m_AsyncCatapultInstance.transform.rotation;
            m_AsyncCatapultInstance.transform.LookAt(m_TowerToBeDestroyed.transform);
            Quaternion targetRotation = m_AsyncCatapultInstance.transform.rotation;
            m_AsyncCatapultInstance.transform.rotation = initialRotation;

            float rotatingTimeElapsed = 0;
            while (rotatingTimeElapsed < m_CatapultRotationTime)
            {
                // Fraction of m_CatapultRotationTime elapsed; 0.25 s into 0.5 s gives 0.5, halfway
                // between the rotations. The loop exits before the fraction reaches 1.
                float percentComplete = Mathf.Clamp01(rotatingTimeElapsed / m_CatapultRotationTime);
                Quaternion newRotation = Quaternion.Lerp(initialRotation, targetRotation, percentComplete);
                m_AsyncCatapultInstance.transform.rotation = newRotation;

                rotatingTimeElapsed += Time.deltaTime;
                yield return null;
            }

            yield return new WaitForSeconds(0.1f);

            m_AsyncCatapultInstance.PlayShootAnimation();
			NGUITools.PlaySound(m_CatapultAttackAudioClip);

            m_CatapultProjectileInstance = (GameObject)Instantiate(m_CatapultProjectilePrefab);
            m_CatapultProjectileInstance.transform.position = m_AsyncCatapultInstance.m_CatapultLaunchPosition.position;

            Transform catapultProjectileRotator = m_CatapultProjectileInstance.transform.GetChild(0);

			Vector3 targetPos = m_TowerToBeDestroyed.transform.position;
            float randX = -75f;
            float randY = 0f;
            float randZ = 0f;
			m_CatapultProjectileInstance.transform.LookAt(m_TowerToBeDestroyed.transform);
            // The tilt grows with distance up to m_MaxShootRange; with the defaults (range 10,
            // angle 20), a tower 5 units away gives 10 degrees.
            float angle = Mathf.Min(1, Vector3.Distance(m_CatapultProjectileInstance.transform.position, m_TowerToBeDestroyed.transform.position) / m_MaxShootRange) * m_MaxShootAngle;
            // Adds the fixed -75 degree pitch and clamps to [-40, 40]; any non-negative angle
            // therefore gives -40 degrees, pitching the projectile upward before it curves toward
            // the target.
            m_CatapultProjectileInstance.transform.rotation = m_CatapultProjectileInstance.transform.rotation * Quaternion.Euler(Mathf.Clamp(-angle + randX, -40, 40), randY, randZ);
            Vector3 startPos = m_CatapultProjectileInstance.transform.position;
            Quaternion iniRot = m_CatapultProjectileInstance.transform.rotation;

            float totalDistance = Vector3.Distance(targetPos, startPos);
            // Longer shots fly faster: 8 units with divider 4 gives 1 + 8/4 = 3 times
            // m_CatapultProjectileSpeed.
            float speedMultiplier = 1 + totalDistance / m_TotalDistanceDivider;

			Debug.Log("Total distance = [" + totalDistance + "], speed multiplier = [" + speedMultiplier + "].");

            bool hit = false;
            while (!hit)
            {
                float currentDist = Vector3.Distance(m_CatapultProjectileInstance.transform.position, targetPos);
                // Impact counts when the projectile is within 0.25 units of where the tower stood
                // at launch.
                if (currentDist < 0.25 && !hit)
                {
                    hit = true;
                    break;
                }

                float totalDist = Vector3.Distance(startPos, targetPos);
                // Progress runs from 0 at launch toward 1 at the target; the rotation blends from
                // the launch tilt to pointing straight at the target, which produces the arc.
                float invR = (1 - (currentDist / totalDist));

                Quaternion wantedRotation = Quaternion.LookRotation(targetPos - m_CatapultProjectileInstance.transform.position);
                m_CatapultProjectileInstance.transform.rotation = Quaternion.Lerp(iniRot, wantedRotation, invR);
                // The step is capped at the remaining distance so one frame cannot carry the
                // projectile past the target.
                m_CatapultProjectileInstance.transform.Translate(Vector3.forward * Mathf.Min(m_CatapultProjectileSpeed * speedMultiplier * Time.deltaTime, currentDist));

                if (catapultProjectileRotator != null)
                {
                    catapultProjectileRotator.RotateAroundLocal(catapultProjectileRotator.right, m_CatapultProjectileRotationSpeed * Time.deltaTime);
                }

                yield return null;
            }
            
			Destroy(m_CatapultProjectileInstance);

			GameObject particleGO = (GameObject)Instantiate(m_TowerDestroyedParticleEffectPrefab);
			particleGO.transform.position = targetPos;
			NGUITools.PlaySound(m_CatapultHitAudioClip);

            // The tower is destroyed only after the projectile arrives, so it stays visible during
            // the flight.
            DestroyTower();
        }
        
        // The 2 s pause runs whether or not a tower was targeted.
        yield return new WaitForSeconds(2.0f);
        OnCatapultAttackComplete();
    }

    private void DestroyTower()
    {
        m_TowerToBeDestroyed.DestroyTowerFromAsyncCatapultAttack();
        TowersRemaining().Remove(m_TowerToBeDestroyed);
        // This kill counts toward the current catapult's quota, which OnCatapultAttackComplete
        // checks.
        m_NumTowersKilledWithThisCatapult++;
    }

    private void OnCatapultAttackComplete()
    {
        //check whether this catapult broke yet
        bool isCatapultBroken = false;
        // With quota 2, the first kill leaves the catapult working and the second breaks it; the
        // next catapult then gets a fresh quota of 1 to 3.
        if (m_NumTowersKilledWithThisCatapult >= m_NumTowersToKillWithThisCatapult)
        {
            isCatapultBroken = true;
        }

        if (isCatapultBroken)
        {
            m_NumCatapultsBroken++;
            m_NumTowersKilledWithThisCatapult = 0;

            m_NumTowersToKillWithThisCatapult = UnityEngine.Random.Range(1, MAX_TOWERS_KILLED_PER_CATAPULT + 1);
        }

        m_Root.SetActive(true);

        // When all catapults are broken, the model is removed and the safe message is shown; the
        // next press hits the check in ContinueAttackPressed and starts spawning.
        if (m_NumCatapultsBroken >= m_TotalCatapultsAttacking)
        {
            Destroy(m_AsyncCatapultInstance.gameObject);
            m_PopupBodyLabel.text = I18nManager.GetTranslatedString("ZZZZNewTag13-05-30.CatapultsSafeForNow");
        }
        else
        {
            if (HasTowersToDestroy())
            {
                if (isCatapultBroken)
                {
                    // For example, with 3 attacking and 1 broken, the text reads prefix, 1,
                    // middle, 2, suffix.
                    m_PopupBodyLabel.text = I18nManager.GetTranslatedString("ZZZZNewTag13-05-30.CatapultsBrokenPrefix") + " " + m_NumCatapultsBroken +
                                           " " + I18nManager.GetTranslatedString("ZZZZNewTag13-05-30.CatapultsBrokenMiddle") + " " + 
                                           (m_TotalCatapultsAttacking - m_NumCatapultsBroken) + " " + I18nManager.GetTranslatedString("ZZZZNewTag13-05-30.CatapultsBrokenSuffix") + "!";
                }
                else
                {
                    m_PopupBodyLabel.text = I18nManager.GetTranslatedString("ZZZZNewTag13-05-30.CatapultsAnotherHit");
                }
            }
            else
            {
                // When no towers are left, the model is removed; the next press takes the
                // no-towers branch and starts spawning.
                Destroy(m_AsyncCatapultInstance.gameObject);
                m_PopupBodyLabel.text = I18nManager.GetTranslatedString("ZZZZNewTag13-05-30.CatapultsAllTowersLost");
            }
        }
    }

    private List<UnitTower> TowersRemaining()
    {
        // Without a BuildManager a new empty list is returned, so HasTowersToDestroy reports
        // false.
        return BuildManager.buildManager != null ? BuildManager.buildManager.AsyncUnitTowersBuilt : new List<UnitTower>();
    }

    private int NumTowersRemaining()
    {
        return TowersRemaining().Count;
    }

    private bool HasTowersToDestroy()
    {
        return NumTowersRemaining() > 0;
    }

    #endregion
}
