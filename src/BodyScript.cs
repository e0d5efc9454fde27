/*
 * Builds and runs one player's ragdoll-like body. Start creates legs, head and arms from prefabs,
 * hinges them to this rigidbody, tints them from game.colors[number] and picks a key by number.
 * Each frame Update first drives the leg motors in the folding direction and enables uprighting
 * torque; touch, mouse, key or the bot state machine (BOTWrk) may then raise the legs, clear
 * allowTorque, or apply a jump impulse if a foot has touched something. FixedUpdate reads
 * allowTorque and the feet's collided flags to push the body upright. Dismember frees the parts
 * and raises DeadEvent, and five seconds later Update calls Reset, which destroys the parts and
 * reruns Start.
 */
using System;
using UnityEngine;

public class BodyScript : MonoBehaviour {
    public delegate void VoidDelegate();
    /// <summary>
    /// Raised by Dismember, at most once per life, because Dismember returns early while dead is
    /// set.
    /// </summary>
    public event VoidDelegate DeadEvent;
    /// <summary>
    /// When true, Update runs BOTWrk instead of reading touch, mouse or key input; SetBot and Unbot
    /// change it.
    /// </summary>
    private bool BOT;
    public float rotforce = 1.0f;
    public float kickImpulse = 10.0f;
    /// <summary>
    /// Leg motor speed magnitude: Update drives the legs at minus this value every frame, and
    /// Action switches them to plus this value for frames with a press or hold.
    /// </summary>
    public float legRaiseSpeed = 270;
    /// <summary>
    /// Selects the color from game.colors, the layer (8 + number), the names given to every part
    /// and, for 0 to 9, the control key.
    /// </summary>
    public int number;
    public Vector3 spawnPos;
    public float maxAccel = 100.0f;

    private Vector2 oldvel;
	private float legSpeed;
    public bool team;
    public float debug;

    public AudioClip fusrodah;
    public AudioClip deniedS;
    public Texture2D fusrotex;

    /// <summary>
    /// Start replaces this for numbers 0 to 9; any other number keeps the key it already has.
    /// </summary>
    private KeyCode mykey = KeyCode.Space;

    public bool indestructible = false;
    public bool dead = false;

    private Game game;

	private bool pressed;
	public GameObject legBack;
	private HingeJoint2D back;
	public GameObject legFront;
	private HingeJoint2D front;
	public GameObject head;
    private float deadTimer = 0;
    public GameObject leftArm;
    public GameObject rightArm;
    public Color color;
    private bool allowTorque = true;
    /// <summary>
    /// Filled by Start: [0] is the back leg and [1] the front leg. Their collided flags gate both
    /// the pushups and the uprighting torque.
    /// </summary>
    public Feet[] feets;

    public GameObject leftLegBack;
    public GameObject leftLegFront;

    public GameObject rightLegBack;
    public GameObject rightLegFront;

    public GameObject arm;

    public GameObject leftHead;
    public GameObject rightHead;

    public GUITexture button;

    public Texture2D buttonUp;
    public Texture2D buttonDown;
    public Texture2D CPUTex;

    private Rect buttonRect;

    /// <summary>
    /// Besides hiding the head now, the stored flag is reapplied by Start whenever the head is
    /// rebuilt, and it makes SetKinematic skip the head.
    /// </summary>
    public bool headless 
    {
        set 
        {
            head.gameObject.SetActive(!value);
            _headless = value;
        }
    }
    /// <summary>
    /// Same pattern as headless, for both arms.
    /// </summary>
    public bool armless 
    {
        set 
        {
            leftArm.gameObject.SetActive(!value);
            rightArm.gameObject.SetActive(!value);
            _armless = value;
        }
    }
    private bool _headless = false;
    private bool _armless = false;

    /// <summary>
    /// Looked up lazily by name in BOTWrk.
    /// </summary>
    GameObject ball;

    /// <summary>
    /// Bot state. aikicktime ends the current kick hold, aiidletime is the earliest time idle may
    /// act again, and aitolerance is the patience deadline that lets the bot act regardless of
    /// other players.
    /// </summary>
    AIState ais = AIState.idle;
    float aikicktime;
    float aiidletime;
    float aitolerance;
    /// <summary>
    /// Foot probe point last computed by BallCloseToLeg.
    /// </summary>
    Vector3 point;
    enum AIState {
        idle,
        follow,
        kicking
    }
	// Use this for initialization
	void Start () {
        // Start also runs again from Reset, so physics is re-enabled and leftover motion cleared
        // on every respawn.
        GetComponent<Rigidbody2D>().isKinematic = false;
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        GetComponent<Rigidbody2D>().angularVelocity = 0.0f;
		pressed = false;
        game = FindObjectOfType<Game>();

        // Pixel rectangle read once; it is used for pointer hit tests and for the sideways offset
        // in Pushup.
        buttonRect = button.GetScreenRect();
        // Button tint is half the player color, with 0.3 subtracted from its alpha.
        button.color = game.colors[number]/2;
        button.color -= new Color(0,0,0,0.3f);

        // Without the label on Android, later code fetches the GUIText and checks it for null
        // before touching its color.
        if (Application.platform == RuntimePlatform.Android) 
        {
            Destroy(button.GetComponent<GUIText>());
        }

        // Each part is named with this digit string. BoxingGloveComponent reads the first
        // character of its parent's name as the player number and treats one-character names as
        // player parts.
        name = number.ToString();
        transform.position = spawnPos;
        transform.rotation = Quaternion.identity;

        // team picks the mirrored prefabs and mirrors the x offsets. All parts are placed relative
        // to the spawn position and hinged to this rigidbody.
        if (!team)
        {
            legBack = Instantiate(leftLegBack, new Vector3(0.25f, -1.75f, -0.01f) + transform.position, Quaternion.identity) as GameObject;
            legFront = Instantiate(leftLegFront, new Vector3(-0.25f, -1.75f, -0.02f) + transform.position, Quaternion.identity) as GameObject;
            head = Instantiate(leftHead, new Vector3(0.125f, 1.5f, -0.01f) + transform.position, Quaternion.identity) as GameObject;
            back = legBack.GetComponent<HingeJoint2D>();
            back.connectedBody = GetComponent<Rigidbody2D>();
            front = legFront.GetComponent<HingeJoint2D>();
            front.connectedBody = GetComponent<Rigidbody2D>();
            head.GetComponent<HingeJoint2D>().connectedBody = GetComponent<Rigidbody2D>();
        }
        else
        {
            legBack = Instantiate(rightLegBack, new Vector3(-0.25f, -1.75f, -0.01f) + transform.position, Quaternion.identity) as GameObject;
            legFront = Instantiate(rightLegFront, new Vector3(0.25f, -1.75f, -0.02f) + transform.position, Quaternion.identity) as GameObject;
            head = Instantiate(rightHead, new Vector3(-0.125f, 1.5f, -0.1f) + transform.position, Quaternion.identity) as GameObject;
            back = legBack.GetComponent<HingeJoint2D>();
            back.connectedBody = GetComponent<Rigidbody2D>();
            front = legFront.GetComponent<HingeJoint2D>();
            front.connectedBody = GetComponent<Rigidbody2D>();
            head.GetComponent<HingeJoint2D>().connectedBody = GetComponent<Rigidbody2D>();
        }

        // Both arms come from the same prefab, so only the left one's anchor is mirrored below.
        leftArm = Instantiate(arm, new Vector3(-0.75f, -0.125f, 0.1f)+transform.position, Quaternion.identity) as GameObject;
        rightArm = Instantiate(arm, new Vector3(0.75f, -0.125f, 0.1f) + transform.position, Quaternion.identity) as GameObject;

        leftArm.GetComponent<HingeJoint2D>().connectedBody = GetComponent<Rigidbody2D>();
        rightArm.GetComponent<HingeJoint2D>().connectedBody = GetComponent<Rigidbody2D>();
        // Negate the left arm's connected anchor x so it attaches on the opposite side, for
        // example 0.5 becomes -0.5.
        leftArm.GetComponent<HingeJoint2D>().connectedAnchor = new Vector2(-leftArm.GetComponent<HingeJoint2D>().connectedAnchor.x, leftArm.GetComponent<HingeJoint2D>().connectedAnchor.y);

		// The body and all its parts share one layer per player number, e.g. number 2 gives layer
		// 10.
		gameObject.layer = 8 + number;
		legBack.layer = 8 + number;
		legFront.layer = 8 + number;
		head.layer = 8 + number;
        leftArm.layer = 8 + number;
        rightArm.layer = 8 + number;
		
		// GetComponentsInChildren lists the leg itself first, so index [1] is its first child,
		// which gets the same layer and name.
		legBack.GetComponentsInChildren<Transform>()[1].gameObject.layer = 8 + number;
		legFront.GetComponentsInChildren<Transform>()[1].gameObject.layer = 8 + number;

        legBack.GetComponentsInChildren<Transform>()[1].gameObject.name = number.ToString();
        legFront.GetComponentsInChildren<Transform>()[1].gameObject.name = number.ToString();

        feets = new Feet[2];
        feets[0] = legBack.GetComponent<Feet>();
        feets[1] = legFront.GetComponent<Feet>();

        legBack.name = number.ToString();
        legFront.name = number.ToString();
        head.name = number.ToString();
        leftArm.name = number.ToString();
        rightArm.name = number.ToString();

        // Limbs use slightly darker shades of the player color than the torso.
        leftArm.GetComponent<Renderer>().material.color = game.colors[number] * 0.85f;
        rightArm.GetComponent<Renderer>().material.color = game.colors[number] * 0.85f;
        legBack.GetComponent<Renderer>().material.color = game.colors[number] * 0.87f;
        legFront.GetComponent<Renderer>().material.color = game.colors[number] * 0.87f;
        head.GetComponent<Renderer>().material.color = game.colors[number] * new Color(0.95f, 0.95f, 0.95f, 0.95f);
        GetComponent<Renderer>().material.color = game.colors[number] * 0.9f;

        legBack.GetComponentsInChildren<Transform>()[1].GetComponent<Renderer>().material.color = game.colors[number] * 0.85f;
        legFront.GetComponentsInChildren<Transform>()[1].GetComponent<Renderer>().material.color = game.colors[number] * 0.85f;

        // Reapply the flags, since the rebuilt head and arms are fresh instances.
        if (_headless) {
            head.gameObject.SetActive(false);
        } else {
            head.gameObject.SetActive(true);
        }

        if (_armless) {
            leftArm.gameObject.SetActive(false);
            rightArm.gameObject.SetActive(false);
        } else {
            leftArm.gameObject.SetActive(true);
            rightArm.gameObject.SetActive(true);
        }

        // Numbers 0 to 9 map to fixed keys; other numbers leave mykey unchanged.
        switch (number)
        {
            case 0:
                mykey = KeyCode.Z;
                break;

            case 1:
                mykey = KeyCode.X;
                break;

            case 2:
                mykey = KeyCode.A;
                break;

            case 3:
                mykey = KeyCode.Q;
                break;

            case 4:
                mykey = KeyCode.W;
                break;

            case 5:
                mykey = KeyCode.M;
                break;

            case 6:
                mykey = KeyCode.N;
                break;
            case 7:
                mykey = KeyCode.K;
                break;

            case 8:
                mykey = KeyCode.I;
                break;

            case 9:
                mykey = KeyCode.U;
                break;
        }
		pressed = false;
	}

    /// <summary>
    /// Head and arms are skipped while they are flagged off.
    /// </summary>
    public void SetKinematic(bool b)
    {
        GetComponent<Rigidbody2D>().isKinematic = b;
        if (!_headless)
            head.GetComponent<Rigidbody2D>().isKinematic = b;
        if (!_armless)
            leftArm.GetComponent<Rigidbody2D>().isKinematic = b;
        if (!_armless)
            rightArm.GetComponent<Rigidbody2D>().isKinematic = b;
        legFront.GetComponent<Rigidbody2D>().isKinematic = b;
        legBack.GetComponent<Rigidbody2D>().isKinematic = b;
    }

    /// <summary>
    /// Angular velocity is not cleared here; Start does that when called through Reset.
    /// </summary>
    public void ResetPos()
    {
        transform.position = spawnPos;
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        transform.localRotation = Quaternion.identity;
    }

	/// <summary>
	/// Destroys the current parts, and Start then instantiates new ones and rewires hinges, layers,
	/// colors and feets.
	/// </summary>
	public void Reset() {
        Destroy(leftArm);
        Destroy(rightArm);
        Destroy(head);
        Destroy(legFront);
        Destroy(legBack);

        dead = false;
        ResetPos();
        Start();
	}

    /// <summary>
    /// Overrides Update's default negative leg speed for this frame, so the legs swing up while
    /// input is active.
    /// </summary>
    private void Action()
    {
		legSpeed = legRaiseSpeed;
		MoveLeg ();
    }

    /// <summary>
    /// Runs only on the first call per life. It schedules the respawn five seconds ahead, removes
    /// every hinge so the parts fall free, and moves them to layer 0.
    /// </summary>
    public void Dismember()
    {
        if (!dead)
        {
            deadTimer = Time.time + 5f;

            dead = true;
            if (DeadEvent != null)
                DeadEvent();

            Destroy(legBack.GetComponent<HingeJoint2D>());
            legBack.layer = 0;

            Destroy(legFront.GetComponent<HingeJoint2D>());
            legFront.layer = 0;

            Destroy(head.GetComponent<HingeJoint2D>());
            head.layer = 0;

            Destroy(leftArm.GetComponent<HingeJoint2D>());
            leftArm.layer = 0;

            Destroy(rightArm.GetComponent<HingeJoint2D>());
            rightArm.layer = 0;
            // Gore particles play only on parts still active; the legs have no such check.
            if (Game.options.gore)
            {
                legFront.GetComponentInChildren<ParticleSystem>().Play();
                if (head.gameObject.activeSelf)
                {
                    head.GetComponentInChildren<ParticleSystem>().Play();
                }
                if (leftArm.gameObject.activeSelf)
                {
                    leftArm.GetComponentInChildren<ParticleSystem>().Play();
                }
                legBack.GetComponentInChildren<ParticleSystem>().Play();
                if (rightArm.gameObject.activeSelf)
                {
                    rightArm.GetComponentInChildren<ParticleSystem>().Play();
                }
            }
        }
    }

    /// <summary>
    /// Hides the body and all parts, clears the button image and makes the label fully transparent.
    /// </summary>
    public void Deactivate()
    {
        button.texture = null;
        gameObject.SetActive(false);
        legBack.gameObject.SetActive(false);
        legFront.gameObject.SetActive(false);
        rightArm.gameObject.SetActive(false);
        leftArm.gameObject.SetActive(false);
        head.gameObject.SetActive(false);
        var txt = button.GetComponent<GUIText>();
        if (txt != null)
            txt.color = new Color(0, 0, 0,0);
    }
    /// <summary>
    /// Shows everything again, then Reset destroys and recreates the parts.
    /// </summary>
    public void Activate()
    {
        button.texture = buttonUp;
        gameObject.SetActive(true);
        legBack.gameObject.SetActive(true);
        legFront.gameObject.SetActive(true);
        rightArm.gameObject.SetActive(true);
        leftArm.gameObject.SetActive(true);
        head.gameObject.SetActive(true);
        var txt = button.GetComponent<GUIText>();
        if (txt != null)
            txt.color = new Color(0, 0, 0,0.5f);
        Reset();
    }

    /// <summary>
    /// Has an effect only for an active body. If no press has been registered since Start, the body
    /// becomes a bot with the CPU image and a hidden label; otherwise it returns to human control.
    /// </summary>
    public void SetBot()
    {
        if (gameObject.activeSelf)
        {
            if (!pressed)
            {
                BOT = true;
                button.texture = CPUTex;
                var txt = button.GetComponent<GUIText>();
                if (txt != null)
                    txt.color = new Color(0, 0, 0,0);
            }
            else
            {
                BOT = false;
                button.texture = buttonUp;
                var txt = button.GetComponent<GUIText>();
                if (txt != null)
                    txt.color = new Color(0, 0, 0, 0.5f);
            }
        }
    }

    public void Unbot()
    {
        button.texture = buttonUp;
        BOT = false;
    }

	/// <summary>
	/// Drives the two leg motors in opposite directions, with the sign mirrored by team. For team
	/// false and legSpeed 270, the front motor gets -270 and the back motor +270.
	/// </summary>
	private void MoveLeg()
    {
        JointMotor2D frontMotor;
        frontMotor = new JointMotor2D();

        JointMotor2D backMotor;
        backMotor = new JointMotor2D();

        frontMotor.maxMotorTorque = 1000;
        backMotor.maxMotorTorque = 1000;

		if (!team)
        {
			frontMotor.motorSpeed = - legSpeed;
			backMotor.motorSpeed = legSpeed;
		}
		else
        {
			frontMotor.motorSpeed = legSpeed;
			backMotor.motorSpeed = - legSpeed;
		}
        front.motor = frontMotor;
        back.motor = backMotor;
	}


    /// <summary>
    /// Works only if a foot has touched something. Clearing both flags allows one jump per contact.
    /// The sideways impulse scales with the pointer's distance from the button center over the
    /// button width: a press at the right edge gives 0.5 × kickImpulse. The upward impulse is
    /// kickImpulse plus a random integer from 0 to 24.
    /// </summary>
    private void Pushup(float tx)
    {
        if (feets[0].collided||feets[1].collided)
        {
            feets[0].collided = false;
            feets[1].collided = false;
            GetComponent<Rigidbody2D>().AddForce((tx - buttonRect.center.x)*transform.right*kickImpulse/buttonRect.width, ForceMode2D.Impulse);
            GetComponent<Rigidbody2D>().AddForce(transform.up * (kickImpulse+UnityEngine.Random.Range(0, 25)), ForceMode2D.Impulse);
            GetComponent<Rigidbody2D>().AddTorque(kickImpulse * (tx - buttonRect.center.x) * 0.35f);
        }
    }

    /// <summary>
    /// Key version: the same contact gate and upward impulse, with a fixed sideways term of
    /// kickImpulse divided by the button width and no torque.
    /// </summary>
    private void Pushup()
    {
        if (feets[0].collided || feets[1].collided)
        {
            feets[0].collided = false;
            feets[1].collided = false;
            GetComponent<Rigidbody2D>().AddForce(transform.right * kickImpulse / (buttonRect.width), ForceMode2D.Impulse);
            GetComponent<Rigidbody2D>().AddForce(transform.up * (kickImpulse + UnityEngine.Random.Range(0, 25)), ForceMode2D.Impulse);
        }
    }

    /// <summary>
    /// Bot version: tx is a fraction from -1 to 1, so the sideways impulse is tx × kickImpulse ×
    /// 0.5.
    /// </summary>
    private void BotPushup(float tx)
    {
        if (feets[0].collided || feets[1].collided)
        {
            feets[0].collided = false;
            feets[1].collided = false;
            GetComponent<Rigidbody2D>().AddForce(tx * transform.right * kickImpulse *0.5f, ForceMode2D.Impulse);
            GetComponent<Rigidbody2D>().AddForce(transform.up * (kickImpulse + UnityEngine.Random.Range(0, 25)), ForceMode2D.Impulse);
        }
    }

    /// <summary>
    /// While a foot is in contact and no button is held, applies torque toward upright. angular = z
    /// - 180, and (|angular| - 180) × sign(angular) gives the signed tilt. For z = 10 that is 10,
    /// so the torque is -rotforce × (10 + damping); for z = 350 it is -10. Damping is angular
    /// velocity clamped to ±200 and divided by 3, or by 20 in sanicMode, which also triples the
    /// torque.
    /// </summary>
    void FixedUpdate()
    {
        if (feets[0].collided || feets[1].collided)
        {
            if (allowTorque && !dead)
            {
                float angular = transform.rotation.eulerAngles.z - 180;
                var damping = Mathf.Clamp(GetComponent<Rigidbody2D>().angularVelocity, -200f, 200f) / (Game.options.sanicMode ? 20f : 3);
                GetComponent<Rigidbody2D>().AddTorque(
                    (Game.options.sanicMode?3: 1)*-rotforce*((Mathf.Abs(angular)-180)*Mathf.Sign(angular)+damping),
                    ForceMode2D.Force);
            }
        }
    }

    /// <summary>
    /// Bot equivalent of a press: spin the front leg, raise the legs, and jump with sideways
    /// fraction ofs.
    /// </summary>
    void InputBegin(float ofs)
    {
        // legSpeed is -legRaiseSpeed here because Update set it before BOTWrk. With 270 and team
        // false, the front leg gains +13.5.
        feets[1].GetComponent<Rigidbody2D>().angularVelocity += team ? legSpeed / 20f : -legSpeed / 20f;
        Action();
        BotPushup(ofs);
    }

    /// <summary>
    /// Bot equivalent of holding: legs stay raised and uprighting torque is off this frame.
    /// </summary>
    void InputStat()
    {
        allowTorque = false;
        Action();
    }

	// Update is called once per frame
	void Update () 
    {
        if (!dead)
        {
		    legSpeed = -legRaiseSpeed;
            MoveLeg();

            allowTorque = true;

            if (!BOT)
            {
                //touch
                if (Application.platform == RuntimePlatform.Android)
                {
                    if (Input.touchCount > 0)
                    {
                        Touch[] touches = Input.touches;
                        foreach (Touch t in touches)
                        {
                            if (buttonRect.Contains(t.position))
                            {
                                pressed = true;
                                if (t.phase == TouchPhase.Began)
                                {
                                    feets[1].GetComponent<Rigidbody2D>().angularVelocity += team ? legSpeed / 20f : -legSpeed / 20f;
                                    Action();
                                    Pushup(t.position.x);
                                    button.texture = buttonDown;
                                }
                                if (t.phase == TouchPhase.Stationary)
                                {
                                    allowTorque = false;
                                    Action();
                                }
                                if (t.phase == TouchPhase.Ended)
                                {
                                    button.texture = buttonUp;
                                }
                            }
                        }
                    }
                }
                else if (buttonRect.Contains(Input.mousePosition))
                {
                    pressed = true;
                    if (Input.GetMouseButtonDown(0))
                    {
                        feets[1].GetComponent<Rigidbody2D>().angularVelocity += team ? legSpeed / 20f : -legSpeed / 20f;
                        Action();
                        Pushup(Input.mousePosition.x);
                        button.texture = buttonDown;
                    }
                    if (Input.GetMouseButton(0))
                    {
                        allowTorque = false;
                        Action();
                    }
                    if (Input.GetMouseButtonUp(0))
                    {
                        button.texture = buttonUp;
                    }
                }
                //keyboard
                else
                {
                    if (Input.GetKeyDown(mykey))
                    {
                        pressed = true;
                        feets[1].GetComponent<Rigidbody2D>().angularVelocity += team ? legSpeed / 20f : -legSpeed / 20f;
                        Action();
                        Pushup();
                        button.texture = buttonDown;
                    }
                    if (Input.GetKey(mykey))
                    {
                        allowTorque = false;
                        Action();
                    }
                    if (Input.GetKeyUp(mykey))
                    {
                        button.texture = buttonUp;
                    }
                }
            }
            else
            {
                BOTWrk();
            }

            // In the Windows editor, Space gives an extra jump from the button center and holds
            // the legs up.
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                if (Input.GetKeyDown(KeyCode.Space))
                {
                    Pushup(buttonRect.center.x);
                    feets[1].GetComponent<Rigidbody2D>().angularVelocity += team ? legSpeed / 20f : -legSpeed / 20f;
                }
                if (Input.GetKey(KeyCode.Space))
                {
                    Action();
                }
            }
			oldvel = GetComponent<Rigidbody2D>().velocity;

            // V, or straying more than 30 units from x = 0, kills the body.
            if (Input.GetKeyDown(KeyCode.V))
            {
                Dismember();
            }
            if (Mathf.Abs(transform.position.x) > 30f)
            {
                Dismember();
            }
        }
        else if (Time.time > deadTimer)
        {
            Reset();
        }
	}

    /// <summary>
    /// Probe point in local space at x 1.34 (negated for team true) and y -1.05, moved into world
    /// space. Comparing squared distances avoids a square root.
    /// </summary>
    bool BallCloseToLeg(float dist)
    {
        point = transform.TransformPoint(new Vector3((team?-1:1)*1.34f, -1.05f, 0.0f));
        if((ball.transform.position-point).sqrMagnitude < dist*dist)
        {
            return true;
        }
        return false;
    }

    bool BallIsLeft()
    {
        if(ball.transform.position.x < transform.position.x)
            return true;
        return false;
    }

    /// <summary>
    /// Inclusive x range between own x and own x + x, swapped when x is negative. With own x 2 and
    /// x -6, the range is [-4, 2].
    /// </summary>
    bool BallIsInDeltaX(float x)
    {
        float max = transform.position.x + x;
        float min = transform.position.x;

        if(min > max)
        {
            float h = min;
            min = max;
            max = h;
        }
        if(ball.transform.position.x >= min)
        {
            if(ball.transform.position.x <= max)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same range test over Game.bodies, skipping itself and dead bodies, and counting only bodies
    /// below y 6.
    /// </summary>
    bool SomeoneIsInFront(float dist)
    {
        foreach(BodyScript b in Game.bodies)
        {
            if(b.number == number || b.dead)
            {
                continue;
            }
            float max = transform.position.x + dist;
            float min = transform.position.x;

            if(min > max)
            {
                float h = min;
                min = max;
                max = h;
            }
            if(b.transform.position.x >= min)
            {
                if(b.transform.position.x <= max)
                {
                    if(b.transform.position.y < 6)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// True when the ball is right of this body but its x predicted 0.6 s ahead is left of it. With
    /// own x 0, ball x 2 and velocity -5, the prediction is -1, so the result is true.
    /// </summary>
    bool BallIsFlyingToMe_Left()
    {
        if(transform.position.x > ball.transform.position.x + ball.GetComponent<Rigidbody2D>().velocity.x*0.6f)
        {
            if(ball.transform.position.x > transform.position.x)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Mirror of the left check: ball currently to the left, predicted to pass to the right.
    /// </summary>
    bool BallIsFlyingToMe_Right()
    {
        if(transform.position.x < ball.transform.position.x + ball.GetComponent<Rigidbody2D>().velocity.x*0.6f)
        {
            if(ball.transform.position.x < transform.position.x)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Any call made while ball is unset only looks the ball up, so the bot starts acting one frame
    /// later.
    /// </summary>
    void BOTWrk()
    {
        if(ball == null)
        {
            ball = GameObject.Find("Ball(Clone)");
            return;
        }
        allowTorque = true;
        switch (ais)
        {
            case AIState.idle:
                // Idle acts only after aiidletime.
                if (aiidletime < Time.time)
                {
                    if (BallCloseToLeg(1))
                    {
                        //if player is not about to kick it or we are impatient or impbots option enabled or we have superkick
                        if (!SomeoneIsInFront(team ? -5 : 5) || aitolerance < Time.time ||  Game.options.impBots || legFront.GetComponent<SuperKickComponent>()!=null)
                        {
                            ais = AIState.kicking;
                            aikicktime = Time.time + 0.3f;
                            InputBegin(0);

                            // New patience of 1 to 8 seconds, or none with impBots.
                            aitolerance = Time.time + (Game.options.impBots ? 0 : UnityEngine.Random.Range(1f, 8f));
                        }
                    }
                    else if (ball.transform.position.y < 5)
                    {
                        // With the ball low and not within 6 units ahead, hop only when upright.
                        // 180 - |180 - z| < 5 means within 5 degrees of 0 on either side, e.g. z
                        // 357 gives 3. The angular velocity limit is one-sided.
                        if (!BallIsInDeltaX(team ? -6 : 6) || Game.options.impBots)
                        {
                            if (180 - Mathf.Abs(180 - transform.rotation.eulerAngles.z) < 5 && GetComponent<Rigidbody2D>().angularVelocity < 3)
                            {
                                ais = AIState.follow;
                            }
                        }
                    }
                    else if (team ? BallIsFlyingToMe_Right() : BallIsFlyingToMe_Left())
                    {
                        ais = AIState.kicking;
                        aikicktime = Time.time + 0.3f;
                        InputBegin(0);
                    }
                    else
                    {
                        ais = AIState.follow;
                    }
                }
                break;
            case AIState.kicking:

                // Hold the kick for 0.3 s, then go idle with 2 to 16 seconds of new patience.
                if (aikicktime < Time.time)
                {
                    ais = AIState.idle;
                    aitolerance = Time.time + (Game.options.impBots ? 0 : UnityEngine.Random.Range(2f, 16f));
                }
                else
                {
                    InputStat();
                }
                break;
            case AIState.follow:
                // Hop toward the ball once upright. The offset is clamp((ball x - x) × 0.1, -1,
                // 1): a ball 4 units right gives 0.4. Setting aikicktime to now makes kicking
                // return to idle on the next call, and idle waits 0.2 to 1.3 s.
                if (180 - Mathf.Abs(180 - transform.rotation.eulerAngles.z) < 5 && GetComponent<Rigidbody2D>().angularVelocity < 3)
                {
                    aiidletime = Time.time + (Game.options.impBots?UnityEngine.Random.Range(0,0.05f): UnityEngine.Random.Range(0.2f, 1.3f));
                    aikicktime = Time.time;
                    ais = AIState.kicking;
                    aitolerance = Time.time + (Game.options.impBots ? 0 : UnityEngine.Random.Range(2f, 16f));
                    InputBegin(Mathf.Clamp((ball.transform.position.x - transform.position.x)*0.1f,-1,1));
                }
                else if (aitolerance < Time.time)
                {
                    aitolerance = Time.time + (Game.options.impBots ? 0 : UnityEngine.Random.Range(2f, 16f));
                    ais = AIState.kicking;
                }
                break;
        }
    }
}
