using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Fusion;
using MoreMountains.Feedbacks;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Networked state is written by the state authority and replicated; the ragdoll root body in
/// ragdollPlayer is what moves the character.
/// </summary>
public class PlayerAvatarScript : NetworkBehaviour
{
    float healthGenPerSec = 0.8f;                   // 체력 회복량(1초당)
    
    [SerializeField]
    [Networked]
    public int faintCount { get; set; } = 3;        // 기절 가능 횟수
    
    public float punchInterval = 0.5f;              // 펀치 입력 간격

    [SerializeField]
    [Networked]
    public float health { get; set; } = 200f;       // 체력

    public float maxHealth = 200f;                  // 최대 체력

    private float moveForce = 350f;                 // 걷기 가속력

    private float runForce = 500f;                  // 달리기 가속력

    private float moveSpeed = 7.5f;                // 걷기 최대 이동속도

    private float runSpeed = 10f;                   // 달리기 최대 이동속도

    private float jumpForce = 12f;                   // 점프 높이
   
    private float punchChargeTime = 3f;             // 펀치 차징타임

    private float stomachOffset = 25f;              // 몸통 조정용 값

    public bool isInSafeZone = true;                 // 안전 상태 표시

    public GameObject ragdollPlayer;                // 레그돌화 된 플레이어 본체

    private Rigidbody physicsBody;                  // 플레이어의 물리 엔진용 Rigidbody

    public ConfigurableJoint hipJoint;              // 힙 조인트
    public ConfigurableJoint stomachJoint;          // 몸통 조인트
    public ConfigurableJoint lowerArmRJoint;        // 오른쪽 팔 아래 조인트
    public ConfigurableJoint lowerArmLJoint;        // 왼쪽 팔 아래 조인트

    public Transform rightHandWeaponAttachPoint;             // 오른쪽 팔 콜라이더
    public Transform leftHandWeaponAttachPoint;              // 왼쪽 팔 콜라이더

    public GameObject rightHandContactedItem;       // 오른쪽 손이 접촉한 아이템
    public GameObject leftHandContactedItem;        // 왼쪽 손이 접촉한 아이템
    

    public NetworkObject rightHandItem;             // 오른쪽 손에 들고 있는 아이템
    public NetworkObject leftHandItem;              // 왼쪽 손에 들고 있는 아이템

    public Transform lowerArmRAni;                  // 오른쪽 팔 애니메이션 조인트 트랜스폼
    public Transform lowerArmLAni;                  // 왼쪽 팔 애니메이션 조인트 트랜스폼

    public Rigidbody leftHandRb;                    // 왼손 리지드바디
    public Rigidbody rightHandRb;                   // 오른손 리지드바디

    public Animator animator;                       // 플레이어 애니메이션 정보

    public Transform animationTransform;            // 외관(캐릭터 모델)

    private GameObject _camera;                     // 카메라(계산을 위해 필요)

    private float jumpduration;                     // 점프 간격

    private bool isRunFeedback;                     // 달릴 때 발생시킬 이펙트 중복 방지용

    private Collider[] childColliders;

    public PlayerScript playerScript;                   // 플레이어 제어 스크립트

    public NetworkObject playerController;              // 씬 컨트롤러 (PlayerController_프리팹) 레퍼런스


    #region get, set
    [SerializeField]
    [Networked]
    public bool RightHandEmpty { get; set; } = true;        // 오른손에 아이템이 없는지 체크
    
    [SerializeField]
    [Networked]
    public bool LeftHandEmpty { get; set; } = true;         // 왼손에 아이템이 없는지 체크
    
    [SerializeField]
    [Networked]
    public int TeamNumber { get; set; } = 2;                // NPC가 팀맘을 체크할 때 쓰는 팀 번호

    [SerializeField]
    [Networked]
    public bool isContactingRightItem { get; set; } = false;      // 오른손이 접촉중인 무기가 있는지 체크

    [SerializeField]
    [Networked]
    public bool isContactingLeftItem { get; set; } = false;       // 왼손이 접촉중인 무기가 있는지 체크

    [SerializeField]
    [Networked]
    public bool rightUseComplete { get; set; } = false;     // 무기 사용 설정 확인(오른손)

    [SerializeField]
    [Networked]
    public bool leftUseComplete { get; set; } = false;      // 무기 사용 설정 확인(왼손)

    [SerializeField]
    [Networked]
    public bool rightPartyComplete { get; set; } = false;   // 장신구 착용 설정 확인(오른손)

    [SerializeField]
    [Networked]
    public bool leftPartyComplete { get; set; } = false;    // 장신구 착용 설정 확인(왼손)

    [SerializeField]
    [Networked]
    public bool rightItemAttached { get; set; } = false;    // 오른손에 무기를 들고 있는지 확인

    [SerializeField]
    [Networked]
    public bool leftItemAttached { get; set; } = false;     // 왼손에 무기를 들고 있는지 확인

    [SerializeField]
    [Networked]
    public bool isContactingRightObject { get; set; } = false;      // 오른손이 접촉한 오브젝트가 있는지 체크

    [SerializeField]
    [Networked]
    public bool isContactingLeftObject { get; set; } = false;       // 왼손이 접촉한 오브젝트가 있는지 체크

    [SerializeField]
    [Networked]
    public bool rightObjectAttached { get; set; } = false;      // 오른손에 오브젝트(장신구)를 들고 있는지 확인

    [SerializeField]
    [Networked]
    public bool leftObjectAttached { get; set; } = false;       // 왼손에 오브젝트(장신구)를 들고 있는지 확인

    [SerializeField]
    [Networked]
    public bool IsGrounded { get; set; }                        // 점프 여부(IsGrounded가 false일 때 점프)

    [SerializeField]
    [Networked]
    public float LeftPunchTime { get; set; }                    // 펀치간 간격(왼손)

  
    [SerializeField]
    [Networked]
    public float RightPunchTime { get; set; }                   // 펀치간 간격(오른손)

    [SerializeField]
    [Networked]
    public float LeftPunchChargeTime { get; set; }              // 펀치가 충전되는 시간(왼손)

    [SerializeField]
    [Networked]
    public float RightPunchChargeTime { get; set; }             // 펀치가 충전되는 시간(오른손)

    [SerializeField]
    [Networked]
    public bool LeftHandUp { get; set; }                        // 펀치 중인 왼손 (펀치 시 손을 완전히 들어올렸는지 확인용)

    [SerializeField]
    [Networked]
    public bool RightHandUp { get; set; }                       // 펀치 중인 오른손 (펀치 시 손을 완전히 들어올렸는지 확인용)

    [SerializeField]
    [Networked]
    public bool IsJumping { get; set; }                         // 점프 여부(IsGrounded가 false일 때 점프)

    [Networked]
    public bool IsWalking { get; set; }                         // 걷기 애니메이션 체크

    [Networked]
    public bool isRunning { get; set; }                         // 달리기 애니메이션 체크

    [SerializeField]
    [Networked]
    public bool IsLeftPunching { get; set; }                    // 펀치 1(왼손)

    [SerializeField]
    [Networked]
    public bool IsRightPunching { get; set; }                   // 펀치 2(오른손)

    [SerializeField]
    [Networked]
    public Quaternion CameraRotation { get; set; }              // 카메라 회전

    [SerializeField]
    [Networked]
    public bool RagdollMode { get; set; }                       // 레그돌 여부

    [SerializeField]
    [Networked]
    public Vector3 AimPoint { get; set; }                       // 조준점

    [SerializeField]
    [Networked]
    public bool isAimUpdate { get; set; }
    #endregion

    public GameObject hitEffectPrefab;                  // 타격 이펙트 프리팹

    public Vector3 aimDir;                              // 조준 방향

    private Camera mainCamera;                          // 메인 카메라

    private Slider _HealthSlider;                       // 체력 UI 슬라이더

    private TMP_Text _faintCountText;                   // 기절 횟수 UI 텍스트

    public PickableItemDetecter rightHandPickableItemDetecter;     // 오른손 아이템 감지기
    public PickableItemDetecter leftHandPickableItemDetecter;      // 왼손 아이템 감지기

    public MMFeedbacks runFeedback;                     // 달리기 이펙트
    public MMFeedbacks stunFeedback;                    // 기절 이펙트

    private NetworkInputData data;                      // 플레이어 입력값

    /// <summary>
    /// Runs once when the network object appears on each peer; it also looks up the scene camera
    /// and the health UI by tag and name, so those objects must exist by then.
    /// </summary>
    public override void Spawned()
    {
        physicsBody = ragdollPlayer.GetComponent<Rigidbody>();

        childColliders = GetComponentsInChildren<Collider>();       // 자식 콜라이더 참조
        foreach (Collider collider1 in childColliders)
        {
            foreach (Collider collider2 in childColliders)
            {
                if (collider1 != collider2)
                {
                    // Every collider under this object ignores every other one, so the ragdoll's
                    // own limbs never push against each other; the double loop makes n×(n−1)
                    // calls, e.g. 20 colliders give 380.
                    Physics.IgnoreCollision(collider1, collider2); // 서로 충돌 무시
                }
            }
        }


        // On a non-server peer all child rigidbodies become kinematic and all joints are removed,
        // so only the server simulates the ragdoll and other peers just follow its synchronized
        // transforms.
        if (!Runner.IsServer)
        {
            foreach (Rigidbody rb in GetComponentsInChildren<Rigidbody>())
            {
                Debug.Log("Before : " + rb.name + rb.isKinematic.ToString());
                rb.isKinematic = true;
                Debug.Log("After : " + rb.name + rb.isKinematic.ToString());
            }
            foreach (Joint joint in GetComponentsInChildren<Joint>())
            {
                Debug.Log("joint " + joint.name);
                Destroy(joint);
            }
        }


        #region Camera
        _camera = GameObject.FindWithTag("MainCamera");         // 메인 카메라를 _camera에 할당
        mainCamera = _camera.GetComponent<Camera>();            // 메인 카메라를 mainCamera에 할당
        #endregion

        #region HealthUI
        _HealthSlider = GameObject.Find("Health_Slider").GetComponent<Slider>();        // HeaderCanvas의 Health_Slider를 _HealthSlider에 할당
        _faintCountText = GameObject.Find("FaintCount_Text").GetComponent<TMP_Text>();  // FaintCount_Text를 _faintCountText에 할당
        _faintCountText.text = faintCount.ToString();                                   // 기절 횟수 UI 초기화
        #endregion

        #region Stance 초기화(펀치 초기화용)
        // Starting both cooldowns at punchInterval lets the first punch fire at once after
        // spawning.
        LeftPunchTime = punchInterval;                                                  // 펀치 차징
        RightPunchTime = punchInterval;                                                 // 펀치 차징
        #endregion
    }

    /// <summary>
    /// All gameplay runs only on the state authority and only while not ragdolled; the cursor lock
    /// above runs on every peer.
    /// </summary>
    public override void FixedUpdateNetwork()
    {
        #region 커서 고정
        if (Input.GetMouseButtonDown(0))
        {
            Cursor.lockState = CursorLockMode.Locked;   // 마우스 고정
        }
        #endregion

        if (HasStateAuthority && !RagdollMode)
        {
            #region 기절

            if(Input.GetKeyDown(KeyCode.G))
            {
                RPC_PlayerStun(5f);
            }

            #endregion

            #region 플레이어 회전
            PlayerRotate(CameraRotation);   // 플레이어 회전 메서드(CameraRotation을 인자로 넘겨줌)
            #endregion

            #region 플레이어 이동
            // Walking and running are exclusive each tick, chosen by the run input alone.
            if (!data.isRunning)        // 달리기 입력값 체크
            {
                PlayerMovement(data.moveDirection, CameraRotation);   // 걷기 상태 체크
            }
            else if (data.isRunning)
            {
                PlayerRun(data.moveDirection, CameraRotation);        // 달리기 상태 체크
            }
            #endregion

            #region 이동 애니메이션
            // Animator flags and the networked IsWalking and isRunning are changed only on a state
            // change, so they are not set again every tick.
            if (data.moveDirection.x == 0 && data.moveDirection.y == 0)         // 움직임이 없을 때
            {
                if (IsWalking || isRunning)          // 걷기나 달리기 상태라면
                {
                    animator.SetBool("isRunning", false);       // 달리지 않음
                    animator.SetBool("isWalking", false);       // 걷지 않음
                    IsWalking = false;      
                    isRunning = false;
                }
            }
            else if (data.moveDirection.x != 0 || data.moveDirection.y != 0)    // 움직임이 있을 때
            {
                if (data.isRunning && !isRunning)                // 달리기 입력값 체크
                {
                    animator.SetBool("isWalking", false);       // 걷기 애니메이션 해제
                    animator.SetBool("isRunning", true);        // 달리기 애니메이션 실행
                    IsWalking = false;
                    isRunning = true;
                }
                else if (!data.isRunning && !IsWalking)
                {
                    animator.SetBool("isRunning", false);       // 달리기 애니메이션 해제
                    animator.SetBool("isWalking", true);        // 걷기 애니메이션 실행
                    IsWalking = true;       // 플레이어의 달리기 상태 체크
                    isRunning = false;
                }
            }
            #endregion

            #region 달리기 이펙트 제어
            // isRunFeedback keeps the run effect RPC from firing every tick; it is sent once when
            // running on the ground starts and once when either condition ends.
            if (isRunning && IsGrounded && !isRunFeedback)
            {
                RPC_RunEffect(true);
                isRunFeedback = true;
            }
            else if(!isRunning || !IsGrounded)
            {
                if(isRunFeedback)
                {
                    RPC_RunEffect(false);
                    isRunFeedback = false;
                }
            }
            #endregion

            #region 손에 별 아이템 없을 때 펀치 제어
            if (LeftHandEmpty)
            {
                // A punch starts only when the button is held, the hand is not already raised, and
                // at least punchInterval seconds have passed since the last release.
                if (data.leftPunch && !LeftHandUp && LeftPunchTime >= punchInterval)        // 펀치를 시작하면
                {
                    animator.SetBool("leftHandPickUp", false);                              // 무기 장착 자세 해제
                    animator.SetBool("leftHandUp", true);                                   // 펀치 애니메이션 실행

                    Debug.Log("LeftHandPunch");

                    LeftHandUp = true;                                                      // 펀치 시작
                    LeftPunchChargeTime = 0f;                                               // 차징 초기화
                }
                // The punch is thrown on button release, using the charge built up while the
                // button was held.
                if (LeftHandUp && !data.leftPunch)                                           // 펀치가 끝나면
                {
                    animator.SetBool("leftHandUp", false);                                  // 펀치 애니메이션 종료

                    LeftHandUp = false;                                                     // 펀치 종료
                    LeftPunchTime = 0f;                                                     // 펀치 간격 초기화

                    PlayerPunch(false);
                }
                // Charge grows only while the hand is raised; LeftPunchTime grows every tick so
                // the cooldown keeps counting.
                if (LeftHandUp)                                                             // 펀치 중이면
                {
                    LeftPunchChargeTime += Runner.DeltaTime;                                // 펀치 차징 시간 누적 > 최대차징시간 넘는 값을 쓰지 않기 위해서
                }
                LeftPunchTime += Runner.DeltaTime;
            }
            if (RightHandEmpty)
            {
                if (data.rightPunch && !RightHandUp && RightPunchTime >= punchInterval)     // 펀치를 시작하면
                {
                    animator.SetBool("rightHandPickUp", false);                             // 무기 착용 자세 해제
                    animator.SetBool("rightHandUp", true);                                  // 펀치 애니메이션 실행
                    
                    RightHandUp = true;                                                     // 펀치 시작 
                    RightPunchChargeTime = 0f;
                }
                if (RightHandUp && !data.rightPunch)                                        // 펀치가 끝나면
                {
                    animator.SetBool("rightHandUp", false);                                 // 펀치 끝
                    
                    RightHandUp = false;                                                    // 펀치 종료
                    RightPunchTime = 0f;                                                    // 펀치 간격 초기화
                    
                    PlayerPunch(true);
                }
                if (RightHandUp)
                {
                    RightPunchChargeTime += Runner.DeltaTime;                               // 펀치 차징 시간 누적 > 최대차징시간 넘는 값을 쓰지 않기 위해서
                }
                RightPunchTime += Runner.DeltaTime;
            }
            #endregion

            #region 아이템 장착 자세
            // The pick-up pose follows the pick input, but a held weapon forces the pose back on
            // afterwards in the same tick.
            if (data.isRightPicking)                            // 오른쪽 아이템을 장착하면
            {
                animator.SetBool("rightHandPickUp", true);      // 장착 자세로
            }
            else if (!data.isRightPicking)      // 아이템과 접촉중인 상태가 아니라면
            {
                animator.SetBool("rightHandPickUp", false);     // 장착 자세 풀기
            }

            if (rightItemAttached)      // 아이템을 착용중이라면
            {
                animator.SetBool("rightHandPickUp", true);      // 장착 자세로
            }

            if (data.isLeftPicking)                             // 왼쪽 아이템을 장착하면
            {
                animator.SetBool("leftHandPickUp", true);       // 장착 자세로
            }
            else if (!data.isLeftPicking)       // 아이템과 접촉중인 상태가 아니라면
            {
                animator.SetBool("leftHandPickUp", false);      // 장착 자세
            }

            if (leftItemAttached)       // 아이템을 착용중이라면
            {
                animator.SetBool("leftHandPickUp", true);       // 장착 자세로
            }
            #endregion

            #region 물체 접촉 시 착용하는 부분
            // Attaching only runs on the server, and only when the hand is empty, so one hand
            // cannot hold two things.
            if (RightHandEmpty && Runner.IsServer)     // 오른손이 비었고 서버라면
            {
                if(isContactingRightObject && data.isRightPicking)      // 오른손이 물체에 접촉했고 접촉물체 또는 접촉무기를 들려는 신호가 오면
                {
                    rightHandPickableItemDetecter.RPC_AttachObject(rightHandPickableItemDetecter.contactedObject.GetComponent<NetworkObject>());
                    RightHandEmpty = false;
                }
            }

            if (LeftHandEmpty && Runner.IsServer)     // 왼손이 비었고 서버라면
            {
                if (isContactingLeftObject && data.isLeftPicking)   // 왼손이 물체에 접촉했으면
                {
                    leftHandPickableItemDetecter.RPC_AttachObject(leftHandPickableItemDetecter.contactedObject.GetComponent<NetworkObject>());
                    LeftHandEmpty = false;
                }
            }

            // Releasing the pick input drops a held accessory.
            if (rightObjectAttached && !data.isRightPicking)        // 오른손에 물체가 부착되었고 버리기 큐가 들어오면
            {
                rightHandPickableItemDetecter.RPC_DetachObject();  // 오른팔에서 해제
                RightHandEmpty = true;
            }

            if (leftObjectAttached && !data.isLeftPicking)      // 왼쪽에 물체가 부착되었고 버리기 큐가 들어오면
            {
                leftHandPickableItemDetecter.RPC_DetachObject();   // 왼쪽 물체 해제
                LeftHandEmpty = true;
            }
            #endregion

            #region 무기 접촉하는 부분
            if (RightHandEmpty && Runner.IsServer)          // 오른손이 비었고 서버라면
            {
                if(data.isRightPicking && isContactingRightItem)        // 오른손이 무기와 접촉했으면
                {
                    rightHandPickableItemDetecter.RPC_AttachItem(rightHandPickableItemDetecter.contactedWeapon.GetComponent<NetworkObject>());
                    RightHandEmpty = false;
                }
            }

            if (LeftHandEmpty && Runner.IsServer)           // 왼손이 비었고 서버라면
            {
                if (data.isLeftPicking && isContactingLeftItem)     // 왼손이 물체에 접촉했으면
                {
                    leftHandPickableItemDetecter.RPC_AttachItem(leftHandPickableItemDetecter.contactedWeapon.GetComponent<NetworkObject>());
                    LeftHandEmpty = false;
                }
            }
            #endregion

            #region 무기 떨구기
            if (!RightHandEmpty)            // 오른손에 물체가 부착되었으면
            {
                if(data.isDroppingRightWeapon && rightItemAttached)           // 버리기 큐가 들어오면
                {
                    rightHandPickableItemDetecter.RPC_DetachItem();    // 손에서 해제
                }
                RightHandEmpty = !rightItemAttached && !rightObjectAttached;      // 들고 있는 아이템을 null로 초기화
            }

            if (!LeftHandEmpty)         // 왼손에 물체가 부착되었으면
            {
                if(data.isDroppingLeftWeapon && leftItemAttached)          // 버리기 큐가 들어오면
                {
                    leftHandPickableItemDetecter.RPC_DetachItem();     // 해제
                }
                LeftHandEmpty = !leftItemAttached && !leftObjectAttached;       // 들고 있는 아이템을 null로 초기화
            }
            #endregion

            #region 물체 장착, 해제 시 장신구 착용
            if (rightObjectAttached)         // 오른손에 아이템이 부착되었다면
            {
                // The complete flag makes a held party input trigger once; the input has to be
                // released before it can trigger again.
                if(data.rightParty && !rightPartyComplete)           // 장착 입력이 들어오면(한 번 입력으로 한번만 실행되게 물체 중복 체크 추가)
                {
                    IParty ip = rightHandPickableItemDetecter.contactedObject.GetComponent<IParty>();   // 물체의 인터페이스 참조
                    if(ip != null)
                    {
                        ip.Party(this, true);   // 착용 시 파티 효과 발생
                    }
                    rightPartyComplete = true;

                }
                else if(!data.rightParty && rightPartyComplete)          // 장착 핵 해제 코드가 들어오면
                {
                    rightPartyComplete = false;         // 파티 상태를 장착 가능 상태로 변경
                }
            }
            if (leftObjectAttached)     // 왼손에 아이템이 부착되었다면
            {
                if(data.leftParty && !leftPartyComplete)          // 장착 키가 들어오면(한 번 입력으로 한번만 실행되게 물체 중복 체크 추가)
                {
                    IParty ip = leftHandPickableItemDetecter.contactedObject.GetComponent<IParty>();    // 물체의 인터페이스 참조
                    if (ip != null)
                    {
                        ip.Party(this, false);      // 착용 시 파티 효과 발생
                    }
                    leftPartyComplete = true;
                }
                else if(!data.leftParty && leftPartyComplete)            // 장착 핵 해제 코드가 들어오면
                {
                    leftPartyComplete = false;          // 파티 상태를 장착 가능 상태로 변경
                }
            }
            #endregion

            #region 무기 장착, 해제 시 무기 사용, 사용 중지
            if (rightItemAttached)     // 오른손에 아이템이 부착되었다면
            {
                // Use fires once per press and StopUse once per release, so a held input does not
                // call Use every tick.
                if(data.rightUse && !rightUseComplete)              // 사용 입력이 들어오면(한 번 입력으로 한번만 실행되게 물체 중복 체크 추가)
                {
                    Debug.Log("^^^^^^^^^^");
                    IUsable iu = rightHandPickableItemDetecter.contactedWeapon.GetComponent<IUsable>(); // 무기의 인터페이스 참조
                    if (iu != null)
                    {
                        iu.Use(this, true);     // 착용 시 사용 효과 발생
                        Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^");
                    }
                    rightUseComplete = true;                // 무기 사용 
                }
                else if(!data.rightUse && rightUseComplete)               // 사용 중지를 할 때
                {
                    IUsable iu = rightHandPickableItemDetecter.contactedWeapon.GetComponent<IUsable>(); // 무기의 인터페이스 참조
                    if (iu != null)
                    {
                        iu.StopUse(this, true);     // 사용 키를 계속 눌렀을 때 발생하는 오류 방지
                    }
                    rightUseComplete = false;           // 무기 사용 중지
                }

            }
            if (leftItemAttached)    // 왼손에 아이템이 부착되었다면
            {
                if(data.leftUse && !leftUseComplete)            // 사용 키가 들어오면(한 번 입력으로 한번만 실행되게 물체 중복 체크 추가)
                {
                    IUsable iu = leftHandPickableItemDetecter.contactedWeapon.GetComponent<IUsable>();  // 무기의 인터페이스 참조
                    if (iu != null)
                    {
                        iu.Use(this, false);    // 착용 시 사용 효과 발생
                    }
                    leftUseComplete = true;            // 무기 사용
                }
                else if(!data.leftUse && leftUseComplete)               // 사용 중지를 할 때
                {
                    IUsable iu = leftHandPickableItemDetecter.contactedWeapon.GetComponent<IUsable>();  // 무기의 인터페이스 참조
                    if(iu != null)
                    {
                        iu.StopUse(this, false);    // 사용 핵 해제 코드가 들어오면
                    }
                    leftUseComplete = false;        // 무기 사용 중지
                }
            }
            #endregion

            #region 점프
            // jumpduration gives a 0.5 s lockout after each jump on top of the grounded check.
            if (IsGrounded && data.jump && jumpduration <= 0f)
            {
                PlayerJump();
                jumpduration = 0.5f;
                Debug.Log("Jump");
            }

            if (jumpduration > 0)
            {
                jumpduration -= Runner.DeltaTime;
            }
            #endregion

            #region 태스트 기능
            if (Input.GetKeyDown(KeyCode.R))
            {
                RPC_SetPlayerPosition(new Vector3(0, 5, 0));  // 플레이어 초기 위치로 변경(동기화 문제 발생 시 확인용)
            }
            #endregion

            #region 체력 재생
            // Regeneration is 0.8 per second scaled by tick length, so about 250 s restores a full
            // 200 from zero.
            if(health < maxHealth)
            {
                HealthGeneration(healthGenPerSec * Runner.DeltaTime);   // 체력 회복
            }
            #endregion
        }
    }

    /// <summary>
    /// Faint checking and safe-zone damage run in Update, once per rendered frame, not per network
    /// tick.
    /// </summary>
    private void Update()
    {
        // The ragdoll check stops a single faint from counting down faintCount on every frame
        // while health stays at or below zero.
        if(health <= 0f && !RagdollMode)     // 체력이 0 이하가 되면 
        {
            PlayerFaint();
        }

        if(!isInSafeZone)
        {
            // Outside the safe zone health drops at 3 per second, about 67 s from 200 to zero.
            Damage(3f * Time.deltaTime);      // 안전 지대가 아니면 체력 감소
        }
    }

    /// <summary>
    /// Stores the latest input; FixedUpdateNetwork reads this copy every tick until it is replaced.
    /// </summary>
    public void InputDataUpdate(NetworkInputData data)      // 플레이어의 입력을 받아오기 위한 ivoke 메서드
    {
        this.data = data;
    }


    /// <summary>
    /// Damage has no lower bound, so health can go below zero; fainting is driven by the Update
    /// check.
    /// </summary>
    public void Damage(float damage)        // 체력 감소 메서드
    {
        health -= damage;       // 전달받은 값만큼 체력 감소
        playerScript.RPC_HealthUIUpdate();
        Debug.Log("Health is " + health + " ###########");
    }

    /// <summary>
    /// Regeneration has no upper clamp here; the caller only calls it while health is below
    /// maxHealth.
    /// </summary>
    public void HealthGeneration(float generation)      // 체력 회복 메서드
    {
        health += generation;        // 전달받은 값만큼 체력 회복
        playerScript.RPC_HealthUIUpdate();
    }

    [Rpc(RpcSources.StateAuthority, RpcTargets.InputAuthority, HostMode = RpcHostMode.SourceIsHostPlayer)]
    public void RPC_FaintCountUpdate()      // 기절 횟수 UI 갱신
    {
        _faintCountText.text = faintCount.ToString();
    }

    /// <summary>
    /// The direction is normalized, so only force sets the strength; ForceMode.Force applies it
    /// over one physics step.
    /// </summary>
    public void Knockback(float force, Vector3 dir)     // 넉백을 구현하는 메서드
    {
        dir.Normalize();
        physicsBody.AddForce(dir * force, ForceMode.Force);
    }

    /// <summary>
    /// Each faint uses one count; reaching exactly zero kills, otherwise the player is stunned for
    /// 5 s.
    /// </summary>
    private void PlayerFaint()      // 플레이어의 기절 여부를 판별하는 메서드
    {
        if (HasStateAuthority)
        {
            faintCount--;      // 기절 횟수 감소
            playerScript.RPC_FaintCountUpdate();    // UI 갱신

            // The test is for equality, so with the default of 3 the third faint is fatal.
            if (faintCount == 0)        // 기절 가능 횟수가 남았는지 체크
            {
                PlayerDeath();         // 넘었다면 플레이어 사망 처리(완파)
            }
            else
            {
                RPC_PlayerStun(5f);      // 기절 횟수가 남았다면 플레이어 5초간 기절(체력 200 부활)
            }
        }

    }

    /// <summary>
    /// The character is ragdolled, removed from the spawned-character table at once, and despawned
    /// 5 s later.
    /// </summary>
    public void PlayerDeath()       // 플레이어의 사망을 처리하는 메서드
    {
        if (HasStateAuthority)
        {
            RPC_RagdollModeOn();
            NetworkManager.Instance._spawnedCharacters.Remove(playerController.InputAuthority);     // 모든 스폰된 플레이어 리스트에서 지금 캐릭터 없앰
            StartCoroutine(PlayerDestroyCoroutine());       // 몇 초 뒤 플레이어 강제 삭제
        }
    }

    /// <summary>
    /// The delay leaves the ragdoll visible for 5 s before the network object is removed.
    /// </summary>
    private IEnumerator PlayerDestroyCoroutine()        // 몇 초 뒤 플레이어 강제 삭제
    {
        yield return new WaitForSeconds(5f);
        PlayerDestroy();
    }

    private void PlayerDestroy()        // 플레이어 강제 삭제
    {
        Runner.Despawn(Object);
    }

    private void PlayerJump()       // 플레이어의 점프를 담당하는 메서드
    {
        // Jump adds to the current vertical velocity instead of replacing it, so a jump while
        // rising goes higher than one from rest.
        physicsBody.velocity = new Vector3(physicsBody.velocity.x, physicsBody.velocity.y + jumpForce, physicsBody.velocity.z);
    }


    private void PlayerRotate(Quaternion cameraRotation)        // 플레이어 회전을 담당하는 메서드
    {
        // Hip yaw is driven opposite to the camera yaw with a 180-degree offset; a camera yaw of
        // 30 degrees gives a target yaw of -210.
        hipJoint.targetRotation = Quaternion.Euler(0f, (-180 - cameraRotation.eulerAngles.y), 0f);
        // Stomach pitch follows camera pitch less stomachOffset, so a level camera (0) bends the
        // torso to -25 degrees.
        stomachJoint.targetRotation = Quaternion.Euler(cameraRotation.eulerAngles.x - stomachOffset, 0f, 0f);
    }


    private void PlayerMovement(Vector2 inputVector, Quaternion cameraRotation)         // 플레이어의 이동을 담당하는 메서드
    {
        // Input is turned into world space by the camera rotation, then flattened and normalized,
        // so diagonal input is not faster and camera pitch does not lower the push.
        Vector3 forward = cameraRotation * new Vector3(inputVector.x, 0, inputVector.y);    
        forward = new Vector3(forward.x, 0, forward.z);
        forward.Normalize();

        physicsBody.AddForce(forward * moveForce, ForceMode.Force);     // 이동 구현

        
        // Only horizontal speed is clamped; vertical velocity is kept so jumping and falling are
        // unaffected.
        Vector3 currentSpeed = new Vector3(physicsBody.velocity.x, 0, physicsBody.velocity.z);
        // Speeds above moveSpeed are scaled back to exactly moveSpeed in the same direction, e.g.
        // a horizontal speed of 9 becomes 7.5.
        if (currentSpeed.magnitude > moveSpeed)
        {
            currentSpeed.Normalize();
            physicsBody.velocity = new Vector3(currentSpeed.x * moveSpeed, physicsBody.velocity.y, currentSpeed.z * moveSpeed);     // 속도 제한 구현
        }
    }

    private void PlayerRun(Vector2 inputVector, Quaternion cameraRotation)             // 플레이어의 달리기 이동을 담당하는 메서드
    {
        Vector3 forward = cameraRotation * new Vector3(inputVector.x, 0, inputVector.y);
        forward = new Vector3(forward.x, 0, forward.z);
        forward.Normalize();

        physicsBody.AddForce(forward * runForce, ForceMode.Force);

        Vector3 currentSpeed = new Vector3(physicsBody.velocity.x, 0, physicsBody.velocity.z);
        // Same clamp as walking but against runSpeed, e.g. a horizontal speed of 12 becomes 10.
        if (currentSpeed.magnitude > runSpeed)
        {
            currentSpeed.Normalize();
            physicsBody.velocity = new Vector3(currentSpeed.x * runSpeed, physicsBody.velocity.y, currentSpeed.z * runSpeed);
        }
    }

    public void InitializePlayer(PlayerScript playerScript)  // 플레이어 스크립트 초기화 메서드
    {
        this.playerScript = playerScript;
        playerController = playerScript.playerController;
    }

    /// <summary>
    /// Runs on every peer; the upward impulse and the delayed release are scheduled on each of
    /// them.
    /// </summary>
    [Rpc(RpcSources.StateAuthority, RpcTargets.All, HostMode = RpcHostMode.SourceIsHostPlayer)]
    public void RPC_PlayerStun(float stunTime)          // 기절 구현
    {
        RPC_StunEffect(true);
        RagdollModeOn();
        physicsBody.AddForce(Vector3.up * 10, ForceMode.Impulse);        // 기절 시 살짝 위로 상승
        if (stunTime > 0)
        {
            // Invoke calls the method by name, so renaming PlayerStunRelease breaks the stun
            // release.
            Invoke("PlayerStunRelease", stunTime);      // stunTime(인자로 넘겨준 기절 시간)만큼 호출
        }
    }

    [Rpc(RpcSources.StateAuthority, RpcTargets.All, HostMode = RpcHostMode.SourceIsHostPlayer)]
    public void RPC_RagdollModeOn()     // 레그돌 준비(서버)에서 호출
    {
        RagdollModeOn();
    }

    /// <summary>
    /// Held accessories or weapons are dropped first, then the hip drives lose their spring and
    /// damper so the body goes limp.
    /// </summary>
    private void RagdollModeOn()        // 레그돌 활성화
    {
        RagdollMode = true;
        animator.SetBool("isWalking", false);
        animator.SetBool("rightHandUp", false);
        animator.SetBool("leftHandUp", false);
        if(rightObjectAttached)
        {
            rightHandPickableItemDetecter.RPC_DetachObject();
        }
        else if(rightItemAttached)
        {
            rightHandPickableItemDetecter.RPC_DetachItem();
        }
        if(leftObjectAttached)
        {
            leftHandPickableItemDetecter.RPC_DetachObject();
        }
        else if(leftItemAttached)
        {
            leftHandPickableItemDetecter.RPC_DetachItem();
        }
        // maximumForce is copied from the current drive so only spring and damper change. Peers
        // other than the server destroyed their joints in Spawned, so they have no drive to change.
        if (hipJoint == null) return;
        hipJoint.angularXDrive = new JointDrive   // 힙 조인트를 분리하는 코드
        {
            positionSpring = 0,
            positionDamper = 0,
            maximumForce = hipJoint.angularXDrive.maximumForce
        };
        hipJoint.angularYZDrive = new JointDrive
        {
            positionSpring = 0,
            positionDamper = 0,
            maximumForce = hipJoint.angularYZDrive.maximumForce
        };
    }

    /// <summary>
    /// Resets health to a fixed 200, not maxHealth, and restores the hip drives to a spring of 750.
    /// </summary>
    public void PlayerStunRelease()     // 기절 해제 시 호출(Invoke)
    {
        RPC_StunEffect(false);
        RagdollMode = false;
        health = 200f;                  // 체력 초기화
        if (hipJoint != null)           // only the server kept its joints (Spawned)
        {
            hipJoint.angularXDrive = new JointDrive  // 힙 조인트 재연결하는 코드
            {
                positionSpring = 750,          // 값들은 초기화면과 동일하게 설정해 둠
                positionDamper = 0,
                maximumForce = hipJoint.angularXDrive.maximumForce
            };
            hipJoint.angularYZDrive = new JointDrive
            {
                positionSpring = 750,
                positionDamper = 0,
                maximumForce = hipJoint.angularYZDrive.maximumForce
            };
        }

        playerScript.RPC_HealthUIUpdate();
    }

    public void CameraRotationUpdate(Quaternion rotation)
    {
        CameraRotation = rotation;
    }

    /// <summary>
    /// AimPoint is only written while isUpdate is true, so the last point is kept otherwise.
    /// </summary>
    public void AimPointUpdate(Vector3 point, bool isUpdate)
    {
        isAimUpdate = isUpdate;
        if(isAimUpdate)
        {
            AimPoint = point;
        }
    }

    [Rpc(RpcSources.InputAuthority, RpcTargets.All, HostMode = RpcHostMode.SourceIsHostPlayer)]
    public void RPC_CameraRotation(Quaternion rotation)
    {
        CameraRotation = rotation;
    }

    [Rpc(RpcSources.StateAuthority, RpcTargets.All, HostMode = RpcHostMode.SourceIsHostPlayer)]
    public void RPC_SetPlayerPosition(Vector3 newPosition)
    {
        // Teleport on the NetworkTransform moves the body without it being smoothed in from the
        // old position.
        physicsBody.GetComponent<NetworkTransform>().Teleport(newPosition, Quaternion.identity);
    }


    [Rpc(RpcSources.StateAuthority, RpcTargets.All, HostMode = RpcHostMode.SourceIsHostPlayer)]
    public void RPC_StunEffect(bool isStunned)
    {
        if(isStunned)
        {
            stunFeedback?.PlayFeedbacks();
        }
        else
        { 
            stunFeedback?.StopFeedbacks();
        }
    }

    [Rpc(RpcSources.StateAuthority, RpcTargets.All, HostMode = RpcHostMode.SourceIsHostPlayer)]
    public void RPC_RunEffect(bool isRunning)
    {
        if(isRunning)
        {
            runFeedback?.PlayFeedbacks();
        }
        else
        {
            runFeedback?.StopFeedbacks();
        }
    }

    private void PlayerPunch(bool isRight)
    {
        // Only the horizontal part of the camera's facing is used, so looking up or down does not
        // tilt the punch.
        Vector3 punchDir = CameraRotation * Vector3.forward;
        punchDir.y = 0;
        punchDir.Normalize();

        float chargeTime;       // 펀치가 충전된 시간

        if (isRight)        // 오른손일 경우
        {
            // Charge time is capped at punchChargeTime so the Lerp ratio never goes above 1.
            if (RightPunchChargeTime < punchChargeTime)     // 차징된 시간이 펀치충전시간보다 적으면
            {
                chargeTime = RightPunchChargeTime;          // 차징된 시간을 넘김
                
            }
            else
            {
                chargeTime = punchChargeTime;               // 차징된 시간이 펀치 충전시간을 넘으면 펀치 최대 충전시간만 넘김
            }
            // Impulse scales linearly with charge: 0 s gives 50, 1.5 s of a 3 s charge gives 175,
            // and 3 s or more gives 300.
            rightHandRb.AddForce(punchDir * Mathf.Lerp(50, 300, chargeTime / punchChargeTime), ForceMode.Impulse);   // 충전된 만큼의 비율을 전달해 강한 힘이 가해지게 처리

            Debug.Log("right : " + Mathf.Lerp(50, 300, chargeTime / punchChargeTime));
            Debug.Log(RightPunchChargeTime);
        }

        else                // 왼손일 경우
        {
            if (LeftPunchChargeTime < punchChargeTime)      // 차징된 시간이 펀치 충전시간보다 적으면
            {
                chargeTime = LeftPunchChargeTime;           // 차징된 시간을 넘김
            }
            else
            {
                chargeTime = punchChargeTime;        // 차징된 시간이 펀치 충전시간을 넘으면 펀치 최대 충전시간만 넘김
            }
            leftHandRb.AddForce(punchDir * Mathf.Lerp(50, 300, chargeTime / punchChargeTime), ForceMode.Impulse);    // 충전된 만큼의 비율을 전달해 강한 힘이 가해지게 처리
            Debug.Log("left : " + Mathf.Lerp(50, 300, chargeTime / punchChargeTime));
            Debug.Log(LeftPunchChargeTime);
        }
    }
}
