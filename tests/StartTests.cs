using UnityEngine;
using Xunit;

public class StartTests
{
	public StartTests()
	{
		EngineHost.Reset();
		EngineHost.Quiet = true;
	}

	[Fact]
	public void S6_QualityLevelAndQualityDrivenObjects()
	{
		Assert.Equal(JALVIBEXQualityLevel.Low, JALVIBEXQuality.CurrentQualityLevel);
		scrQualitySelector selector = Make.Object<scrQualitySelector>("Quality", q => q.low = QualityLevel.Fastest);
		EngineHost.Step();
		Assert.Equal(QualityLevel.Fastest, QualitySettings.currentLevel);

		DisableGameObjectQuality hidden = Make.Object<DisableGameObjectQuality>("HiddenOnLow", d => d.m_HideOnLow = true);
		DisableGameObjectQuality kept = Make.Object<DisableGameObjectQuality>("HiddenOnHigh", d => d.m_HideOnHigh = true);
		Assert.False(hidden.gameObject.activeSelf);
		Assert.True(kept.gameObject.activeSelf);

		scrGameObjectRemover removed = Make.Object<scrGameObjectRemover>("Removed");
		Assert.True(removed == null);

		jalvibexBuildHelper.m_Defines.Add("OGL2");
		DisableGameObjectForDefine forDefine = Make.Object<DisableGameObjectForDefine>("ForDefine", d => d.m_DefinesToDisableOn = new string[] { "OGL2" });
		jalvibexBuildHelper.m_Defines.Clear();
		Assert.False(forDefine.gameObject.activeSelf);

		JALVIBEXQuality.CurrentQualityLevel = JALVIBEXQualityLevel.High;
		Assert.True(JALVIBEXQuality.IsGraphicsChangeInProgress());
		JALVIBEXQuality.ApplySettings(false);
		Assert.Equal(QualityLevel.Fastest, QualitySettings.currentLevel);
		Assert.True(Make.Object<scrGameObjectRemover>("KeptOnHigh") != null);
	}

	[Fact]
	public void S7_LayoutHelpers()
	{
		GameObject target = new GameObject("Target");
		FollowTransformWithOffset follower = Make.Object<FollowTransformWithOffset>("Follower", f =>
		{
			f.transform.position = new Vector3(1, 2, 3);
			f.m_TargetTransform = target.transform;
		});
		target.transform.position = new Vector3(10, 0, 0);
		EngineHost.Step();
		Assert.Equal(new Vector3(11, 2, 3), follower.transform.position);

		GameObject mirrored = new GameObject("Mirrored");
		CopyActive copy = Make.Object<CopyActive>("Copy", c => c.m_Target = mirrored);
		copy.gameObject.SetActive(false);
		Assert.False(mirrored.activeSelf);
		copy.gameObject.SetActive(true);
		Assert.True(mirrored.activeSelf);

		GameObject left = new GameObject("Left");
		left.transform.position = new Vector3(-5, 0, 0);
		Make.Object<scrAspectRatio>("Aspect", a =>
		{
			a.objectsToOffset = new GameObject[] { left };
			a.objectsToScale = new GameObject[0];
			a.camPosOffset = new Camera[0];
			a.camFovOffset = new Camera[0];
			a.resOverride = true;
			a.widthOverride = 4;
			a.heightOverride = 3;
		});
		EngineHost.Step();
		Assert.Equal(-5 + 2.75f, left.transform.position.x, 3);

		Transform parent = new GameObject("NewParent").transform;
		parent.position = new Vector3(0, 7, 0);
		ChangeParentOnStart child = Make.Object<ChangeParentOnStart>("Child", c => c.m_NewParent = parent);
		EngineHost.Step();
		Assert.Same(parent, child.transform.parent);
		Assert.Equal(new Vector3(0, 7, 0), child.transform.position);
	}

	[Fact]
	public void S8_DestroyAfterPlayingParticleSystem()
	{
		GameObject effect = new GameObject("Effect");
		effect.SetActive(false);
		ParticleSystem particles = effect.AddComponent<ParticleSystem>();
		particles.duration = 1.0f;
		particles.loop = false;
		effect.AddComponent<DestroyAfterPlayingParticleSystem>().m_ParticleSystem = particles;
		effect.SetActive(true);
		EngineHost.RunSeconds(0.5f);
		Assert.True(effect != null);
		EngineHost.RunSeconds(1.0f);
		Assert.True(effect == null);
	}
}
