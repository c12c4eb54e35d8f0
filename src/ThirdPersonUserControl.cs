using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Reads the local player's input and passes a camera-relative move to ThirdPersonCharacter. It
/// also handles hiding, freezing and respawning on death.
/// </summary>
[RequireComponent(typeof(ThirdPersonCharacter))]
public class ThirdPersonUserControl: Photon.MonoBehaviour
{
    private ThirdPersonCharacter m_Character; // A reference to the ThirdPersonCharacter on the object
    public Transform m_Cam;                  // A reference to the main camera in the scenes transform
    private Vector3 m_CamForward;             // The current forward direction of the camera
    private Vector3 m_Move;                   // the world-relative desired move direction, calculated from the camForward and user input.
    private bool m_Jump;
    public float rotateSpeed;

    Vector3 offset;

    public float initialMoveSpeed;
    public bool invertedControls;
    public GameObject ThirdPersonCam;
    private const float Y_ANGLE_MIN = 0;
    private const float Y_ANGLE_MAX = 0.05f;

    private const float X_ANGLE_MIN = -1;
    private const float X_ANGLE_MAX = 1;

    private bool check = false;
    
    public object[] paramaters;

    float initialMoveSpeedMultiplier;

    Vector3 initialScale;

    void Awake()
    {
        // Only the owning client registers itself. GameManager.Start checks this to avoid spawning
        // a second local player.
        if (photonView.isMine)
        {
            PlayerManager.LocalPlayerInstance = this.gameObject;
        }
    }

    private void Start()
    {
        initialMoveSpeedMultiplier = gameObject.GetComponent<ThirdPersonCharacter>().m_MoveSpeedMultiplier;
        initialScale = gameObject.transform.localScale;

        // get the transform of the main camera
        if (Camera.main != null)
        {
            m_Cam = Camera.main.transform;
        }
        else
        {
            Debug.LogWarning(
                "Warning: no main camera found. Third person character needs a Camera tagged \"MainCamera\", for camera-relative controls.", gameObject);
        }
        // Steering follows ThirdPersonCam whatever Camera.main returned. The lookup above only
        // produces the warning.
        m_Cam = ThirdPersonCam.transform;


        // get the third person character ( this should never be null due to require component )
        m_Character = GetComponent<ThirdPersonCharacter>();

        ThirdPersonCam.gameObject.SetActive(true);

        GameManager.Instance.ActiveCam = ThirdPersonCam;

        check = false;
    }

    /// <summary>
    /// Zeroing moveSpeed stops translation in OnAnimatorMove, but Move still turns and jumps the
    /// character.
    /// </summary>
    public void FreezeAllMotorFunctions()
    {
        gameObject.GetComponent<ThirdPersonCharacter>().m_MoveSpeedMultiplier = 0;
        gameObject.GetComponent<ThirdPersonCharacter>().moveSpeed = 0;
    }

    /// <summary>
    /// Runs through Invoke 3 s after onDeath, so renaming this method breaks respawn.
    /// </summary>
    public void Respawn()
    {
        gameObject.transform.position = new Vector3(0f, 0f, 0f);

        GameManager.Instance.player.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        onRespawn();

        
        
    }

    public void ResumeAllMotorFunctions()
    {
        gameObject.GetComponent<ThirdPersonCharacter>().moveSpeed = initialMoveSpeed;
        gameObject.GetComponent<ThirdPersonCharacter>().m_MoveSpeedMultiplier = initialMoveSpeedMultiplier;
    }

    /// <summary>
    /// Hides every renderer, takes 5 s off the local player's timer, freezes motion, then schedules
    /// Respawn.
    /// </summary>
    public void onDeath()
    {
        
        m_Character.dieded = true;
        SkinnedMeshRenderer[] list = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer smr in list)
        {
            smr.enabled = false;
        }
        MeshRenderer[] list2 = gameObject.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer smr in list2)
        {
            smr.enabled = false;
        }
        GameManager.Instance.player.GetComponent<PlayerTimer>().removeTime(5f);

        FreezeAllMotorFunctions();
        Invoke("Respawn", 3.0f);
        

    }
    
    public void onRespawn()
    {
        m_Character.dieded = false;
        SkinnedMeshRenderer[] list = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer smr in list)
        {
            smr.enabled = true;
        }
        MeshRenderer[] list2 = gameObject.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer smr in list2)
        {
            smr.enabled = true;
        }
        ResumeAllMotorFunctions();
        gameObject.GetComponent<ThirdPersonCharacter>().transform.localScale = initialScale;
        // Looks up the child named "kat" by name. If it is renamed, Find returns null and this
        // line throws.
        gameObject.transform.Find("kat").gameObject.SetActive(true);
        
        // Any camera tagged GameOverCamera is removed on respawn.
        GameObject[] cam = GameObject.FindGameObjectsWithTag("GameOverCamera");
        foreach(GameObject c in cam)
        {
            Destroy(c);
        }
        gameObject.GetComponent<ThirdPersonCharacter>().GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        gameObject.GetComponent<ThirdPersonCharacter>().GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        


    }

    private void Update()
    {
        // agr player is online and is mine
        if (PhotonNetwork.connected == true && photonView.isMine)
        {
            // GetButtonDown is true for a single frame, and FixedUpdate may not run in that frame.
            // The press is latched here and cleared after Move uses it.
            if (!m_Jump)
            {
                m_Jump = CrossPlatformInputManager.GetButtonDown("Jump");
            }
            

            // Anything that falls below -10 is put back at (0, 2, 0).
            if (this.transform.position.y < -10.0f)
            {
                this.transform.position = new Vector3(0f, 2f, 0f);
            }
        }
    }


    // Fixed update is called in sync with physics
    private void FixedUpdate()
    {
        // agr player is online and is mine
        if (PhotonNetwork.connected == true && photonView.isMine)
        {
            // read inputs
            float h = CrossPlatformInputManager.GetAxis("Horizontal");
            float v = CrossPlatformInputManager.GetAxis("Vertical");
            bool crouch = false;
            // Steering is halved, so full right gives 0.5, and inverted full right gives -0.5.
            h = h * 0.5f;

            if (invertedControls)
            {

                h = h * -1;
                v = CrossPlatformInputManager.GetAxis("Vertical") * -1;

            }


            // calculate move direction to pass to character
            if (m_Cam != null)
            {
                // calculate camera relative direction to move:
                m_CamForward = Vector3.Scale(m_Cam.forward, new Vector3(1, 0, 1)).normalized;
                // The camera forward is flattened onto the ground, so looking down does not
                // shorten the move.
                m_Move = v * m_CamForward + h * m_Cam.right;
            }
            else
            {
                // we use world-relative directions in the case of no main camera
                m_Move = v * Vector3.forward + h * Vector3.right;
            }



            // pass all parameters to the character control script
            m_Character.Move(m_Move, crouch, m_Jump);
            m_Jump = false;
        }
    }
}
