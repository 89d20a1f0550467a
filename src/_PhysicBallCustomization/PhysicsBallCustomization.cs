/*
 * Lets the player switch between variants of one cloth-simulated ball and unlock locked variants
 * by watching a rewarded video. ChangeBall(int) records the previous and new index, blocks
 * touching, starts a camera animation and updates the UI. A coroutine then waits a second, copies
 * the chosen CustomizationParameters onto the cloth, material, collider, glow and effects, and a
 * second later either opens the ads window or re-enables touch. Unlock flags are stored in
 * PlayerPrefs under saveKey_BallIsOpen plus the index. A finished video unlocks the current ball;
 * a failed one switches back to the previous ball.
 */
using UnityEngine;
using System.Collections;
using _PhysicBallCustomization;

public class PhysicsBallCustomization : MonoBehaviour
{
    [SerializeField]
    private Animator CameraAnimator;

    [Space(7)]
    [SerializeField]
    private SpriteRenderer LightSprt;
    [SerializeField]
    private SpriteRenderer BallLightSprt;
    [SerializeField]
    private GameObject[] Effects;
    [SerializeField]
    private GameObject[] TouchObjEffects;

    [Space(7)]
    [SerializeField]
    private SkinnedMeshRenderer SkinnedMeshRenderer;
    [SerializeField]
    private Cloth Cloth;
    [SerializeField]
    private CapsuleCollider TouchObjCollider;

    private Color LightSprt_TargetColor;
    private Color BallLightSprt_TargetColor;

    [Space(7)]
    [SerializeField]
    private CustomizationParameters[] CustomizationParameters;
    /// <summary>
    /// Index into CustomizationParameters and UIElements, and through EffectsIndex into both effect
    /// arrays, so every index the UI passes must be valid in all of them.
    /// </summary>
    private int targetParameters;
    /// <summary>
    /// The ball selected before the last switch, used to go back when a video fails.
    /// </summary>
    private int targetParameters_pre;

    [Space(7)]
    [SerializeField]
    private PhysicsBallUIElement[] UIElements;
    [SerializeField]
    private UnityEngine.UI.Image ButtonImg;
    [SerializeField]
    private TextPic AdsTextImg;
    [SerializeField]
    private UnityEngine.UI.Image TextImg;

    [SerializeField]
    private Animator AdsWindowAnimator;

    private const string OpenAdsWindow_AnimatorString = "ADSWindowAnimation_Open";
    private const string CloseAdsWindow_AnimatorString = "ADSWindowAnimation_Close";

    public readonly static string saveKey_BallIsOpen = "saveKey_BallIsOpen";
    /// <summary>
    /// Static and read by PhysicsBall every frame; it stays false while a switch runs or while the
    /// ads window is open.
    /// </summary>
    public static bool CanTouchBall = true;
    /// <summary>
    /// Cleared for the two seconds of _ChangeBall, so taps during a switch are ignored.
    /// </summary>
    private bool CanChange_targetParameters = true;
    /// <summary>
    /// Cleared by ChangeBall_pre, so reverting after a failed video leaves the ads window's icons
    /// showing the declined ball.
    /// </summary>
    private bool canChangeTextIcon = true;

    private void Awake()
    {
        Initialization();
    }

    private void LateUpdate()
    {
        //Android back button
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    private void Initialization()
    {
        // Balls 0 and 3 are always unlocked; their keys are "saveKey_BallIsOpen0" and
        // "saveKey_BallIsOpen3".
        PlayerPrefs.SetInt(saveKey_BallIsOpen + 0, 1);
        PlayerPrefs.SetInt(saveKey_BallIsOpen + 3, 1);
        BallIsOpenCheking();
        // The parameterless overload applies ball 0, the default targetParameters, without the
        // animated switch.
        ChangeBall();
        ButtonImg.sprite = UIElements[targetParameters].GetIconSprite();
        // Started once and runs for the object's lifetime.
        StartCoroutine(ChangeBallGlowColor());
    }

    private void BallIsOpenCheking()
    {
        for (int i = 0; i < UIElements.Length; i++)
        {
            // Only removes locks; nothing here adds one back.
            if(PlayerPrefs.GetInt(saveKey_BallIsOpen + i, 0) != 0)
            {
                UIElements[i].DisableLock();
            }
        }
    }

    public void ADS_ShowVideo()
    {
        UnityAds.ShowVideoAd();
    }
    public void ADS_FinishedCallBack()
    {
        // Unlocks whichever ball is selected when the video ends.
        PlayerPrefs.SetInt(saveKey_BallIsOpen + targetParameters, 1);
        BallIsOpenCheking();
        CanTouchBall = true;
        AdsWindowAnimator.Play(CloseAdsWindow_AnimatorString);
        FirebaseSendAnalytics.SendContentEvent("Ball_is_Open", targetParameters);
    }
    public void ADS_FailedCallBack()
    {
        // Goes back to the earlier ball through the full animated switch.
        ChangeBall_pre();
        AdsWindowAnimator.Play(CloseAdsWindow_AnimatorString);
    } 

    public void ChangeBall_pre()
    {
        canChangeTextIcon = false;
        ChangeBall(targetParameters_pre);
    }

    public void ChangeBall(int i)
    {
        if (!CanChange_targetParameters)
        {
            return;
        }

        // Picking the current ball skips the animation, the UI update and the unlock check.
        if (i == targetParameters)
        {
            Cloth.enabled = false;
            Cloth.enabled = true;     
            return;
        }

        CanTouchBall = false;

        // For example, switching from ball 2 to ball 5 stores pre 2 and target 5; a failed video
        // then calls ChangeBall(2).
        targetParameters_pre = targetParameters;
        targetParameters = i;
        CameraAnimator.Play("CameraAnimation_SwitchBegin");

        ChangeBall_UI();
        StartCoroutine(_ChangeBall());
    }

    private void ChangeBall_UI()
    {
        // Every highlight is cleared first, so exactly one element ends up highlighted.
        for (int i = 0; i < UIElements.Length; i++)
        {
            UIElements[i].SwitchChoosenImg(false);
        }
        UIElements[targetParameters].SwitchChoosenImg(true);

        ButtonImg.sprite = UIElements[targetParameters].GetIconSprite();
        if (canChangeTextIcon)
        {
            AdsTextImg.inspectorIconList[0].sprite = UIElements[targetParameters].GetIconSprite();
            TextImg.sprite = UIElements[targetParameters].GetIconSprite();
        }
    }

    private IEnumerator _ChangeBall()
    {
        CanChange_targetParameters = false;
        // The new parameters are applied one second into the camera animation, and the lock check
        // runs one second after that.
        yield return new WaitForSeconds(1f);

        ChangeBall();

        yield return new WaitForSeconds(1f);

        if(PlayerPrefs.GetInt(saveKey_BallIsOpen + targetParameters, 0) == 0)
        {
            AdsWindowAnimator.Play(OpenAdsWindow_AnimatorString);
            // Touch stays blocked until a video result arrives or the player switches to an
            // unlocked ball.
            CanTouchBall = false;
        }
        else
        {
            CanTouchBall = true;
        }

        canChangeTextIcon = true;
        CanChange_targetParameters = true;
    }

    private void ChangeBall()
    {     
        // Cloth stays disabled while its stiffness, damping, solver frequency and the collider
        // change, and is re-enabled at the end.
        Cloth.enabled = false;

        SkinnedMeshRenderer.material = CustomizationParameters[targetParameters].Material;
        Cloth.stretchingStiffness = CustomizationParameters[targetParameters].StretchingStiffness;
        Cloth.bendingStiffness = CustomizationParameters[targetParameters].BendingStiffness;
        Cloth.damping = CustomizationParameters[targetParameters].Damping;
        Cloth.clothSolverFrequency = CustomizationParameters[targetParameters].SolverFrequency;
        TouchObjCollider.radius = CustomizationParameters[targetParameters].TouchObjCollider_Radius;
        // Only the z of the collider centre changes; x and y keep their values.
        TouchObjCollider.center = new Vector3(TouchObjCollider.center.x, TouchObjCollider.center.y, CustomizationParameters[targetParameters].TouchObjCollider_centerZ);

        // Only the targets are set here; ChangeBallGlowColor blends the sprites toward them.
        LightSprt_TargetColor = CustomizationParameters[targetParameters].LightColor;
        BallLightSprt_TargetColor = CustomizationParameters[targetParameters].BallLightColor;
        EnableEffect(CustomizationParameters[targetParameters].EffectsIndex);

        Cloth.enabled = true;
    }

    private IEnumerator ChangeBallGlowColor()
    {
        // Snaps to the initial ball's colours, which Initialization has already set before
        // starting this coroutine.
        LightSprt.color = LightSprt_TargetColor;
        BallLightSprt.color = BallLightSprt_TargetColor;

        // Each frame closes 3 × deltaTime of the gap, about 5% at 60 fps, so a colour change is
        // roughly 95% done after one second.
        float speed = 3f;
        while (true)
        {
            LightSprt.color = Color.Lerp(LightSprt.color, LightSprt_TargetColor, speed * Time.deltaTime);
            BallLightSprt.color = Color.Lerp(BallLightSprt.color, BallLightSprt_TargetColor, speed * Time.deltaTime);
            yield return null;
        }
    }

    private void EnableEffect(int index)
    {
        for (int i = 0; i < Effects.Length; i++)
        {
            Effects[i].SetActive(false);
        }
        // The same index selects both the ball effect and the touch-object effect, so the two
        // arrays must be in matching order.
        Effects[index].SetActive(true);

        for (int i = 0; i < TouchObjEffects.Length; i++)
        {
            TouchObjEffects[i].SetActive(false);
        }
        TouchObjEffects[index].SetActive(true);
    }
}

namespace _PhysicBallCustomization
{
    /// <summary>
    /// One entry per ball, in the same order as UIElements.
    /// </summary>
    [System.Serializable]
    public class CustomizationParameters
    {
        public Material Material;
        public float StretchingStiffness;
        public float BendingStiffness;
        public float Damping;
        public float SolverFrequency;
        public float TouchObjCollider_Radius;
        public float TouchObjCollider_centerZ;
        /// <summary>
        /// Index into both Effects and TouchObjEffects.
        /// </summary>
        public int EffectsIndex;
        public Color LightColor;
        public Color BallLightColor;
    }
}
