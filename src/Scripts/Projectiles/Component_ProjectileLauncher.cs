using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shoots the projectile named by ProjectileID from where it sits (a child at the projectile's origin under a
/// DrawnObject that shoots) at the targets it is given. While it has a target it chambers a shot (a random time in the
/// definition's range), fires the shot's bullets (multishot delay apart), reloads, and chambers again. Each projectile
/// flies to its target and does the definition's damage when it hits.
/// </summary>
public class Component_ProjectileLauncher : MonoBehaviour
{
	private const float k_projectileZPush = 0.1f;		// projectiles are drawn just in front of their shooter

	public string ProjectileID = string.Empty;

	private DrawnObject m_owner;
	private ProjectileDefinition m_definition;
	private List<DrawnObject> m_targets = new List<DrawnObject>();
	private List<KeyValuePair<GameObject, DrawnObject>> m_projectilesInFlight = new List<KeyValuePair<GameObject, DrawnObject>>();

	private bool m_chambering = false;
	private Timer m_chamberTimer = new Timer();
	private Timer m_reloadTimer = new Timer();
	private Timer m_multishotTimer = new Timer();
	private int m_bulletsLeftInShot = 0;
	private int m_chamberLoopID = -1;

	public void Init(DrawnObject owner)
	{
		m_owner = owner;
		m_definition = ProjectileDefinition.TryGetDef(ProjectileID);
	}

	public void StartShootingAt(DrawnObject target)
	{
		if (!m_targets.Contains(target))
		{
			m_targets.Add(target);
		}
	}

	/// <summary>
	/// No more shots at this target (projectiles already flying still hit it).
	/// </summary>
	public void StopShootingAt(DrawnObject target)
	{
		m_targets.Remove(target);
		if (m_targets.Count == 0)
		{
			StopCurrentShot();
		}
	}

	/// <summary>
	/// No more shots at anything, and projectiles in flight vanish (the shooter is going).
	/// </summary>
	public void StopShooting()
	{
		m_targets.Clear();
		StopCurrentShot();

		foreach (KeyValuePair<GameObject, DrawnObject> projectile in m_projectilesInFlight)
		{
			Destroy(projectile.Key);
		}
		m_projectilesInFlight.Clear();
	}

	void Update()
	{
		UpdateProjectilesInFlight();

		if (m_definition == null)
		{
			return;
		}

		m_targets.RemoveAll(target => target == null || target.Killed);
		if (m_targets.Count == 0)
		{
			StopCurrentShot();
			return;
		}

		if (m_bulletsLeftInShot > 0)
		{
			m_multishotTimer.Update(Time.deltaTime);
			if (m_multishotTimer.Done)
			{
				FireBullet();
			}
			return;
		}

		if (m_reloadTimer.Going)
		{
			m_reloadTimer.Update(Time.deltaTime);
			return;
		}

		if (!m_chambering)
		{
			BeginChambering();
			return;
		}

		m_chamberTimer.Update(Time.deltaTime);
		if (m_chamberTimer.Done)
		{
			EndChambering();
			m_bulletsLeftInShot = m_definition.BulletsPerShot;
			FireBullet();
		}
	}

	private void BeginChambering()
	{
		m_chambering = true;
		m_chamberTimer.Set(m_definition.SecondsToFireRange.Random());

		if (m_definition.SFX_Bundle_Chamber != null)
		{
			Singleton<AudioManager>.Instance.PlayAt(m_definition.SFX_Bundle_Chamber, BundlePlayTypeID.Random, gameObject);
		}
		else if (m_definition.SFX_Chamber != null)
		{
			Singleton<AudioManager>.Instance.PlayAt(m_definition.SFX_Chamber, gameObject);
		}

		if (m_definition.SFX_Bundle_InChamberLoop != null)
		{
			m_chamberLoopID = Singleton<AudioManager>.Instance.LoopAt(m_definition.SFX_Bundle_InChamberLoop, gameObject, true);
		}
		else if (m_definition.SFX_InChamberLoop != null)
		{
			m_chamberLoopID = Singleton<AudioManager>.Instance.LoopAt(m_definition.SFX_InChamberLoop, gameObject, true);
		}
	}

	private void EndChambering()
	{
		m_chambering = false;
		if (m_chamberLoopID != -1)
		{
			Singleton<AudioManager>.Instance.StopLoop(m_chamberLoopID);
			m_chamberLoopID = -1;
		}
	}

	private void StopCurrentShot()
	{
		if (m_chambering)
		{
			EndChambering();
		}
		m_bulletsLeftInShot = 0;
		m_reloadTimer.Set(0f);
	}

	private void FireBullet()
	{
		DrawnObject target = m_targets[0];
		Vector3 origin = new Vector3(transform.position.x, transform.position.y, m_owner.Z - k_projectileZPush);
		GameObject projectile = Globals.CreateFromPrefabAt(m_definition.PrefabName, origin);
		m_projectilesInFlight.Add(new KeyValuePair<GameObject, DrawnObject>(projectile, target));

		if (m_definition.SFX_Bundle_Shoot != null)
		{
			Singleton<AudioManager>.Instance.PlayAt(m_definition.SFX_Bundle_Shoot, BundlePlayTypeID.Random, gameObject);
		}
		else if (m_definition.SFX_Shoot != null)
		{
			Singleton<AudioManager>.Instance.PlayAt(m_definition.SFX_Shoot, gameObject);
		}

		m_bulletsLeftInShot--;
		if (m_bulletsLeftInShot > 0)
		{
			m_multishotTimer.Set(m_definition.MultishotDelay);
		}
		else
		{
			m_reloadTimer.Set(m_definition.SecondsToReload);
		}
	}

	private void UpdateProjectilesInFlight()
	{
		for (int i = m_projectilesInFlight.Count - 1; i >= 0; i--)
		{
			GameObject projectile = m_projectilesInFlight[i].Key;
			DrawnObject target = m_projectilesInFlight[i].Value;

			// The target went before the projectile got there.
			if (target == null || target.Killed)
			{
				Destroy(projectile);
				m_projectilesInFlight.RemoveAt(i);
				continue;
			}

			Vector3 position = projectile.transform.position;
			Vector3 targetPoint = target.DrawnCenter;
			Vector2 toTarget = new Vector2(targetPoint.x - position.x, targetPoint.y - position.y);
			float step = m_definition.MoveSpeed * Time.deltaTime;
			if (toTarget.magnitude <= step)
			{
				Hit(projectile, target, targetPoint);
				m_projectilesInFlight.RemoveAt(i);
				continue;
			}

			Vector2 move = toTarget.normalized * step;
			projectile.transform.position = new Vector3(position.x + move.x, position.y + move.y, position.z);
		}
	}

	private void Hit(GameObject projectile, DrawnObject target, Vector3 hitPoint)
	{
		Destroy(projectile);

		if (m_definition.HitParticleEffectPrefabName != string.Empty)
		{
			Globals.CreateFromPrefabAt(m_definition.HitParticleEffectPrefabName, hitPoint);
		}

		if (m_definition.SFX_Bundle_HitTarget != null)
		{
			Singleton<AudioManager>.Instance.PlayAt(m_definition.SFX_Bundle_HitTarget, BundlePlayTypeID.Random, hitPoint);
		}
		else if (m_definition.SFX_HitTarget != null)
		{
			Singleton<AudioManager>.Instance.PlayAt(m_definition.SFX_HitTarget, hitPoint);
		}

		target.DoDamage(m_definition.DamagePerHit);
	}
}
