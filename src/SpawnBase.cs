/*
 * Shared enemy behaviour: derived spawners pass a score to the constructor and call UpdateJob
 * every frame, so an on-screen enemy dies while the player is a bomber; bullets are fired only
 * when Player.PositionToZ0 yields a position.
 */
using UnityEngine;

public class SpawnBase : MonoBehaviour {

	int score;

	private SpawnBase(){ }
	public SpawnBase( int _score ) { score = _score; }

	public virtual void UpdateJob()
	{
		Renderer rd = GetComponent<Renderer>();
		if ( rd ) {
			rd.sortingLayerName = "UnderDefault";
		}
		if ( Player.instance.isBomber && !Player.CheckScreenOut(transform.position) ) {
			Death();
		}
	}
	

	public virtual void Death()
	{
		Player.instance.PlaySE(8);
		Player.score += score;
		// The explosion is created under the same parent and removed after 1.5 seconds.
		DestroyObject( Instantiate( Player.instance.enBombPfb, transform.position, Quaternion.identity, transform.parent ), 1.5f );
		DestroyObject(gameObject);
	}

	public void Shot( Vector2 vec )
	{
		Vector3 pos;
		if ( GetZ0Pos(out pos) ) {
			Player.instance.ShotEnemyBullet( pos, vec );
		}
	}

	public bool GetZ0Pos( out Vector3 pos )
	{
		if ( Player.PositionToZ0( transform.position, out pos ) ) {
			return true;
		}
		pos = Vector3.zero;
		return false;
	}

	public void ShotToPlayer()
	{
		Vector3 pos;
		if ( GetZ0Pos(out pos) ) {
			Player.instance.ShotEnemyBullet( pos, Player.instance.transform.position - pos );
		}
	}
}
