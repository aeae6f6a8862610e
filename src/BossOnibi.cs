using UnityEngine;

public class BossOnibi : EnemyBase
{
    BossOnibi() : base(1, 0, false, false, true) { }

    // Start is called before the first frame update
    void Start()
    {
        notDelete = true;
    }

    // Update is called once per frame
    void Update()
    {
        UpdateJob();
    }
}
