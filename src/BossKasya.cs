/*
 * Boss carrying 12 child onibi objects whose local positions are rebuilt each frame from per-orb
 * radius r and angle t in degrees. Mode 1 bounces inside x ±11, y ±8 while firing every 0.5 s.
 * Mode 2 tweens to the origin with a fast reverse spin, and mode 3 spreads the orbs outward for 7
 * seconds. Mode 4 collapses them to the center, regrows them to radius 3 and spawns three enemies
 * before returning to mode 1. first marks the first frame of a phase, so one-time setup runs once.
 */
using UnityEngine;
using DG.Tweening;

public class BossKasya : EnemyBase
{
    BossKasya() : base(250, 500, true) { }

    public GameObject onibi_pfb;
    GameObject[] opt;

    const int NUM = 12;

    /// <summary>
    /// Per-orb radius; it starts at 3 and grows in modes 3 and 4.
    /// </summary>
    float[] r;
    /// <summary>
    /// Per-orb angle in degrees, even though the increments below are scaled by Deg2Rad.
    /// </summary>
    float[] t;

    float tm;
    float atm;

    bool first;

    int mode;

    float t2;

    Rigidbody2D rb2d;

    /// <summary>
    /// The bounce direction keeps its signs across loops, so each mode 1 resumes in the last
    /// direction.
    /// </summary>
    float vx;
    float vy;

    void Start()
    {
        rb2d = GetComponent<Rigidbody2D>();

        tm = 0;
        atm = 0;

        mode = 0;
        transform.position = new Vector3(0.0f, 13.0f, 0.0f);

        // 生成
        opt = new GameObject[NUM];
        r = new float[NUM];
        t = new float[NUM];
        for (int i = 0; i < NUM; i++)
        {
            r[i] = 3.0f;
            // Spreads the orbs evenly: 0, 30, 60 ... 330 degrees.
            t[i] = 360.0f * i / NUM;
            opt[i] = Instantiate(onibi_pfb, Vector3.zero, Quaternion.identity,transform);
            opt[i].SetActive(true);
        }
        CalcPosition();

        transform.DOMoveY(5.0f, 2).OnComplete(() =>
        {
            mode = 1;
            tm = 0;
        });

        vx = -10;
        vy = -6;

        t2 = 0;
        first = true;
        
    }

    void CalcPosition()
    {
        // atm advances here, so CalcPosition should run once per frame to keep the z bob rate. The
        // bob has amplitude 0.5 and a 2-second period.
        atm += Time.deltaTime;
        // 座標決定
        for (int i = 0; i < NUM; i++)
        {
            float rad = Mathf.Deg2Rad * t[i];
            opt[i].transform.localPosition = new Vector3(Mathf.Cos(rad) * r[i], Mathf.Sin(rad) * r[i], Mathf.Sin(atm * Mathf.Deg2Rad * 180 + i * 720 / NUM) * 0.5f);
        }
    }

    void Update()
    {
        tm += Time.deltaTime;
        CalcPosition();
        float dt = Time.deltaTime;

        switch(mode)
        {
            case 0:
                break;
            case 1:
                if(tm>6)
                {
                    first = true;
                    mode = 2;
                    tm = 0;
                    t2 = 0;
                }
                else
                {
                    if(first)
                    {
                        first = false;
                        rb2d.velocity = new Vector2(vx, vy);
                    }

                    // 弾回転
                    for (int i = 0; i < NUM;  i++)
                    {
                        // 3600 * Deg2Rad is about 62.8 degrees per second.
                        t[i] += Mathf.Deg2Rad * dt * 3600;
                    }

                    Vector3 pos = transform.position;
                    bool hit = false;
                    // Leaving the box flips that axis; clamping back inside stops the flip from
                    // repeating next frame.
                    if (pos.x < -11 || pos.x > 11)
                    {
                        vx = -vx;
                        hit = true;
                    }
                    if (pos.y < -8 || pos.y > 8)
                    {
                        vy = -vy;
                        hit = true;
                    }

                    if (hit)
                    {
                        rb2d.velocity = new Vector2(vx, vy);

                        // 逸脱したので修正
                        pos.x = Mathf.Clamp(pos.x, -11, 11);
                        pos.y = Mathf.Clamp(pos.y, -8, 8);
                        transform.position = pos;
                    }

                    // 単発
                    t2 += dt;
                    if (t2 > 0.5f)
                    {
                        t2 = 0;
                        ShotToPlayer();
                    }
                }
                break;
            case 2:
                // 弾回転
                for (int i = 0; i < NUM; i++)
                {
                    // About 125.7 degrees per second in the opposite direction while moving to the
                    // center.
                    t[i] -= Mathf.Deg2Rad * dt * 7200;
                }

                if (first)
                {
                    first = false;
                    rb2d.velocity = Vector3.zero;
                    transform.DOMove(Vector3.zero, 4).OnComplete(() =>
                    {
                        first = true;
                        mode = 3;
                        tm = 0;
                        t2 = 0;
                    });

                }
                break;
            case 3:
                // 弾回転
                for (int i = 0; i < NUM; i++)
                {
                    // Radius grows 3 units per second, from about 3 to about 24 over the 7
                    // seconds. The angle turns about 48.9 degrees per second.
                    r[i] += dt * 3.0f;
                    t[i] += Mathf.Deg2Rad * dt * 2800;
                }
                if (tm > 7)
                {
                    first = true;
                    mode = 4;
                    tm = 0;
                    t2 = 0;
                }
                break;
            case 4:
                if (first)
                {
                    first = false;
                    // 玉をくっつける
                    for (int i = 0; i < NUM; i++)
                    {
                        // All orbs restart at the center, keeping their even angular spacing.
                        r[i] = 0.0f;
                        t[i] = 360.0f * i / NUM;
                    }
                }
                else
                {
                    // 弾回転
                    for (int i = 0; i < NUM; i++)
                    {
                        // Regrowth to radius 3 takes about 1 second.
                        r[i] += dt * 3.0f;
                        t[i] += Mathf.Deg2Rad * dt * 3000;
                    }
                    // All radii grow equally, so orb 0 stands for the ring.
                    if (r[0] >= 3.0f)
                    {
                        first = true;
                        mode = 1;
                        tm = 0;
                        t2 = 0;

                        // Spawns at x = -12, 12 and 0, all at y 14, z 30.
                        Vector3 pos = new Vector3(-12, 14, 30);
                        Player.instance.PopEnemyAt(pos, 0);
                        pos.x = -pos.x;
                        Player.instance.PopEnemyAt(pos, 0);
                        pos.x = 0;
                        Player.instance.PopEnemyAt(pos, 0);
                    }
                }
                break;
        }

        UpdateJob();
    }
}
