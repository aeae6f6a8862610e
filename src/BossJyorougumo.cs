/*
 * Boss that tweens down from above and then loops through phases selected by mode. Mode 1 sweeps
 * left and right, firing in bursts for 12 seconds, then tweens to the center. Mode 2 starts the
 * next of three attack coroutines in a fixed rotation, and mode 0 idles while a tween or coroutine
 * runs. Every coroutine ends by putting mode back to 1 with tm, t2 and turn cleared, so the phase
 * loop restarts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BossJyorougumo : EnemyBase
{
    BossJyorougumo() : base(800, 1000, true) { }

    /// <summary>
    /// Phase selector: 0 waits, 1 sweeps and fires, 2 launches an attack once.
    /// </summary>
    int mode;
    int before;

    /// <summary>
    /// Seconds in the current phase; mode 1 leaves after 12.
    /// </summary>
    float tm;
    /// <summary>
    /// Never reset, so the tilt wobble in Update runs smoothly across phases.
    /// </summary>
    float atm;
    /// <summary>
    /// Shot timer for mode 1; a shot fires each time it passes 1.
    /// </summary>
    float t2;

    bool first;
    int turn;

    /// <summary>
    /// Starts at 2 so the first increment in mode 2 wraps to 0 and tornedo runs first.
    /// </summary>
    int order;

    public GameObject kumoLaser;

    void Start()
    {
        before = -1;
        mode = 0;

        tm = 0.0f;
        t2 = 0;

        atm = 0;

        order = 2;

        first = false;

        transform.position = new Vector3(0.0f, 13.0f, 0.0f);

        transform.DOMoveY(1.0f, 2).OnComplete(() =>
        {
            mode = 1;

            tm = 0;
            t2 = 0;
            turn = 0;
        });
    }

    void Update()
    {

        atm += Time.deltaTime;
        tm += Time.deltaTime;
        t2 += Time.deltaTime;

        // Pitch swings between -50 and -20 degrees; at 25 degrees of phase per second, one swing
        // takes 14.4 seconds.
        transform.rotation = Quaternion.Euler(-35.0f - Mathf.Sin(atm * Mathf.Deg2Rad * 25) * 15, 0, 0);
        
        switch (mode)
        {
            case 0:
                break;
            case 1:
                // Uses 60 degrees per second, so x = sin*9 repeats every 6 seconds between -9 and
                // 9. y = 1 + 3*sin² dips to 1 at the center and reaches 4 at each edge. For
                // example, tm=1.5 gives m=90, v=1 and the position (9, 4).
                float m = tm * 60;

                float x;
                float y;

                float v = Mathf.Sin(m * Mathf.Deg2Rad);
                x = v * 9;
                y = 1 + v * v * 3;

                transform.position = new Vector3(x, y, Mathf.Sin(m * 6.1f * Mathf.Deg2Rad) * 0.75f);

                // mode is set to 0 in the same frame so the return tween is started only once.
                if (tm > 12)
                {
                    transform.DOMove(new Vector3(0, 1, 0), 2).OnComplete(() =>
                    {
                        mode = 2;

                        tm = 0;
                        t2 = 0;
                        turn = 0;
                    });

                    mode = 0;

                    break;
                }

                if (t2 > 1)
                {
                    // t2 is rewound instead of zeroed. After turns 1 to 7 it is set to 0.8, giving
                    // 0.2 s gaps. The 8th turn sets 0.5, giving a 0.5 s pause before the next
                    // burst.
                    turn++;

                    if (turn < 8)
                        t2 = 0.8f;
                    else
                    {
                        t2 = 0.5f;
                        turn = 0;
                    }

                    ShotToPlayer();
                }

                break;
            case 2:
                // Cycles 0, 1, 2: tornedo, kumo, laser.
                order++;
                if (order > 2)
                    order = 0;


                switch (order)
                {
                    case 0:
                        StartCoroutine("tornedo");
                        break;
                    case 1:
                        StartCoroutine("kumo");
                        break;
                    case 2:
                        StartCoroutine("laser");
                        break;
                }

                // Keeps the coroutine from being started again next frame; the coroutine itself
                // restores mode 1.
                mode = 0;
                break;
        }

        UpdateJob();
    }

    IEnumerator tornedo()
    {
        // 360/24 is integer math giving 15 degrees. Sweeping from -90 to 810 degrees is two and a
        // half turns, starting straight down: about 60 shots, 0.05 s apart.
        float ss = 360 / 24 * Mathf.Deg2Rad;
        for (float i = -90 * Mathf.Deg2Rad; i < (90 + 360 * 2) * Mathf.Deg2Rad; i += ss)
        {
            Shot(new Vector2(Mathf.Cos(i), Mathf.Sin(i)));

            yield return new WaitForSeconds(0.05f);
        }

        mode = 1;
        tm = 0;
        t2 = 0;
        turn = 0;
    }

    public override void Death()
    {
        // Turns the beam object off before the base death handling.
        kumoLaser.SetActive(false);
        base.Death();
    }

    IEnumerator kumo()
    {
        // Five PopFlyEnemy(5) calls, a quarter second apart.
        for (int i = 0; i < 5; i++)
        {
            Player.instance.PopFlyEnemy(5);

            yield return new WaitForSeconds(0.25f);
        }

        mode = 1;
        tm = 0;
        t2 = 0;
        turn = 0;
    }

    IEnumerator laser()
    {
        // Places the beam 3 units below the boss.
        kumoLaser.transform.position = transform.position + new Vector3(0, -3, 0);
        kumoLaser.SetActive(true);

        Player.instance.PlaySE(14);

        float fromz;
        float toz;
        float stepz;

        // The start side depends on the player's x. The beam turns 240 degrees at 60 degrees per
        // second, taking about 4 seconds.
        if(Player.instance.transform.position.x < 0)
        {
            fromz = 120;
            toz = -120;
            stepz = -60;
        }
        else
        {
            fromz = -120;
            toz = 120;
            stepz = 60;
        }

        // The fixed 90-degree X tilt is applied first, then the z angle turns it.
        kumoLaser.transform.localRotation = Quaternion.Euler(0, 0, fromz) * Quaternion.Euler(90, 0, 0);

        float z = fromz;
        while (true)
        {
            z += stepz * Time.deltaTime;

            kumoLaser.transform.localRotation = Quaternion.Euler(0, 0, z) * Quaternion.Euler(90, 0, 0);

            // Stops once z passes the target in the sweep direction, which may overshoot by one
            // frame's step.
            if (stepz < 0 && z < toz || stepz > 0 && z > toz)
            {
                break;
            }

            yield return null;
        }

        kumoLaser.SetActive(false);

        // Short pause after the beam before the sweep phase resumes.
        yield return new WaitForSeconds(0.5f);

        mode = 1;
        tm = 0;
        t2 = 0;
        turn = 0;
    }

    public void Hit()
    {
        Player.instance.Death();
    }
}
