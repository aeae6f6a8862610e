/*
 * Runs one shoot-'em-up session: it reads input, moves and banks the ship, fires pooled bullets,
 * drives a draining laser and a limited bomb, and handles power-ups, lives and game over. Each
 * frame Update first calls MapUpdate, which scrolls a timer that spawns map tiles and flying
 * enemies, raises difficulty and starts boss fights. It also keeps a lock-on sight on the nearest
 * "Spawn" object, which Update uses to launch a dive attack. Shared state lives in static fields
 * (score, level, left, power, enemyNum, invincibleTime) so other scripts can read or change it
 * through the class or through `instance`. Timed sequences (birth, death, bomb, boss entry and
 * defeat) run as coroutines and DOTween tweens that set and clear flags the Update loop checks.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public partial class Player : MonoBehaviour
{
    /// <summary>
    /// A boss appears every sixth difficulty step, cycling through bossMax bosses; bossName holds
    /// one label per boss.
    /// </summary>
    public const int bossMax = 3;
    public const int bossInterval = 6;
    bool mutekimode;

    /// <summary>
    /// Half-extents of the play area; the ship's position and bomb explosions are clamped or
    /// randomised within ±sceneWidth and ±sceneHeight.
    /// </summary>
    public const float sceneWidth = 12f;
    public const float sceneHeight = 9f;
    public const float startX = 0f;
    public const float startY = -5f;
    public const float startZ = 0f;
    /// <summary>
    /// 0.125 s between shots gives 8 shots per second while Fire1 is held.
    /// </summary>
    public const float bulletInterval = 0.125f;
    public const float bulletLifeTime = 1f;
    public const float speed = 8f;
    public const float bulletSpeed = 32f;
    public const int shotTypeMax = 1;

    /// <summary>
    /// Analog stick deflection must pass ±0.5 before it counts as a digital -1 or +1 direction.
    /// </summary>
    public const float inputThreshold = 0.5f;
    /// <summary>
    /// Seconds between item drops; Update counts powerupTime down and BirthCoroutine resets it to
    /// this value.
    /// </summary>
    public const float powerupInterval = 25f;
    public const int extendInterval = 5000;
    public const float bombLength = 2f;
    readonly string[] bossName = new string[] { "河童姫", "火車", "絡新婦" };

    [System.NonSerialized] public static float bgmVolume = 1f;
    [System.NonSerialized] public static float seVolume = 1f;

    /// <summary>
    /// Set in Start and used by the static KillBoss to reach the running Player.
    /// </summary>
    public static Player instance;
    public GameObject enBombPfb;
    public GameObject enDamagePfb;
    public GameObject flashObj;
    public GameObject TaikenLabel;
    public SEPlayer sePlayer;
    public Camera mainCamera;
    public GameObject[] plBulletPfb;
    public GameObject plDeathPfb;
    public GameObject plPupEffectPfb;
    public GameObject warningPfb;
    public GameObject pupPfb;
    public GameObject starPfb;
    public GameObject laserPfb;
    public GameObject bombPfb;
    public GameObject mahoujinPfb;
    public GameScreen gameScreen;
    public GameObject[] playerCharacters;
    [System.NonSerialized] public GameObject nowPlayer;
    public GameObject[] mapPfb;
    public GameObject[] flyEnemies;
    public GameObject[] bunkEnemies;
    public GameObject sightScreen;

    /// <summary>
    /// Starts high, but Start calls Birth, which sets it to powerupInterval before the first
    /// countdown.
    /// </summary>
    float powerupTime = 9999;
    /// <summary>
    /// mapY counts seconds since the last map tile; a new tile spawns when it passes nextMapY.
    /// </summary>
    float mapY;
    float nextMapY;
    bool isPauseMode;

    /// <summary>
    /// Two bullet pools, one per shot type, indexed by shotType.
    /// </summary>
    GameObject[][] plBulletPool = new GameObject[2][];
    /// <summary>
    /// laserOffFlag and bombOffFlag block the laser or bomb until GetPad sees the button released,
    /// so holding a button cannot retrigger it.
    /// </summary>
    bool laserOffFlag;
    bool bombOffFlag;

    [System.NonSerialized] public bool isBomber;
    /// <summary>
    /// These statics outlive a scene reload, which is why Start resets them; hiscore is left
    /// unreset so it carries over between sessions.
    /// </summary>
    [System.NonSerialized] public static int score;
    [System.NonSerialized] public static int hiscore;
    [System.NonSerialized] public static int level;
    [System.NonSerialized] public static int left;
    [System.NonSerialized] public static int nextExtend;
    [System.NonSerialized] public static int scroll;
    [System.NonSerialized] public static float power;
    [System.NonSerialized] public static int enemyNum;
    [System.NonSerialized] public bool isAttack;
    [System.NonSerialized] public int difficulty;
    [System.NonSerialized] public bool isBoss;
    [System.NonSerialized] public bool isDeath;
    float rotY;
    float rotX;
    float laserRot;
    float coolTime;
    int shotType;
    float[] mapsizey;
    bool isBirth;
    bool isGameOver;
    /// <summary>
    /// While above zero, Death ignores hits; Update counts it down unless mutekimode is set.
    /// </summary>
    [System.NonSerialized] public static float invincibleTime;

    /// <summary>
    /// Lets the nearest-target search run only every 0.25 s instead of every frame.
    /// </summary>
    float sightCheckCounter;
    GameObject sightLockTo;
    float enemyInterval;
    float enemyTimer;
    /// <summary>
    /// -1 means no track is playing or the current one is fading out.
    /// </summary>
    int bgmNo = -1;
    /// <summary>
    /// Caps the number of concurrent flying enemies counted by enemyNum.
    /// </summary>
    const int enemyMax = 50;

    GameObject laserObject;
    public AudioClip[] bgmClip;

    public GameObject[] enBulletPool;
    public GameObject enBulletPfb;
    const int bulletPoolSize = 30;
    float enBulletSpeed;
    float sightAnimTimer;

    /// <summary>
    /// Windows INI-file API, used to write the high score when a run ends.
    /// </summary>
    [DllImport("kernel32.dll")]
    private static extern int GetPrivateProfileString(string lpApplicationName, string lpKeyName, string lpDefault, StringBuilder lpReturnedstring, int nSize, string lpFileName);
    [DllImport("kernel32.dll")]
    private static extern int WritePrivateProfileString(string lpApplicationName, string lpKeyName, string lpstring, string lpFileName);

    void GoToTitle() {
        SceneManager.LoadScene("Title");
    }

    /// <summary>
    /// Builds the pools and map size table, then resets every run variable before starting music
    /// and the entry animation.
    /// </summary>
    void Start() {
        mutekimode = false;
        // Stores each map prefab's mesh height so MapUpdate can place a new tile from its centre.
        mapsizey = new float[mapPfb.Length];
        for (int i = 0; i < mapPfb.Length; i++){
            var obj = mapPfb[i];
            var bo = obj.GetComponent<MeshFilter>().mesh.bounds;
            bo.Encapsulate(bo);
            mapsizey[i] = bo.size.y;
        }

        instance = this;
        plBulletPool[0] = new GameObject[bulletPoolSize];
        plBulletPool[1] = new GameObject[bulletPoolSize];
        enBulletPool = new GameObject[bulletPoolSize];
        for (int i = 0; i < bulletPoolSize; i++){
            plBulletPool[0][i] = Instantiate(plBulletPfb[0]);
            plBulletPool[0][i].SetActive(false);
            plBulletPool[1][i] = Instantiate(plBulletPfb[1]);
            plBulletPool[1][i].SetActive(false);
            enBulletPool[i] = Instantiate(enBulletPfb);
            enBulletPool[i].SetActive(false);
        }

        // Static fields survive a scene reload, so they have to be reset here for each new run.
        isBoss = false;
        sightCheckCounter = 0;
        flashObj.SetActive(false);
        sightLockTo = null;
        isAttack = false;
        invincibleTime = 0;
        sightScreen.SetActive(false);
        enemyTimer = 0;
        difficulty = 0;
        UpdateDifficulty();
        enemyNum = 0;
        bgmNo = -1;
        score = 0;
        level = 0;
        left = 3;
        scroll = 3;
        power = 0f;
        // With mapY starting at 11 and nextMapY at 14, the first map tile appears after about 3
        // seconds rather than 14.
        nextMapY = 14;
        mapY = nextMapY - 3;
        isBomber = false;
        nextExtend = extendInterval;
        laserObject = null;
        PlayBGM(0);
        isGameOver = false;

        laserOffFlag = false;
        bombOffFlag = false;

        // playerCharacters is indexed by level (0 to 2); only the model for the current level
        // stays active.
        nowPlayer = playerCharacters[0];
        playerCharacters[1].SetActive(false);
        playerCharacters[2].SetActive(false);
        nowPlayer.SetActive(true);
        
        Birth();
    }

    /// <summary>
    /// Map and sight updates and bullet cleanup run before the pause check; while paused,
    /// Time.timeScale is 0, so their timers do not advance.
    /// </summary>
    void Update() {
        MapUpdate();

        // Returns player bullets that left the viewport to the pool by deactivating them.
        for (int j = 0; j < 2; j++){
            for (int i = 0; i < bulletPoolSize; i++){
                var o = plBulletPool[j][i];
                if (o.activeInHierarchy){
                    var p = o.transform.position;
                    if (CheckScreenOut(p)){
                        o.SetActive(false);
                    }
                }
            }
        }
        // While a bomb is active, every enemy bullet is cleared each frame, not only those off
        // screen.
        for (int i = 0; i < bulletPoolSize; i++){
            var o = enBulletPool[i];
            if (o.activeInHierarchy){
                if (isBomber){
                    o.SetActive(false);
                } else {
                    var p = o.transform.position;
                    if (CheckScreenOut(p)){
                        o.SetActive(false);
                    }
                }
            }
        }

        // Escape or joystick button 7 toggles pause by stopping time and the music; after game
        // over the same key returns to the title instead.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Joystick1Button7)){
            if (isGameOver){
                GoToTitle();
                return;
            }

            this.PlaySE(4);

            isPauseMode = !isPauseMode;
            if (isPauseMode){
                GetComponent<AudioSource>().Pause();
                Time.timeScale = 0;
            } else {
                GetComponent<AudioSource>().Play();
                Time.timeScale = 1;
            }
        }
        if (isGameOver && Input.GetButtonDown("Fire2")){
            GoToTitle();
            return;
        }
        // Everything below needs the game to be running; input, timers and movement are frozen
        // while paused or after game over.
        if (isPauseMode || isGameOver) return;

        int vx, vy;
        bool shot, change;
        bool laser, bomb;
        GetPad(out vx, out vy, out shot, out change, out laser, out bomb);

        // F1 forces a death; F2 sets mutekimode, which pins invincibleTime high and stops the
        // countdown.
        if (Input.GetKeyDown(KeyCode.F1)){
            Death();
        }
        if (Input.GetKeyDown(KeyCode.F2)){
            mutekimode = true;
            InvincibleEffect();
            invincibleTime = 999999;
        }
        if (invincibleTime > 0 && !mutekimode){
            invincibleTime -= Time.deltaTime;
            if (invincibleTime <= 0) invincibleTime = 0;
        }

        // Drops an item from y 10 at a random x in -9 to 9 every powerupInterval seconds.
        powerupTime -= Time.deltaTime;
        if (powerupTime < 0){
            powerupTime = powerupInterval;
            Instantiate(pupPfb, new Vector3(Random.Range(-9f, 9f), 10, 0), Quaternion.identity);
        }

        // Controls are ignored during the death tumble and the entry animation.
        if (!isDeath && !isBirth){
            // A bomb costs one scroll and gives 2.5 s of invincibility; the current lock-on is
            // dropped.
            if (!isBomber && bomb && !bombOffFlag && scroll > 0){
                scroll--;
                bombOffFlag = true;
                InvincibleEffect();
                sightScreen.SetActive(false);
                sightLockTo = null;
                StartCoroutine("BombCoroutine");
            }
            // While the laser is held the ship does not move: its tilt eases back to level, and
            // left/right turns the beam instead.
            if (laser && !laserOffFlag){
                if (!laserObject && !laserOffFlag && power > 0){
                    PlaySE(6);
                    laserRot = 0;
                    laserObject = Instantiate(laserPfb, new Vector3(transform.position.x, transform.position.y, 0.1f), Quaternion.Euler(0, 0, laserRot));
                }
                rotY *= 0.8f;
                if (Mathf.Abs(rotY) < 0.5f) rotY = 0.0f;
                rotX *= 0.8f;
                if (Mathf.Abs(rotX) < 0.5f) rotX = 0.0f;
                transform.rotation = Quaternion.Euler(rotX, rotY, 0);

                if (laserObject){
                    // Drain per second falls with level: 150 at level 0, 90 at level 1, 30 at
                    // level 2, so a full 100 power lasts about 0.67 s, 1.1 s or 3.3 s.
                    power -= Time.deltaTime * (150 - level * 60);
                    if (power <= 0)
                    {
                        // Running dry sets laserOffFlag, so Fire3 has to be released and pressed
                        // again before the laser can restart.
                        laserOffFlag = true;
                        power = 0;
                        DestroyObject(laserObject);
                        sePlayer.LaserStop();
                        laserObject = null;
                    }
                    else if (vx != 0)
                    {
                        // The beam turns 90 degrees per second, opposite to the stick's x
                        // direction.
                        laserRot -= vx * Time.deltaTime * 90;
                        laserObject.transform.rotation = Quaternion.Euler(0, 0, laserRot);
                    }
                }
            } else {
                if (laserObject){
                    DestroyObject(laserObject);
                    laserObject = null;
                }
                // Once the locked target is within 0.25 viewport units of the ship (squared
                // distance below 0.0625), the dive attack starts and movement is skipped for this
                // frame.
                if (sightLockTo != null){
                    if (CalcScreenDistanceSqr(transform.position, sightLockTo.transform.position) < 0.25*0.25){
                        AttackEarth();
                        return;
                    }
                }
                Vector2 position = transform.position;
                // Movement is digital: each axis is -1, 0 or 1 times 8 units per second, clamped
                // to the play area.
                position.x = Mathf.Clamp(position.x + vx * speed * Time.deltaTime, -sceneWidth, sceneWidth);
                position.y = Mathf.Clamp(position.y + vy * speed * Time.deltaTime, -sceneHeight, sceneHeight);
                transform.position = position;

                // Bank and pitch change by a fixed amount per frame, not per second; yaw wraps
                // into -180..180 and pitch is held within ±30 degrees.
                if (vx != 0){
                    rotY = rotY - (vx * 4.0f);
                    if (rotY < -180) rotY += 360;
                    if (rotY > 180) rotY -= 360;
                } else {
                    rotY *= 0.8f;
                    if (Mathf.Abs(rotY) < 0.5f) rotY = 0.0f;
                }
                if (vy != 0){
                    rotX = rotX + vy * 2f;
                    if (rotX < -30) rotX = -30;
                    if (rotX > 30) rotX = 30;
                } else {
                    rotX *= 0.8f;
                    if (Mathf.Abs(rotX) < 0.5f) rotX = 0.0f;
                }
                transform.rotation = Quaternion.Euler(rotX, rotY, 0);

                if (coolTime > 0)
                    coolTime -= Time.deltaTime;
                // Firing is allowed even at zero power; each shot only lowers power, by 10 at
                // level 0 down to 6 at level 2, with a floor of 0.
                if (shot && coolTime <= 0){
                    coolTime = bulletInterval;
                    power -= (10 - level * 2);
                    if (power < 0) power = 0;
                    Shot();
                }
                // Power regenerates only while not firing, at 20 + 10 × level per second, capped
                // at 100.
                if (!shot){
                    power += Time.deltaTime * (20 + level * 10);
                    if (power > 100) power = 100;
                }

                // Fire2 cycles shotType through 0..shotTypeMax, which also switches the bullet
                // pool used.
                if (change){
                    PlaySE(2);
                    shotType++;
                    if (shotType > shotTypeMax)
                        shotType = 0;
                }
            }
        }
    }

    /// <summary>
    /// Dives onto the locked target for 0.4 s and calls its SpawnBase.Death when the dive ends,
    /// then returns over 0.4 s to a point 4 units below where the dive began; isAttack blocks a
    /// second dive until the return tween finishes.
    /// </summary>
    void AttackEarth() {
        if (isAttack) return;
        isAttack = true;
        InvincibleEffect();
        PlaySE(13);
        flashObj.SetActive(true);
        Vector3 org = transform.position;
        Vector3 sl = sightLockTo.transform.position;
        sl.y -= 2.0f;
        org.y -= 4;

        GameObject target = sightLockTo;
        // target is captured in a local because sightLockTo can change or the target can be
        // destroyed during the 0.4 s tween; the null check covers a destroyed target.
        transform.DOMove(sl, 0.4f).OnComplete(()=>{
            if (!target) return;
            var sp = target.GetComponent<SpawnBase>();
            sp.Death();
        });

        transform.DOMove(org, 0.4f).SetDelay(0.4f).OnComplete(()=>{
            flashObj.SetActive(false);
            sightLockTo = null;
            isAttack = false;
        });
    }

    /// <summary>
    /// Tints the background and grows a fading magic circle, then after 0.25 s spawns 24 explosions
    /// at random points in the play area, one every 1/12 s (about 2 s in all); isBomber stays true
    /// for the whole sequence.
    /// </summary>
    IEnumerator BombCoroutine() {
        isBomber = true;
        var bc = mainCamera.backgroundColor;
        mainCamera.backgroundColor = new Color(0.5f, 0.5f, 0.1f);
        PlaySE(7);
        var obj = Instantiate(mahoujinPfb, new Vector3(0, 0, 0), Quaternion.identity);
        obj.transform.localScale = new Vector3(0, 0, 0);
        obj.transform.DOScale(10, 1);
        obj.GetComponent<SpriteRenderer>().DOColor(new Color(0, 0, 0, 0), 1.2f).OnComplete(()=>{
            DestroyObject(obj);
        });
        yield return new WaitForSeconds(0.25f);
        PlaySE(9);
        for (int i = 0; i < 24; i++){
            DestroyObject(Instantiate(bombPfb, new Vector3(Random.Range(-sceneWidth, sceneWidth), Random.Range(-sceneHeight, sceneHeight), Random.Range(0f, 24f)), Quaternion.identity), 1.5f);
            yield return new WaitForSeconds(1.0f / 12);
        }
        // The original background colour saved at the start is restored here.
        isBomber = false;
        mainCamera.backgroundColor = bc;
    }

    /// <summary>
    /// Shows a warning prefab whose text slides in from x 400 to 0 over 0.5 s, stays about 0.5 s,
    /// slides out to -400, and then destroys the text's parent object.
    /// </summary>
    public void Warning(string txt) {
        var obj = Instantiate(warningPfb);
        Text text = obj.transform.GetComponentInChildren<Text>();
        text.text = txt;
        RectTransform rt = text.gameObject.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(400.0f, 0.0f);
        rt.DOAnchorPosX(0.0f, 0.5f).SetEase(Ease.OutElastic);
        rt.DOAnchorPosX(-400.0f, 0.5f).SetEase(Ease.InElastic).SetDelay(1.0f).OnComplete(()=>{
            DestroyObject(rt.gameObject.transform.parent.gameObject);
        });
    }

    /// <summary>
    /// num -1 fades the current track out (2 s for track 0, 1 s otherwise). Any other value starts
    /// bgmClip[num] at bgmVolume, which also restores the volume after an earlier fade.
    /// </summary>
    void PlayBGM(int num) {
        var source = GetComponent<AudioSource>();
        if (bgmNo != -1){
            if (num == -1){
                var dur = 1.0f;
                if (bgmNo == 0) dur = 2.0f;
                source.DOFade(0, dur);
                bgmNo = -1;
            } else {
                source.Stop();
                source.clip = bgmClip[num];
                source.volume = bgmVolume;
                source.Play();
                bgmNo = num;
            }
        } else {
            bgmNo = num;
            if (num != -1){
                source.clip = bgmClip[num];
                source.volume = bgmVolume;
                source.Play();
            }
        }
    }

    public void PlaySE(int num){
        sePlayer.Play(num);
    }

    /// <summary>
    /// Merges the analog axes, arrow keys and numpad diagonals into digital -1/0/1 values; left and
    /// down win when both directions are pressed.
    /// </summary>
    void GetPad(out int vx, out int vy, out bool shot, out bool change, out bool laser, out bool bomb) {
        vx = 0;
        vy = 0;
        shot = false;
        change = false;
        laser = false;
        bomb = false;

        if (Input.GetAxis("Horizontal") < -inputThreshold 
                || Input.GetKey(KeyCode.Keypad7) || Input.GetKey(KeyCode.Keypad1) || Input.GetKey(KeyCode.LeftArrow)){
            vx = -1;
        } else if (Input.GetAxis("Horizontal") > inputThreshold 
                || Input.GetKey(KeyCode.Keypad9) || Input.GetKey(KeyCode.Keypad3) || Input.GetKey(KeyCode.RightArrow)){
            vx = 1;
        }

        if (Input.GetAxis("Vertical") < -inputThreshold || Input.GetKey(KeyCode.Keypad1) || Input.GetKey(KeyCode.Keypad3) || Input.GetKey(KeyCode.DownArrow)){
            vy = -1;
        } else if (Input.GetAxis("Vertical") > inputThreshold || Input.GetKey(KeyCode.Keypad7) || Input.GetKey(KeyCode.Keypad9) || Input.GetKey(KeyCode.UpArrow)){
            vy = 1;
        }

        if (Input.GetButton("Fire1")){
            shot = true;
        }
        if (Input.GetButtonDown("Fire2")){
            change = true;
        }
        // The lock-out flags are cleared only on the frame the button is released, which re-arms
        // the laser or bomb.
        if (laserOffFlag && Input.GetButtonUp("Fire3")) laserOffFlag = false;
        if (Input.GetButton("Fire3")){
            laser = true;
        }
        if (bombOffFlag && Input.GetButtonUp("Fire4")) bombOffFlag = false;
        if (Input.GetButtonDown("Fire4")){
            bomb = true;
        }
    }

    void Birth() {
        StartCoroutine("BirthCoroutine");
    }

    /// <summary>
    /// Raises the ship from y -11 to startY while turning it from facing backward to upright over
    /// 0.5 s; it also grants invincibility and restarts the item timer. isDeath clears only at the
    /// end, so controls stay off during the animation.
    /// </summary>
    IEnumerator BirthCoroutine() {
        isBirth = true;
        powerupTime = powerupInterval;
        transform.position = new Vector3(0,-11,0);
        transform.rotation = Quaternion.Euler(0,180,0);
        transform.DOMoveY(startY,0.5f).SetEase(Ease.OutCirc);
        transform.DORotate(new Vector3(0,0,0),0.5f,RotateMode.Fast).SetEase(Ease.InCirc);
        InvincibleEffect();
        yield return new WaitForSeconds(.5f);
        isDeath = false;
        isBirth = false;
    }

    /// <summary>
    /// Grants 2.5 s of invincibility and flashes the model between dark and bright every 0.25 s for
    /// that time, ending at normal white.
    /// </summary>
    void InvincibleEffect() {
        invincibleTime = 2.5f;
        // sharedMaterial changes the material asset itself, so every renderer using it flashes as
        // well.
        var mat = nowPlayer.GetComponent<SkinnedMeshRenderer>().sharedMaterial;
        mat.DOColor(new Color(0.5f, 0.5f, 0.5f), 0.25f);
        mat.DOColor(new Color(2, 2, 2), 0.25f).SetDelay(0.25f);
        mat.DOColor(new Color(0.5f, 0.5f, 0.5f), 0.25f).SetDelay(0.5f);
        mat.DOColor(new Color(2, 2, 2), 0.25f).SetDelay(0.75f);
        mat.DOColor(new Color(0.5f, 0.5f, 0.5f), 0.25f).SetDelay(1.0f);
        mat.DOColor(new Color(2, 2, 2), 0.25f).SetDelay(1.25f);
        mat.DOColor(new Color(0.5f, 0.5f, 0.5f), 0.25f).SetDelay(1.5f);
        mat.DOColor(new Color(2, 2, 2), 0.25f).SetDelay(1.75f);
        mat.DOColor(new Color(0.5f, 0.5f, 0.5f), 0.25f).SetDelay(2.0f);
        mat.DOColor(new Color(1, 1, 1), 0.25f).SetDelay(2.25f);
    }

    /// <summary>
    /// A hit is ignored while dead or invincible. At level 1 or 2 it only drops the ship to level 0
    /// with fresh invincibility. At level 0 it costs a life, resets scrolls to 3 and power to 0,
    /// and starts the death sequence.
    /// </summary>
    public void Death() {
        if (isDeath || invincibleTime > 0) return;
        if (laserObject){
            DestroyObject(laserObject);
            laserObject = null;
        }

        if (level > 0){
            PlaySE(12);
            DestroyObject(Instantiate(plPupEffectPfb, transform.position, Quaternion.identity), 2.0f);

            nowPlayer.SetActive(false);
            level = 0;
            nowPlayer = playerCharacters[0];
            nowPlayer.SetActive(true);
            InvincibleEffect();
            return;
        }
        left--;
        scroll = 3;
        power = 0;
        PlaySE(3);
        DestroyObject(Instantiate(plDeathPfb, transform.position, Quaternion.identity), 2.0f);
        StartCoroutine("DeathCoroutine");
    }

    /// <summary>
    /// Tumbles the ship away from the camera along z for 1 second, then either respawns it or ends
    /// the run when no lives remain.
    /// </summary>
    IEnumerator DeathCoroutine() {
        var tm = 0.0f;
        isDeath = true;
        while (tm < 1.0f){
            tm += Time.deltaTime;
            var pos = transform.position;
            pos.z += Time.deltaTime * 16;
            transform.position = pos;
            transform.rotation = Quaternion.Euler(tm * 217.0f, tm * -57.0f + rotY, tm * -127.0f);
            yield return null;
        }
        rotX = 0.0f;
        rotY = 0.0f;
        // On game over the ship is moved to z -100, the music fades, and a new high score is
        // written to an INI file in the user's Personal folder.
        if (left == 0){
            gameScreen.gameOverText.enabled = true;
            isGameOver = true;
            transform.position = new Vector3(0, 0, -100);
            GetComponent<AudioSource>().DOFade(0, 0.5f);
            if (hiscore < score){
                hiscore = score;
                string iniFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/evmera/shinobu.ini";
                WritePrivateProfileString("ShinobuChan", "HISCORE", hiscore.ToString(), iniFilePath);
            }
        } else {
            Birth();
        }
    }

    /// <summary>
    /// Spawns a pattern that depends on shotType and level. lev scales spread and offset (1.0, 1.25
    /// or 1.5 for levels 0 to 2). Each AddBullet gets a direction vector and a matching sprite
    /// rotation in degrees.
    /// </summary>
    void Shot () {
        Vector3 pos = transform.position;
        PlaySE(5);
        float lev = level * 0.25f + 1;
        switch (shotType) {
            case 0:
            default:
                // Type 0: two parallel forward shots at level 0; from level 1 a centre shot plus
                // two at ±15 degrees, and at level 2 two more at ±30 degrees.
                if (level == 0){
                    AddBullet(pos.x - 0.8f * lev, pos.y + lev*1.2f, 0, 1,0);
                    AddBullet(pos.x + 0.8f * lev, pos.y + lev*1.2f, 0, 1,0);
                } else {
                    AddBullet(pos.x, pos.y + lev*1.6f, 0, 1,0);
                    AddBullet(pos.x - 0.6f*lev, pos.y + 1.4f*lev, -0.13f, 0.99f, 15);
                    AddBullet(pos.x + 0.6f*lev, pos.y + 1.4f*lev, 0.13f, 0.99f, -15);
                    if (level > 1) {
                        AddBullet(pos.x - 0.8f*lev, pos.y + lev*1.2f, -0.4f, 0.91f, 30);
                        AddBullet(pos.x + 0.8f*lev, pos.y + lev*1.2f, 0.4f, 0.91f, -30);
                    }
                }
                break;
            // Type 1: forward plus backward shots at level 0; from level 1 forward plus two
            // 45-degree diagonals, and at level 2 two rear diagonals as well.
            case 1:
                AddBullet(pos.x, pos.y + lev*1.2f, 0, 1,0);
                if (level == 0){
                    AddBullet(pos.x, pos.y - lev*1.2f, 0, -1,180);
                } else {
                    AddBullet(pos.x - 0.8f*lev, pos.y + lev*1.2f, -0.71f, 0.71f, 45);
                    AddBullet(pos.x + 0.8f*lev, pos.y + lev*1.2f, 0.71f, 0.71f, -45);
                    if (level > 1) {
                        AddBullet(pos.x - lev, pos.y - lev*1.2f, -0.71f, -0.71f, 225);
                        AddBullet(pos.x + lev, pos.y - lev*1.2f, 0.71f, -0.71f, -225);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Takes the first inactive bullet in the current type's pool and activates it at the given
    /// pose; it returns null when all 30 are in use.
    /// </summary>
    GameObject PopPlBullet(Vector3 pos, Quaternion rot) {
        GameObject ret = null;
        for (int i = 0; i < bulletPoolSize; i++){
            if (!plBulletPool[shotType][i].activeInHierarchy){
                ret = plBulletPool[shotType][i];
                ret.transform.position = pos;
                ret.transform.rotation = rot;
                ret.SetActive(true);
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// Fires the first free enemy bullet along vec at the current difficulty's speed; only the
    /// direction of vec matters. When all 30 pool bullets are active, the request is dropped.
    /// </summary>
    public void ShotEnemyBullet(Vector2 pos, Vector2 vec) {
        for (int i = 0; i < bulletPoolSize; i++){
            if (!enBulletPool[i].activeInHierarchy){
                var o = enBulletPool[i];
                o.SetActive(true);
                o.transform.position = pos;
                o.GetComponent<Rigidbody2D>().velocity = vec.normalized * enBulletSpeed;
                break;
            }
        }
    }

    /// <summary>
    /// Direction components are multiplied by bulletSpeed (32), so (0, 1) becomes 32 units per
    /// second upward; when the pool is empty the bullet is logged and skipped.
    /// </summary>
    void AddBullet (float x, float y, float vx, float vy, float rot) {
        var o = PopPlBullet(new Vector3(x, y, 0), rot == 0 ? Quaternion.identity : Quaternion.Euler(0, 0, rot));
        if (!o){
            Debug.Log("プレイヤーの弾がオーバーフローしました。");
            return;
        }
        var r = o.GetComponent<Rigidbody2D>();
        r.velocity = new Vector2(vx * bulletSpeed, vy * bulletSpeed);
        // Type 1 bullets also spin at 720 degrees per second.
        if (shotType == 1) r.angularVelocity = 720;
    }

    /// <summary>
    /// Items power the ship up. Enemy bullets are returned to the pool and then call Death, so a
    /// bullet is used up even when invincibility blocks the hit.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision) {
        if (isDeath || isGameOver) return;
        var tg = collision.gameObject.tag;
        if (tg == "Item"){
            PowerUp();
            DestroyObject(collision.gameObject);
        }
        else if (tg == "ebullet"){
            collision.gameObject.SetActive(false);
            Death();
        }
    }

    /// <summary>
    /// Each item adds 50 score and one scroll (up to 99); it also raises level by one up to 2 and
    /// swaps in that level's model.
    /// </summary>
    void PowerUp() {
        score += 50;
        DestroyObject(Instantiate(plPupEffectPfb, transform.position, Quaternion.identity, transform), 3.0f);
        PlaySE(0);
        if (level < 2){
            nowPlayer.SetActive(false);
            level++;
            nowPlayer = playerCharacters[level];
            nowPlayer.SetActive(true);
        }
        if (scroll < 99){
            scroll++;
        }
    }

    /// <summary>
    /// Locks the sight onto the nearest "Spawn"-tagged object by 3D world distance, including
    /// depth; with none present, the sight is hidden and the lock cleared.
    /// </summary>
    void sightUpdate() {
        var go = GameObject.FindGameObjectsWithTag("Spawn");
        if (go.Length == 0){
            sightScreen.SetActive(false);
            sightLockTo = null;
            sightAnimTimer = 0;
            return;
        }
        int i = 0;
        var dist = (go[0].transform.position - transform.position).sqrMagnitude;
        if (go.Length > 1){
            for (int j = 1; j < go.Length; j++){
                float d2 = (go[j].transform.position - transform.position).sqrMagnitude;
                if (d2 < dist){
                    i = j;
                    dist = d2;
                }
            }
        }
        if (go[i] != sightLockTo){
            sightLockTo = go[i];
        }
    }

    /// <summary>
    /// Advances the map and enemy timers (both frozen during a boss fight), animates the sight, and
    /// spawns map tiles, difficulty steps and enemies when their timers run out.
    /// </summary>
    void MapUpdate() {
        if (!isBoss){
            mapY += Time.deltaTime;
            enemyTimer += Time.deltaTime;
        }
        sightCheckCounter += Time.deltaTime;

        // The sight pulses between scale 0.75 and 1.25, based on sin(10 × elapsed time).
        if (sightLockTo != null){
            sightScreen.transform.position = sightLockTo.transform.position;
            sightAnimTimer += Time.deltaTime;
            var s = 1.0f + Mathf.Sin(sightAnimTimer * 10) * 0.25f;
            sightScreen.transform.localScale = new Vector3(s, s, 1);
        }

        // The sight is placed at PositionToZ0's output and shown only while the target is inside
        // the viewport and that call returns true.
        if (sightLockTo != null && !CheckScreenOut(sightLockTo.transform.position)){
            Vector3 scp;
            if (PositionToZ0(sightLockTo.transform.position, out scp)){
                sightScreen.transform.position = scp;
                if (!sightScreen.activeInHierarchy){
                    sightScreen.SetActive(true);
                }
            }
        }

        if (sightCheckCounter > 0.25f){
            sightCheckCounter = 0;
            sightUpdate();
        }

        // Every time mapY passes nextMapY (about every 14 s outside boss fights), difficulty rises
        // by one, capped at 10001.
        if (nextMapY < mapY){
            if (!isGameOver){
                difficulty++;
                if (difficulty > 10001) difficulty = 10001;
                UpdateDifficulty();
                // At difficulty 6, 12, 18 and 24, (difficulty - 1) / 6 % 3 gives bosses 0, 1, 2
                // and then 0 again.
                if (difficulty % bossInterval == 0){
                    BossStart(((difficulty - 1) / bossInterval) % bossMax);
                }
            }
            mapY = 0;
            if (!isBoss){
                // The tile choice grows with difficulty: 3 + difficulty/4 candidates, e.g. 5 at
                // difficulty 8, limited to the number of map prefabs.
                int r = 3 + difficulty / 4;
                if (r > mapPfb.Length) r = mapPfb.Length;
                int n = Random.Range(0, r);
                // Tiles spawn at y 79 minus half their height and at a random x, drift down at 4
                // units per second, and are destroyed after 30 s.
                var o = Instantiate(mapPfb[n], new Vector3(Random.Range(-12f, 12f), 79 - (mapsizey[n] / 2), 20), Quaternion.Euler(-90, 0, 0));
                o.SetActive(true);
                o.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -4);
                DestroyObject(o, 30);
            }
        }
        // Spawns one flying enemy every enemyInterval seconds, picked from the first 1 +
        // difficulty/4 types.
        if (enemyTimer > enemyInterval && !isBoss){
            enemyTimer = 0;
            int num = 1 + difficulty / 4;
            if (num > flyEnemies.Length) num = flyEnemies.Length;
            int n = Random.Range(0, num);
            PopFlyEnemy(n);
        }
    }

    /// <summary>
    /// Enemy bullets speed up by 0.2 per step from 6 and reach their cap of 12 at difficulty 30.
    /// The spawn interval shrinks from 1.2 s by 0.01 per step, down to 0.25 s at difficulty 95.
    /// </summary>
    void UpdateDifficulty() {
        enBulletSpeed = 6.0f + 0.2f * difficulty;
        if (enBulletSpeed > 12f) enBulletSpeed = 12f;
        enemyInterval = 1.2f - 0.01f * difficulty;
        if (enemyInterval < 0.25f) enemyInterval = 0.25f;
    }

    /// <summary>
    /// Setting isBoss right away freezes map scrolling and enemy spawning while the intro delay
    /// runs.
    /// </summary>
    void BossStart(int bossnum) {
        isBoss = true;
        StartCoroutine("BossStartCoroutine", bossnum);
    }

    IEnumerator BossStartCoroutine(int bossnum) {
        // After 8 s the music fades; after 1 s more a warning shows, and 3 s later the boss track
        // starts and boss prefab 4 + bossnum appears just above the top edge at y 11.
        yield return new WaitForSeconds(8.0f);
        PlayBGM(-1);
        yield return new WaitForSeconds(1.0f);
        Warning(string.Format("{0}\n登場", bossName[bossnum]));
        yield return new WaitForSeconds(3.0f);
        PlayBGM(1);
        PopEnemyAt(new Vector3(0, sceneHeight + 2, 0), 4+bossnum);
    }

    /// <summary>
    /// Static entry point that fades the music and runs the defeat sequence on the current
    /// instance.
    /// </summary>
    public static void KillBoss(GameObject o) {
        instance.PlayBGM(-1);
        instance.StartCoroutine("BossDestroyCoroutine", o);
    }

    /// <summary>
    /// Hides the boss, then plays 12 explosions 0.1 s apart at integer offsets from -4 to 3 around
    /// it. After that it ends the run as a game over that also shows TaikenLabel, saving a new high
    /// score the same way as a normal game over.
    /// </summary>
    IEnumerator BossDestroyCoroutine(GameObject o) {
        o.SetActive(false);
        for (int i = 0; i < 12; i++){
            instance.PlaySE(8);
            Vector3 pos = o.transform.position + new Vector3(Random.Range(-4, 4), Random.Range(-4, 4), Random.Range(-4, 4));
            DestroyObject(Instantiate(instance.enBombPfb, pos, Quaternion.identity), 1.5f);
            yield return new WaitForSeconds(0.1f);
        }
        DestroyObject(o);
        yield return new WaitForSeconds(0.5f);
        gameScreen.gameOverText.enabled = true;
        TaikenLabel.SetActive(true);
        isGameOver = true;
        transform.position = new Vector3(0, 0, -100);
        GetComponent<AudioSource>().DOFade(0, 0.5f);
        if (hiscore < score){
            hiscore = score;
            string iniFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/evmera/shinobu.ini";
            WritePrivateProfileString("ShinobuChan", "HISCORE", hiscore.ToString(), iniFilePath);
        }
    }

    /// <summary>
    /// Skips the spawn once enemyMax flying enemies are alive; KillEnemy decrements the count, so
    /// enemies removed any other way stay counted.
    /// </summary>
    public void PopFlyEnemy(int n) {
        if (enemyNum >= enemyMax) return;
        enemyNum++;
        var o = Instantiate(flyEnemies[n]);
        o.SetActive(true);
    }

    /// <summary>
    /// Spawns bunkEnemies[n] at pos; these spawns, like PopEnemy's, are not counted in enemyNum.
    /// </summary>
    public void PopEnemyAt(Vector3 pos, int n) {
        var o = Instantiate(bunkEnemies[n], pos, Quaternion.identity);
        o.SetActive(true);
    }

    public void PopEnemy(int n) {
        var o = Instantiate(bunkEnemies[n], Vector3.zero, Quaternion.identity);
        o.SetActive(true);
    }

    /// <summary>
    /// Destroys the object and lowers enemyNum, which frees a slot for PopFlyEnemy.
    /// </summary>
    public static void KillEnemy(GameObject o) {
        DestroyObject(o);
        enemyNum--;
    }

    /// <summary>
    /// True when the point projects outside the main camera's 0..1 viewport on x or y; depth is
    /// ignored.
    /// </summary>
    public static bool CheckScreenOut(Vector3 _pos) {
        Vector3 lPos = Camera.main.WorldToViewportPoint(_pos);
        if (lPos.x < -0f || lPos.x > 1f || lPos.y < -0f || lPos.y > 1f){
            return true;
        }
        return false;
    }

    /// <summary>
    /// Squared distance in viewport units, so 0.25 means a quarter of the screen width or height,
    /// whatever the world depth.
    /// </summary>
    public static float CalcScreenDistanceSqr(Vector3 pos0, Vector3 pos1) {
        Vector3 sPos0 = Camera.main.WorldToViewportPoint(pos0);
        Vector3 sPos1 = Camera.main.WorldToViewportPoint(pos1);
        return (sPos0.x - sPos1.x)*(sPos0.x - sPos1.x) + (sPos0.y - sPos1.y)*(sPos0.y - sPos1.y);
    }
}
