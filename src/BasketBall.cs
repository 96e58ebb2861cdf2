/*
 * Drives the player's ball. Each mouse press while GameManager reports input active, and more than
 * hitInterval seconds after the previous tap, replaces the ball's motion with an impulse along
 * forceDir plus a spin set by ChangeDir. Update also keeps the ball inside a horizontal limit
 * widened for the screen's aspect ratio. It tracks LastFallHeight, which each tap resets to the
 * ball's current height.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BasketBall : MonoBehaviour
{

    Rigidbody2D rigidBody2D;

    Vector2 forceDir = new Vector2(1.8f, 2);
    float forceStrength = 1.5f;

    float torqueStrength = 0.1f;

    float endScreen = 3.15f;
    float refrenceAspect = 0.5625f;
    float currentAspect;

    float hitInterval = 0.2f;

    public SpriteRenderer BallSpriteRenderer;
    public bool StayStillWhenShooting;

    float currTorqueStrength;

    public float ForceMultiplierAcceleration = 0.5f;
    public float ForceMultiplierAddSpeedMax = 5f;
    public float ForceMultiplierAddSpeedMin = 1f;
    float forceMultiplierAddSpeed = 1f;
    float forceMultiplier = 1f;
    public float ForceMultiplierStart = 0.2f;
    public float ForceMultiplierMax = 2f;

    public GameObject FireBallParticleGO;


    void Awake()
    {
        // endScreen scales with the camera aspect relative to 9:16, so at aspect 0.75 it becomes
        // 3.15 × 0.75 / 0.5625 = 4.2 units.
        currentAspect = Camera.main.aspect;
        endScreen *= (currentAspect / refrenceAspect);
        rigidBody2D = GetComponent<Rigidbody2D>();
        forceDir = forceDir.normalized;

        BallSpriteRenderer.sprite = MyAssetManager.Instance.Balls[PlayerProfile.Instance.ActiveBall];
    }

    public void ChangeDir(EDir dir)
    {
        // Replaces the normalized default with a steep fixed vector tilted right or left and sets
        // the torque sign to match; Force applies the negated torque.
        forceDir = dir == EDir.Right ? new Vector2(0.3f, 2) : new Vector2(-0.3f, 2);
        currTorqueStrength = (dir == EDir.Right ? (torqueStrength) : (-torqueStrength));
    }

    public void OnPointerDown(PointerEventData pointerEvent)
    {
        if (Input.touchCount > 1)
            return;
        if (GameManager.Instance.InputActive && timer > hitInterval)
        {
            timer = 0;
        }
    }

    float timer;
    bool addingForce;
    public float LastFallHeight;
    private void Update()
    {
        if (Input.GetMouseButtonDown(0) && GameManager.Instance.InputActive && timer > hitInterval) {
            timer = 0;
            Force();
        }

        timer += Time.deltaTime;


        if (transform.position.x > endScreen || transform.position.x < -endScreen)
        {
            transform.position = new Vector2(Mathf.Clamp(transform.position.x, endScreen, -endScreen), transform.position.y);
        }

        // While the ball rises, LastFallHeight is lowered to the lowest y seen since the last tap.
        if (rigidBody2D.velocity.y > 0)
        {
            if(LastFallHeight > transform.position.y)
            {
                LastFallHeight = transform.position.y;
            }
        }
    }

    void Force()
    {
        AudioManager.Instance.PlayBallTapSound();
        LastFallHeight = transform.position.y;
        // Zeroing velocity and spin first makes every tap give the same launch, however the ball
        // was moving.
        rigidBody2D.velocity = Vector2.zero;
        rigidBody2D.angularVelocity = 0;
        rigidBody2D.AddForce(forceDir * forceStrength * forceMultiplier, ForceMode2D.Impulse);
        rigidBody2D.AddTorque(-currTorqueStrength, ForceMode2D.Impulse);
    }

    public void ActivateFireBall(bool active) {
        FireBallParticleGO.SetActive(active);
    }
}
