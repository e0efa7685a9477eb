/*
 * Sets the render queue of each material on a LineRenderer to one value: at Start for this
 * object's own renderer, or at any time for another object through the static setRendererQueue.
 */
using UnityEngine;

public class LineRenderQueueSetter : MonoBehaviour
{
    public int rendererQueueValue = 0;

    // Use this for initialization
    void Start()
    {
        LineRenderer lineRenderer = this.GetComponent<LineRenderer>();

        if (lineRenderer != null) {
            // In Unity, Renderer.materials returns per-renderer material instances, so the loop
            // changes only this renderer, and the array need not be assigned back because its
            // elements are the instances in use.
            Material[] materials = lineRenderer.materials;

            if (materials != null) {
                for (int i = 0; i < materials.Length; i++) {
                    materials[i].renderQueue = rendererQueueValue;
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public static void setRendererQueue(GameObject gameObject, int rendererQueueValue) {
        LineRenderer lineRenderer = gameObject.GetComponent<LineRenderer>();

        if (lineRenderer != null) {
            Material[] materials = lineRenderer.materials;

            if (materials != null) {
                for (int i = 0; i < materials.Length; i++) {
                    materials[i].renderQueue = rendererQueueValue;
                }
            }
        }
    }
}
