/*
 * Boss that drops in under a downward velocity until it is below y=4. It then bounces between
 * x=±10.5 with a cosine vertical speed, firing a ring every 2 seconds. After 18 seconds it stops
 * and alternates, through attackflag, between two spawning coroutines. Mode 3 idles while they
 * run, and each coroutine sets mode back to 1. tm and t2 are not cleared on that return, so they
 * carry over from the mode 2 reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossKappahime : EnemyBase
{
    BossKappahime() : base(300, 500, true) { }

    int mode;
    float tm;
    /// <summary>
    /// Horizontal direction sign, flipped at either wall.
    /// </summary>
    int v;
    bool attackflag;

    Rigidbody2D rb2d;

    float t2;
    float t3;

    void Start()
    {
        mode = 0;
        tm = 0;
        t3 = 0;

        rb2d = GetComponent<Rigidbody2D>();
        rb2d.velocity = Vector2.down * 8;

        v = 1;

        attackflag = false;
    }

    void Update()
    {
        tm += Time.deltaTime;

        t3 += Time.deltaTime;
        // Pitch oscillates between -35 and 5 degrees.
        transform.localRotation = Quaternion.Euler(Mathf.Sin(t3 * 2) * 20 - 15, 0, 0);

        switch (mode)
        {
            case 0:
                if (transform.position.y < 4)
                {
                    tm = 0;
                    // The first ring comes 2 seconds after arrival.
                    t2 = 2;
                    mode = 1;
                }
                break;
            case 1:
                // Snapping back to the wall keeps v from flipping again on the next frame while
                // still outside.
                if(transform.position.x > 10.5f)
                {
                    v = -v;
                    transform.position = new Vector3(10.5f, transform.position.y, 0);
                }
                if (transform.position.x < -10.5f)
                {
                    v = -v;
                    transform.position = new Vector3(-10.5f, transform.position.y, 0);
                }

                float x = v * 8;
                // Vertical speed cos(3t)*8 repeats about every 2.1 seconds, moving the boss up and
                // down by about 2.7 units around its path.
                float y = Mathf.Cos(tm * 3) * 8;

                rb2d.velocity = new Vector2(x, y);

                // tm keeps counting through the coroutine, so later sweeps are shorter. kappa
                // takes 5.5 s, leaving 12.5 s; sara takes 3 s, leaving 15 s.
                if (tm > 18)
                {
                    tm = 0;
                    t2 = 0;
                    mode = 2;
                }

                // t2 is 0 when a coroutine returns to mode 1, so a ring fires on the first frame
                // back.
                t2 -= Time.deltaTime;
                if(t2 < 0)
                {
                    t2 = 2;

                    // Directions spaced 22.5 degrees apart, about 16 around the circle.
                    for (float i = 0; i < Mathf.PI * 2; i += Mathf.PI / 8)
                    {
                        Shot(new Vector2(Mathf.Cos(i), Mathf.Sin(i)));
                    }
                }

                break;
            case 2:
                rb2d.velocity = Vector2.zero;
                // Toggles each time, so kappa and sara take turns, starting with kappa.
                attackflag = !attackflag;
                if (attackflag)
                {
                    mode = 4;
                }
                else
                {
                    mode = 5;
                }
                break;
            case 3:
                break;
            case 4:
                StartCoroutine("kappa");
                mode = 3;
                break;
            case 5:
                StartCoroutine("sara");
                mode = 3;
                break;
        }

        

        UpdateJob();
    }

    IEnumerator kappa()
    {
        yield return new WaitForSeconds(1);

        // Eight PopFlyEnemy(4) calls half a second apart, after a one-second lead-in.
        for (int i = 0; i < 8; i++)
        {
            Player.instance.PopFlyEnemy(4);
            yield return new WaitForSeconds(0.5f);
        }

        yield return new WaitForSeconds(0.5f);

        mode = 1;
    }
    IEnumerator sara()
    {
        yield return new WaitForSeconds(1);

        // Six PopEnemy(3) calls a quarter second apart.
        for (int i = 0; i < 6; i++)
        {
            Player.instance.PopEnemy(3);
            yield return new WaitForSeconds(0.25f);
        }

        yield return new WaitForSeconds(0.5f);

        mode = 1;
    }
}
