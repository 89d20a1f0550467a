using UnityEngine;

/// <summary>
/// Colorful vignette shader special effect.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("Colorful Vignette Effect/Colorful Vignette Effect")]
public class ColorfulVignetteEffect : MonoBehaviour {
    #region Variables

    /// <summary>
    /// This must match the name declared in the shader file. The "Hidden/" prefix keeps it out of
    /// the material shader menu.
    /// </summary>
    private static readonly string shaderName = "Hidden/ColorfulVignette/ColorfulVignette";

    [Header("Basic Config")]
    [Tooltip("Vignette size in comparison to the renderer.")]
    [Range(0.0f, 5.0f)]
    public float radius = 1.77f;

    [Tooltip("Horizontal offset for vignette center.")]
    [Range(-1.0f, 1.0f)]
    public float offsetHorizontal = 0.0f;

    [Tooltip("Vertical offset for vignette center.")]
    [Range(-1.0f, 1.0f)]
    public float offsetVertical = 0.0f;

    [Tooltip("Size of blending between the vignette and the actual camera render.")]
    [MinMaxSlider(0.0f, 1.0f)]
    public Vector2 blending = new Vector2(0.0f, 1.0f);

    [Tooltip("Color to overlay on top of the vignette and renderer. The opacity value of the color is used.")]
    public Color colorOverlay;

    [Space]
    [Tooltip("A mask to be used for the vignette shape.")]
    public Texture2D mask;

    public bool invertMask = false;

    [Space]
    [Header("Colors")]
    public Color topLeft;

    public Color topRight;

    public Color bottomLeft;

    public Color bottomRight;

    private Material material;

    #endregion

    #region Unity Methods

    /// <summary>
    /// Called when object was created.
    /// </summary>
    private void Awake() {
        // Create material
        Shader shader = Shader.Find(shaderName);
        // DontSave keeps this runtime-created material out of scene saves, which matters because
        // the component also runs in edit mode.
        material = new Material(shader);
        material.hideFlags = HideFlags.DontSave;

        // Set shader properties
        SetMaterialProperties();
    }

    /// <summary>
    /// Called when the component is destroyed. The DontSave material is not freed with the scene.
    /// </summary>
    private void OnDestroy() {
        DestroyImmediate(material);
    }

    /// <summary>
    /// Sets the material properties.
    /// </summary>
    private void SetMaterialProperties() {
        // Basic configuration
        material.SetFloat("_VignetteRadius", radius);
        material.SetFloat("_OffsetHorizontal", offsetHorizontal);
        material.SetFloat("_OffsetVertical", offsetVertical);
        // The x and y of the blending range become the shader's minimum and maximum vignette
        // values.
        material.SetFloat("_VignetteMin", blending.x);
        material.SetFloat("_VignetteMax", blending.y);
        material.SetColor("_ColorOverlay", colorOverlay);

        // Mask    
        material.SetTexture("_VignetteMask", mask);
        // The keyword persists on the material, so it has to be disabled explicitly when the mask
        // is not inverted.
        if (invertMask)
            material.EnableKeyword("INVERT_MASK");
        else
            material.DisableKeyword("INVERT_MASK");

        // Corner Colors
        material.SetColor("_ColorTopLeft", topLeft);
        material.SetColor("_ColorTopRight", topRight);
        material.SetColor("_ColorBottomLeft", bottomLeft);
        material.SetColor("_ColorBottomRight", bottomRight);
    }

    /// <summary>
    /// Called when rendering an object on the screen.
    /// </summary>
    /// <param name="source">Source render texture.</param>
    /// <param name="destination">Destination render texture.</param>
    private void OnRenderImage(RenderTexture source, RenderTexture destination) {
        // The settings are passed in each frame, so changes made after Awake show.
        SetMaterialProperties();
        Graphics.Blit(source, destination, material);
    }

    #endregion
}
