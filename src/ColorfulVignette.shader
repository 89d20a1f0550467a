// The image effect that ColorfulVignetteEffect finds by name: the corner colours blended across the
// screen fill the vignette, shaped by radius, offsets, the min/max blending and the mask (inverted
// under INVERT_MASK); the overlay colour goes over all by its alpha.
Shader "Hidden/ColorfulVignette/ColorfulVignette"
{
    Properties
    {
        _MainTex ("Texture", 2D) = "white" {}
        _VignetteMask ("Mask", 2D) = "white" {}
    }
    SubShader
    {
        Cull Off ZWrite Off ZTest Always

        Pass
        {
            CGPROGRAM
            #pragma vertex vert_img
            #pragma fragment frag
            #pragma multi_compile __ INVERT_MASK
            #include "UnityCG.cginc"

            sampler2D _MainTex;
            sampler2D _VignetteMask;
            float _VignetteRadius;
            float _OffsetHorizontal;
            float _OffsetVertical;
            float _VignetteMin;
            float _VignetteMax;
            fixed4 _ColorOverlay;
            fixed4 _ColorTopLeft;
            fixed4 _ColorTopRight;
            fixed4 _ColorBottomLeft;
            fixed4 _ColorBottomRight;

            fixed4 frag (v2f_img i) : SV_Target
            {
                fixed4 image = tex2D(_MainTex, i.uv);
                fixed4 corners = lerp(lerp(_ColorBottomLeft, _ColorBottomRight, i.uv.x), lerp(_ColorTopLeft, _ColorTopRight, i.uv.x), i.uv.y);

                float2 centre = (i.uv - 0.5 - float2(_OffsetHorizontal, _OffsetVertical)) * 2;
                float vignette = smoothstep(_VignetteMin, _VignetteMax, length(centre) / _VignetteRadius);
                float mask = tex2D(_VignetteMask, i.uv).r;
                #ifdef INVERT_MASK
                mask = 1 - mask;
                #endif

                fixed4 color = lerp(image, corners, vignette * mask);
                color.rgb = lerp(color.rgb, _ColorOverlay.rgb, _ColorOverlay.a);
                return color;
            }
            ENDCG
        }
    }
}
