public static partial class Utils
{
    public static class Texture
    {
        /// <summary>A texture and how strongly it shows over those beneath it (0 to 1).</summary>
        public struct InputBlendTexture
        {
            public UnityEngine.Texture texture;
            public float blendWeight;
        }

        static UnityEngine.Material _blendMaterial;

        /// <summary>
        /// Draws the textures into target, bottom (first) to top, each blended over the result so far
        /// by its weight.
        /// </summary>
        public static void LayerTextures(InputBlendTexture[] textures, UnityEngine.RenderTexture target)
        {
            if (_blendMaterial == null)
                _blendMaterial = new UnityEngine.Material(UnityEngine.Shader.Find("Hidden/Utils/BlendTexture"));

            foreach (InputBlendTexture input in textures)
            {
                _blendMaterial.SetFloat("_BlendWeight", input.blendWeight);
                UnityEngine.Graphics.Blit(input.texture, target, _blendMaterial);
            }
        }
    }
}
