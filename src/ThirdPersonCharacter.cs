/*
 * Moves the player character. ThirdPersonUserControl calls Move each physics step with a
 * camera-relative direction; Move turns it into local turn and forward amounts, faces the
 * character the way it walks when input points backwards, handles jump, extra gravity and crouch,
 * and feeds the forward amount to the Animator. The ground check switches root motion off, and
 * OnAnimatorMove shifts the position itself from the animator's Forward value, moveSpeed and the
 * current yaw. Other scripts freeze or release the character by writing moveSpeed and
 * m_MoveSpeedMultiplier, and dieded stops that movement.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Animator))]
public class ThirdPersonCharacter : Photon.MonoBehaviour
{
    [SerializeField] float m_MovingTurnSpeed = 360;
    [SerializeField] float m_StationaryTurnSpeed = 360;
    [SerializeField] float m_JumpPower = 12f;
    [Range(1f, 4f)][SerializeField] float m_GravityMultiplier = 2f;
    [SerializeField] float m_RunCycleLegOffset = 0.2f; //specific to the character in sample assets, will need to be modified to work with others
    /// <summary>
    /// Public so other components can zero and restore it when freezing, hiding and releasing the
    /// player.
    /// </summary>
    [SerializeField] public float m_MoveSpeedMultiplier = 1.1f;
    [SerializeField] float m_AnimSpeedMultiplier = 2f;
    [SerializeField] float m_GroundCheckDistance = 0.1f;

    /// <summary>
    /// While true, OnAnimatorMove moves nothing; ThirdPersonUserControl sets it on death and clears
    /// it on respawn.
    /// </summary>
    public bool dieded = false;

    Rigidbody m_Rigidbody;
    Animator m_Animator;
    bool m_IsGrounded;
    float m_OrigGroundCheckDistance;
    const float k_Half = 0.5f;
    float m_TurnAmount;
    float m_ForwardAmount;
    float m_idleState = 0;
    Vector3 m_GroundNormal;
    float m_CapsuleHeight;
    Vector3 m_CapsuleCenter;
    CapsuleCollider m_Capsule;
    bool m_Crouching;
    bool lockCam = false;

    /// <summary>
    /// Distance per second at full Forward in OnAnimatorMove; zero keeps the character in place.
    /// </summary>
    public float moveSpeed;
    private Vector3 oldPosition;
    public bool hasCollision = false;
    /// <summary>
    /// Set by Move when the character was flipped for backward input; OnAnimatorMove then mirrors
    /// the yaw.
    /// </summary>
    private bool backwards = false;

    void Start()
    {
        dieded = false;
        backwards = false;
        // The starting speed is read from ThirdPersonUserControl, so that component must be on the
        // same object.
        moveSpeed = GetComponent<ThirdPersonUserControl>().initialMoveSpeed;
        m_Animator = GetComponent<Animator>();
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Capsule = GetComponent<CapsuleCollider>();
        m_CapsuleHeight = m_Capsule.height;
        m_CapsuleCenter = m_Capsule.center;

        // All rotation axes are frozen so physics cannot tip or spin the body; turning happens
        // only through transform rotations in Move.
        m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        // Kept because jumping and airborne handling overwrite m_GroundCheckDistance, and falling
        // restores it from here.
        m_OrigGroundCheckDistance = m_GroundCheckDistance;
        
    }

    public void Move(Vector3 move, bool crouch, bool jump)
    {
        // convert the world relative moveInput vector into a local-relative
        // turn amount and forward amount required to head in the desired
        // direction.

        if (move.magnitude > 1f) move.Normalize();
        
        // In the character's own frame z is forward and x is right; projecting on the ground
        // normal keeps the direction along slopes.
        move = transform.InverseTransformDirection(move);
        CheckGroundStatus();
        move = Vector3.ProjectOnPlane(move, m_GroundNormal);
        // Atan2(x, z) gives the turn in radians, e.g. a direction straight to the character's
        // right, (1, 0, 0), gives about 1.57.
        m_TurnAmount = Mathf.Atan2(move.x, move.z);
        m_idleState += 0.0001f;
       
        if (m_idleState >= 1f)
            m_idleState = 0f;


        m_ForwardAmount = move.z;

        // Backward input beyond -0.05 turns the character 180 degrees about y and makes the
        // forward amount positive, so it walks toward the input instead of backing up; the raw
        // horizontal axis, clamped to -1..1, adds at most one degree of yaw.
        if(m_ForwardAmount < -0.05)
        {

            m_ForwardAmount *= -1;
            Vector3 rot = transform.rotation.eulerAngles;
            rot.y -= 180;
            transform.rotation = Quaternion.Euler(rot);

            float horizontal = Input.GetAxis("Horizontal");
            horizontal = Mathf.Clamp(horizontal, -1, 1);
            transform.Rotate(0f, horizontal, 0f);
            backwards = true;
        }

        else
        {
            ApplyExtraTurnRotation();
            backwards = false;
        }

        if (m_IsGrounded)
        {
            HandleGroundedMovement(crouch, jump);
        }
        else
        {
            HandleAirborneMovement();
        }

        ScaleCapsuleForCrouching(crouch);
        PreventStandingInLowHeadroom();

        // send input and other state parameters to the animator
        UpdateAnimator(move);
    }

    void ScaleCapsuleForCrouching(bool crouch)
    {
        if (m_IsGrounded && crouch)
        {
            // Returning here when already crouched stops the capsule from being halved again on
            // every call.
            if (m_Crouching) return;
            m_Capsule.height = m_Capsule.height / 2f;
            m_Capsule.center = m_Capsule.center / 2f;
            m_Crouching = true;
        }
        else if (m_Rigidbody)
        {
            // A sphere of half the capsule radius is cast upward from just above the feet over the
            // standing height; any hit means there is no room to stand, so the character stays
            // crouched.
            Ray crouchRay = new Ray(m_Rigidbody.position + Vector3.up * m_Capsule.radius * k_Half, Vector3.up);
            float crouchRayLength = m_CapsuleHeight - m_Capsule.radius * k_Half;
            if (Physics.SphereCast(crouchRay, m_Capsule.radius * k_Half, crouchRayLength, Physics.AllLayers, QueryTriggerInteraction.Ignore))
            {
                m_Crouching = true;
                return;
            }
            // Standing restores the height and center saved in Start.
            m_Capsule.height = m_CapsuleHeight;
            m_Capsule.center = m_CapsuleCenter;
            m_Crouching = false;
        }
    }

    void PreventStandingInLowHeadroom()
    {
        // prevent standing up in crouch-only zones
        if (!m_Crouching && m_Rigidbody)
        {
            Ray crouchRay = new Ray(m_Rigidbody.position + Vector3.up * m_Capsule.radius * k_Half, Vector3.up);
            float crouchRayLength = m_CapsuleHeight - m_Capsule.radius * k_Half;
            if (Physics.SphereCast(crouchRay, m_Capsule.radius * k_Half, crouchRayLength, Physics.AllLayers, QueryTriggerInteraction.Ignore))
            {
                // Only the flag is set here; the capsule size is left as it is.
                m_Crouching = true;
            }
        }
    }

    void UpdateAnimator(Vector3 move)
    {

        // update the animator parameters
        if (m_Animator)
        {

            
            // Forward is damped over 0.1 s, so the value OnAnimatorMove reads trails the latest
            // input.
            m_Animator.SetFloat("Forward", m_ForwardAmount, 0.1f, Time.deltaTime);

            // the anim speed multiplier allows the overall speed of walking/running to be tweaked in the inspector,
            // which affects the movement speed because of the root motion.
            if (m_IsGrounded && move.magnitude > 0)
            {
                // OnAnimatorMove rewrites this multiplier every frame, 1.3 for negative Forward
                // and 1 otherwise, replacing the serialized value.
                m_Animator.speed = m_AnimSpeedMultiplier;
            }
            else
            {
                // don't use that while airborne
                m_Animator.speed = 1;
            }
        }
    }


    void HandleAirborneMovement()
    {
        // apply extra gravity from multiplier:
        Vector3 extraGravityForce = (Physics.gravity * m_GravityMultiplier) - Physics.gravity;
        if (m_Rigidbody)
        {
            // With the default multiplier of 2 the extra force equals one more Physics.gravity,
            // doubling gravity while airborne.
            m_Rigidbody.AddForce(extraGravityForce);

            // While rising the check distance drops to 0.01 so the character is not treated as
            // grounded just after leaving the floor; once falling the original distance returns.
            m_GroundCheckDistance = m_Rigidbody.velocity.y < 0f ? m_OrigGroundCheckDistance : 0.01f;
            
        }
    }

    void HandleGroundedMovement(bool crouch, bool jump)
    {
        // check whether conditions are right to allow a jump:
        if (jump && !crouch)
        {
            // jump!
            if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("Grounded"))
            {
                // A jump starts only from the animator state named Grounded on layer 0; vertical
                // velocity becomes m_JumpPower, 12 by default, keeping horizontal velocity.
                m_Rigidbody.velocity = new Vector3(m_Rigidbody.velocity.x, m_JumpPower, m_Rigidbody.velocity.z);
                m_IsGrounded = false;
                m_Animator.applyRootMotion = false;
                m_GroundCheckDistance = 0.1f;
            }
        }
    }

    void ApplyExtraTurnRotation()
    {
        // help the character turn faster (this is in addition to root rotation in the animation)
        float turnSpeed = Mathf.Lerp(m_StationaryTurnSpeed, m_MovingTurnSpeed, m_ForwardAmount);
        // m_TurnAmount is in radians and the speed in degrees per second; with both speeds at the
        // default 360, a turn of 1.57 over a 0.02 s step rotates about 11.3 degrees.
        transform.Rotate(0, m_TurnAmount * turnSpeed * Time.deltaTime, 0);
    }

    public void OnCollisionEnter(Collision c)
    {
        if (c.gameObject.CompareTag("Wall") || c.gameObject.CompareTag("LevelObject"))
        {
            // Nothing in this class clears the flag, so it stays true after the first hit on a
            // Wall or LevelObject.
            hasCollision = true;
        }
    }

    public void OnAnimatorMove()
    {
        Animator anim = this.gameObject.GetComponent<Animator>();
        float modifier = moveSpeed;
        if (anim && !dieded)
        {
            Vector3 newPos = transform.position;
            float forwardValue = anim.GetFloat("Forward");
            // Negative Forward moves at half speed, zero Forward does not move, and positive
            // Forward uses full moveSpeed.
            if(forwardValue < 0)
            {
                modifier /= 2f;
                m_AnimSpeedMultiplier = 1.3f;
            }
            else if(forwardValue ==0)
            {
                modifier = 0;
                m_AnimSpeedMultiplier = 1;
            }
            else
            {
                modifier = moveSpeed;
                m_AnimSpeedMultiplier = 1;
            }
            var rot = transform.localRotation.eulerAngles.y;
            
            if (backwards)
            {
                Debug.Log("here?");
                // The yaw is mirrored for a flipped character, e.g. 30 degrees becomes 330.
                rot = (360 - rot) % 360;
            }
            
            // The yaw is split into a quadrant and the fraction through it: 30 degrees gives angle
            // 0.33 and angle2 0.67, so z gets two thirds of the step and x one third. The branches
            // rotate this split so it meets at the quadrant edges: at 90 the whole step goes to
            // +x, at 180 to -z, at 270 to -x.
            var angle = rot % 90 / 90;
            var angle2 = 1 - angle;

            if (rot >= 0 && rot < 90) //+ x, + z
            {
                newPos.z += forwardValue * angle2 * modifier * Time.deltaTime;
                newPos.x += forwardValue * angle * modifier * Time.deltaTime;
            }
            else if (rot >= 90 && rot < 180)//- z, + x
            {
                newPos.z -= forwardValue * angle * modifier * Time.deltaTime;
                newPos.x += forwardValue * angle2 * modifier * Time.deltaTime;
            }
            else if (rot >= 180 && rot < 270)//- x, - z
            {
                newPos.z += forwardValue * angle2 * -1 * modifier * Time.deltaTime;
                newPos.x += forwardValue * angle * -1 * modifier * Time.deltaTime;
            }
            else if (rot >= 270 && rot < 360)//- z, - x
            {
                newPos.z -= forwardValue * angle * -1 * modifier * Time.deltaTime;
                newPos.x += forwardValue * angle2 * -1 * modifier * Time.deltaTime;
            }
            transform.position = newPos;
            oldPosition = newPos;
        }
    }

    void CheckGroundStatus()
    {
        RaycastHit hitInfo;
        // 0.1f is a small offset to start the ray from inside the character
        // it is also good to note that the transform position in the sample assets is at the base of the character
        if (Physics.Raycast(transform.position + (Vector3.up * 0.1f), Vector3.down, out hitInfo, m_GroundCheckDistance))
        {
            m_GroundNormal = hitInfo.normal;
            
            m_IsGrounded = true;
            
            // Root motion is switched off whether or not the ray hits, leaving the position to
            // OnAnimatorMove and physics.
            m_Animator.applyRootMotion = false;
        }
        else
        {
            m_IsGrounded = false;
            m_GroundNormal = Vector3.up;
            if (m_Animator)
            {
                m_Animator.applyRootMotion = false;
            }
        }
    }
}
