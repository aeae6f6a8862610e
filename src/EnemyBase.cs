/*
 * Shared base for enemies: holds hp and score, takes damage from player shots, lasers and an
 * active bomb, awards score, and removes the object on death or when it leaves the screen after
 * having been seen. Subclasses pass their stats to the constructor and call UpdateJob from their
 * own Update each frame.
 */
using System;
using DG.Tweening;

public class EnemyBase : UnityEngine.MonoBehaviour {
	[System.NonSerialized] 
	public bool isInvinsible;
	[System.NonSerialized] 
	public Int32 score;
	[System.NonSerialized] 
	public Int32 hp;
	[System.NonSerialized] 
	public bool appeared;
	/// <summary>
	/// While true, the enemy ignores collisions and bomb damage.
	/// </summary>
	[System.NonSerialized] 
	public bool isNotReady;
	[System.NonSerialized] 
	public bool isBoss;
	[System.NonSerialized] 
	public bool notDelete;
	private bool dying;
	/// <summary>
	/// Countdown between bomb damage ticks.
	/// </summary>
	private float bombTickTimer;
	/// <summary>
	/// Time after which the next laser stay tick may land.
	/// </summary>
	private float damageTime;

	private EnemyBase()
	{
	}
	public EnemyBase(Int32 _hp, Int32 _score, bool _isboss = false, bool _isnotready = false, bool _isInvinsible = false)
	{
		isInvinsible = _isInvinsible;
		isNotReady = _isnotready;
		score = _score;
		hp = _hp;
		appeared = false;
		isBoss = _isboss;
		dying = false;
		bombTickTimer = 0.0f;
		notDelete = false;
		damageTime = 0.0f;
	}
	public void UpdateJob()
	{
		// While the bomb is active, deals 1 damage every 0.16 s, skipping the screen-out check;
		// bombTickTimer starts at 0, so the first tick lands on the first bomb frame.
		if(Player.instance.isBomber && !isInvinsible && !isNotReady)
		{
			bombTickTimer -= UnityEngine.Time.deltaTime;
			if(bombTickTimer < 0)
			{
				Damage(1);
				bombTickTimer = 0.16f;
			}
			return;
		}
		UnityEngine.Vector3 p = transform.position;
		// An enemy spawned off screen is kept until it has been on screen once; notDelete enemies
		// are never despawned here and count as appeared.
		if (!notDelete && Player.CheckScreenOut(p))
		{
			if(appeared)
			{
				Player.KillEnemy(gameObject);
				return;
			}
		}
		else
		{
			appeared = true;
		}
	}
	private void OnTriggerEnter2D(UnityEngine.Collider2D collision)
	{
		if (dying)
			return;
		if(isNotReady)
		{
			return;
		}
		string tag = collision.gameObject.tag;
		// The tag checks continue after the player's death call.
		if (tag == "Player")
		{
			Player.instance.Death();
		}
		if(tag == "Fire")
		{
			// The shot is used up even when the enemy is invincible.
			collision.gameObject.SetActive(false);
			if(!isInvinsible)
			{
				Damage(1);
			}
		}
		else if(tag == "Laser")
		{
			// Entering a laser deals 5 at once and holds off the first stay tick for 0.1 s.
			damageTime = UnityEngine.Time.time + 0.100f;
			if(!isInvinsible)
			{
				Damage(5);
			}
		}
	}
	private void OnTriggerStay2D(UnityEngine.Collider2D collision)
	{
		if (dying || isNotReady)
			return;
		if(!isInvinsible)
		{
			if(collision.gameObject.tag == "Laser")
			{
				if(damageTime < UnityEngine.Time.time)
				{
					// Stepping damageTime by 0.1 s keeps a steady 3 damage per 0.1 s, about 30 per
					// second, while the laser stays.
					damageTime += 0.100f;
					Damage(3);
				}
			}
		}
	}
	public virtual void Damage(Int32 dm)
	{
		// Non-lethal damage adds its amount to the player's score; a lethal hit awards the enemy's
		// score instead.
		hp -= dm;
		if (hp <= 0)
		{
			Death();
		}
		else
		{
			Player.instance.PlaySE(10);
			UnityEngine.GameObject.DestroyObject(UnityEngine.GameObject.Instantiate(Player.instance.enDamagePfb, transform.position, UnityEngine.Quaternion.identity), 0.7f);
			Player.score += dm;
		}
	}
	/// <summary>
	/// The enemy is marked dying, so further hits and repeat scoring are ignored; a boss is handed
	/// to Player.KillBoss, a normal enemy plays its explosion and is removed.
	/// </summary>
	public virtual void Death()
	{
		if(dying)
		{
			return;
		}
		Player.score += score;
		dying = true;
		if (isBoss)
		{
			Player.KillBoss(gameObject);
		}else{
			Player.instance.PlaySE(8);
			UnityEngine.GameObject.DestroyObject(UnityEngine.GameObject.Instantiate(Player.instance.enBombPfb, transform.position, UnityEngine.Quaternion.identity), 1.5f);
			Player.KillEnemy(gameObject);
		}
	}
	public void ShotToPlayer()
	{
		// Passes the raw offset to the player as the direction, without normalising it.
		Player.instance.ShotEnemyBullet(transform.position, Player.instance.transform.position - transform.position);
	}
	public void Shot(UnityEngine.Vector2 dir)
	{
		Player.instance.ShotEnemyBullet(transform.position, dir);
	}
}
