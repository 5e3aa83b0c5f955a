/*
 * Switches every material on this object's renderer between its original shaders and a
 * transparency shader. configureShaders applies one mode to every such component under a given
 * object. Objects without a renderer are ignored.
 */
using UnityEngine;

public class ShaderConfig : MonoBehaviour {

    public enum ShaderMode
    {
        NORMAL,
        TRANSPARENT
    }

    public Shader transparencyShader;

    protected ShaderMode currentMode;
    protected Shader[] shaderOriginal;

    public ShaderConfig() {
    }

    void Awake() {

        if (renderer == null) {
            return;
        }

        if (transparencyShader == null) {
            // Fallback looked up by name; Shader.Find returns null when that shader is not in the
            // build, which leaves transparencyShader null.
            transparencyShader = Shader.Find("Mobile/Stealth");
        }
    }

    public void setMode(ShaderMode mode) {

        if (renderer == null) {
            return;
        }

        // The originals are cached on the first call, whatever its mode, before any shader is
        // swapped, so later NORMAL calls can restore them.
        if (shaderOriginal == null) {
            // renderer.materials returns this renderer's own material instances, so the shader
            // swaps do not touch shared materials used by other objects.
            Material[] materials = renderer.materials;
            shaderOriginal = new Shader[materials.Length];
            for (int i = 0; i < materials.Length; i++) {
                shaderOriginal[i] = materials[i].shader;
            }
        }

        currentMode = mode;
        if (currentMode == ShaderMode.NORMAL) {
            Material[] materials = renderer.materials;
            for (int i = 0; i < materials.Length; i++) {
                // Originals are matched by slot index, which relies on the material count being
                // unchanged since the cache was taken.
                materials[i].shader = shaderOriginal[i];
            }
        }
        else if (currentMode == ShaderMode.TRANSPARENT) {
            Material[] materials = renderer.materials;
            for (int i = 0; i < materials.Length; i++) {
                materials[i].shader = transparencyShader;
            }
        }
    }

    public static void configureShaders(GameObject obj, ShaderMode mode) {

        ShaderConfig[] configs = obj.GetComponentsInChildren<ShaderConfig>();
        for (int i = 0; i < configs.Length; i++) {
            configs[i].setMode(mode);
        }
    }

}
