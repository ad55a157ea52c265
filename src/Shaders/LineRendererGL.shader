// Unlit, vertex-coloured, alpha-blended lines for LineRendererGL.
Shader "Utils/Components/Render/LineRendererGL"
{
    SubShader
    {
        Tags { "Queue" = "Transparent" "RenderType" = "Transparent" }
        Pass
        {
            Blend SrcAlpha OneMinusSrcAlpha
            ZWrite Off
            Cull Off
            BindChannels
            {
                Bind "vertex", vertex
                Bind "color", color
            }
        }
    }
}
