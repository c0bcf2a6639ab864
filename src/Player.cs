/*
 * The player-controlled mare. Each frame it reads Control.Move and pushes its rigidbody during a
 * match, and each physics step it sets drag from its current speed. It registers with Global in
 * Awake and remembers its starting pose in Start for ResetPlayer. It extends the shrink animations
 * by freezing physics and resizing its sphere collider with the scale. Swapping the animator
 * controller changes which filly is shown, and Resurrect spins a fallen filly with a torque
 * impulse.
 */
using UnityEngine;
using System.Collections;

public class Player : Mare
{
    #region Fields
    private const float COLLIDER_MIN_RADIUS = .022f;
    private const float COLLIDER_MAX_RADIUS = .22f;

    [SerializeField] private float power = 1950f;
    [SerializeField] private float idleDrag = 2f;

    [Header("Camera")]
    [SerializeField] public Transform cameraPos = null;
    [SerializeField] private CameraFollower cameraFollower = null;

    [Header("Physics")]
    [SerializeField] private Rigidbody rb = null;
    [SerializeField] private Rigidbody fillyRb = null;
    private Vector3 resetPos;
    private Vector3 resetRot;

    private SphereCollider sphereCollider = null;

    public float Velocity => rb.velocity.magnitude;
    #endregion Fields

    #region Functions
    // ========================= Unity functions ========================= 
    private void Awake()
    {
        Global.SetPlayer(this);
    }

    protected override void Start()
    {
        base.Start();

        // Memory start state
        resetPos = transform.position;
        // The pose is captured in Start, so ResetPlayer returns to wherever the object was when
        // the scene began.
        resetRot = transform.eulerAngles;

        // Get collider components
        sphereCollider = hideableCollider as SphereCollider;
    }

    private void Update()
    {
        Move(Control.Move);
    }

    private void FixedUpdate()
    {
        if (state == State.Walk)
        {
            // While walking, drag grows with speed: 8 units per second gives a drag of 2, so
            // faster movement is slowed harder.
            rb.drag = Velocity / 4f;
        }
        else
        {
            // When not walking, drag equals the speed above 2, so a mare sliding at 5 gets a drag
            // of 5. At 2 or below it uses idleDrag.
            rb.drag = Velocity > 2f ? Velocity : idleDrag;
        }
    }


    // ========================= Override functions ========================= 
    // ------ Change state ------
    public override IEnumerator Hide()
    {
        // Physics is frozen before shrinking so gravity and forces cannot move the body while it
        // animates. Show restores physics only after it has grown back.
        rb.isKinematic = true;
        rb.useGravity = false;
        rb.Sleep();
        yield return StartCoroutine(base.Hide());
    }

    public override IEnumerator Show()
    {
        yield return StartCoroutine(base.Show());
        rb.isKinematic = false;
        rb.useGravity = true;
        rb.WakeUp();
    }


    // ========================= Public functions =========================
    // ------ Change state ------
    public void SetCameraFollow(bool value)
    {
        cameraFollower.enabled = value;

        if (!value)
        {
            transform.eulerAngles = resetRot;
        }
    }

    public void ResetPlayer()
    {
        transform.position = resetPos;
        transform.eulerAngles = resetRot;

        Idle();
    }

    public void Resurrect()
    {
        GameState gameState = Global.State;
        if (gameState != GameState.Match && gameState != GameState.Generating)
        {
            return;
        }

        if (state != State.Lose)
        {
            return;
        }

        animator.Play("Idle");

        // The sign of the torque follows which way the first sprite is flipped.
        int impulse = spriteRenderers[0].flipX ? 270 : -270;
        Vector3 torqueForce = new (0, 0, impulse);
        fillyRb.AddRelativeTorque(torqueForce, ForceMode.Impulse);

        Idle();
    }

    public override void Lose(Transform lookTarget = null)
    {
        // Unlike the base call, the animation comes from LookAt's result: a true return picks the
        // inverse lose clip.
        string anim = LookAt(lookTarget) ? "Lose Inverse" : "Lose";
        SetState(State.Lose, anim);
    }

    public RuntimeAnimatorController GetFilly()
    {
        return animator.runtimeAnimatorController;
    }

    public void ChangeFilly(RuntimeAnimatorController animatorController)
    {
        animator.runtimeAnimatorController = animatorController;
        Idle();
    }


    // ========================= Override functions =========================
    // ------ Update properties ------
    protected override void ScalableProperties()
    {
        // Change collider radius
        sphereCollider.radius = COLLIDER_MIN_RADIUS + (COLLIDER_MAX_RADIUS - COLLIDER_MIN_RADIUS) * transform.localScale.y;
    }


    // ========================= Private functions =========================
    // ------ Change state ------
    private void Move(Vector3 moveDir)
    {
        if (state == State.Lose || state == State.Win)
        {
            return;
        }

        if (moveDir == Vector3.zero)
        {
            SetState(State.Idle);
            return;
        }

        if (Global.State == GameState.Match)
        {
            SetState(State.Walk);
            // The impulse scales with frame time, so the push per second does not depend on frame
            // rate. At 60 frames per second a unit direction adds about 1950 / 60 = 32.5 per
            // frame. No input sets idle even outside a match.
            rb.AddRelativeForce(moveDir * (power * Time.deltaTime), ForceMode.Impulse);
        }
    }
    #endregion Functions
}
