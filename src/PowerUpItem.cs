/*
 * Drifts a power-up downward in a sideways sway while it tumbles and pulses its glow, removing it
 * once it falls below y = -13.
 */
using UnityEngine;

public class PowerUpItem : MonoBehaviour {

	float t;

	Rigidbody2D rb2d;

	Material mat;

	float rx, ry, rz;


	void Start()
	{
		t = 0;
		rb2d = GetComponent<Rigidbody2D>();
		mat = GetComponent<MeshRenderer>().sharedMaterial;

		rx = Random.Range(-4f, 4f);
		ry = Random.Range(-4f, 4f);
		rz = Random.Range(-8f, 8f);

		GetComponent<Renderer>().sortingLayerName = "UnderDefault";
	}

	void Update () {
		if ( transform.position.y < -13 ) {
			DestroyObject(gameObject);
			return;
		}

		t += Time.deltaTime;

		rb2d.velocity = new Vector2( Mathf.Cos(t*2)*6, -4 );

		transform.rotation = Quaternion.Euler( t*rx, t*ry, t*rz );

		// v runs from 0 to 2/3: at t = 0 it is (1 + 1)/3 ≈ 0.67. Because this is the shared
		// material, every renderer using it changes too.
		float v = (Mathf.Cos(t*5) + 1)/3;
		mat.SetColor( "_EmissionColor", new Color( v, v, v ) );
	}



}
