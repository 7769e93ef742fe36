/*
 * Drives one enemy's LWF animation, health bar and colliders. Start takes the health bar's x scale
 * as starting HP, so damage shrinks the bar directly. applyDamage flashes the bar red and Update
 * fades it back. Finished clips are reported through a callback that stores the clip name, and
 * callers poll it once with getCompletedAnim after starting a clip with setAnim. While
 * Player.playerDead is set, Update restores full health, the idle animation and both colliders
 * every frame.
 */
using UnityEngine;

public class EnemyScript : MonoBehaviour
{
    /// <summary>
    /// Values held by state and prevState; animComplete reads state.
    /// </summary>
    public enum State
    {
        Idle, CounterFailed, Counter, CounterAttack, Attacking, Vulnerable, Blocking, Dead, Explode, Null
    }
    public LWFSprite EnemyLwf;
    /// <summary>
    /// Name of the last clip the sprite reported finished; it is cleared once getCompletedAnim
    /// consumes it.
    /// </summary>
    public string completedAnim;
    public GameObject explodePS;
    public float EnemyBlockTimer;
    public float EnemyCounterTimer;
    public float HP;
    public GameObject HealthBar;
    public MeshRenderer HealthRenderer;
    public Color HealthRendererColor;
    public BoxCollider2D obstacle;
    public Color DefaultColor = Color.white;
    /// <summary>
    /// Cached bar scale; only x is changed, so y and z keep their start values.
    /// </summary>
    private Vector3 HealthVec;
    /// <summary>
    /// Full health, read from the bar's starting x scale and used to refill while the player is
    /// dead.
    /// </summary>
    private float StartHP;
    public BoxCollider2D enemyCollider;
    public EnemyScript.State state;
    public EnemyScript.State prevState;

    // Use this for initialization
    void Start()
    {
        // Subscribing here routes every completion the sprite reports into completedAnim.
        EnemyLwf.animationCompleteDelegate += animComplete;
        EnemyLwf.PlayAnimation("Idle", LWFAnimationClipType.Loop, 0);
        HealthVec = HealthBar.gameObject.transform.localScale;
        // HP is in scale units: a bar with x scale 2 starts the enemy at 2 HP.
        HP = HealthVec.x;
        StartHP = HP;
        // These overwrite any values set in the inspector.
        EnemyBlockTimer = 1.4f;
        EnemyCounterTimer = 1.4f;
        HealthRendererColor = new Color(1f, 1f, 1f);
    }
    // Update is called once per frame
    void Update()
    {
        if (Player.playerDead)
        {
            // Runs every frame while the player is dead. HP and the bar go back to their start.
            HP = StartHP;
            HealthVec.x = HP;
            HealthBar.transform.localScale = HealthVec;

            EnemyLwf.PlayAnimation("Idle", LWFAnimationClipType.Loop, 0);
            obstacle.enabled = true;
            enemyCollider.enabled = true;

        }
        // After a hit, the color moves 30% of the remaining way to DefaultColor each frame, so
        // green goes 0, 0.3, 0.51, 0.66 while any channel is below 1.
        if (HealthRendererColor.r < 1f || HealthRendererColor.g < 1f || HealthRendererColor.b < 1f)
        {
            HealthRendererColor = Color.Lerp(HealthRendererColor, DefaultColor, 0.30f);
        }
        // Assigned every frame, even when no fade is running.
        HealthRenderer.material.color = HealthRendererColor;
    }

    /// <summary>
    /// Subtracts hitAmount, tints the bar red and rescales it. Example: HP 1.5 hit by 2 gives -0.5,
    /// which is clamped to 0 and turns off the obstacle; the enemy collider stays on until
    /// disableCollider is called.
    /// </summary>
    public void applyDamage(float hitAmount)
    {
        HealthRendererColor.g = 0f;
        HealthRendererColor.b = 0f;
        HP -= hitAmount;

        if (HP <= 0)
        {
            obstacle.enabled = false;
            HP = 0;
        }
        HealthVec.x = HP;
        HealthBar.transform.localScale = HealthVec;
    }

    /// <summary>
    /// Plays the clip from frame 0; starting Finisher01 also activates the explosion particle
    /// object.
    /// </summary>
    public void setAnim(string _anim, LWFAnimationClipType _animType)
    {
        EnemyLwf.PlayAnimation(_anim, _animType, 0);
        if (_anim == "Finisher01")
        {
            explodePS.active = true;
        }
    }

    /// <summary>
    /// One-shot poll that returns true only the first time after the named clip completes, because
    /// a match clears completedAnim.
    /// </summary>
    public bool getCompletedAnim(string _anim)
    {
        if (_anim == completedAnim)
        {
            completedAnim = string.Empty;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Completion callback that keeps only the latest finished clip, so a clip nobody polled is
    /// replaced.
    /// </summary>
    private void animComplete(string anim)
    {
        completedAnim = anim;
        if (this.state == EnemyScript.State.Explode && anim == "Finisher01")
        {
        }
    }

    /// <summary>
    /// Update turns this collider back on while the player is dead.
    /// </summary>
    public void disableCollider()
    {
        enemyCollider.enabled = false;
    }

}
