/*
 * Gives the Image on this object its own copy of its material at Start and sets that copy's render
 * queue to rendererQueueValue, destroying the copy again in OnDestroy. The static setRendererQueue
 * writes the queue onto whatever material a given object's Image holds right now, without copying
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageRenderQueueSetter : MonoBehaviour {
    public int rendererQueueValue = 0;
    private Material copiedMaterial;

    /// <summary>
    /// Use this for initialization
    /// </summary>
	void Start () {
        Image image = this.GetComponent<Image>();

        if (image != null) {
            //只复制，不是引用。意思是，材质这个属性不是静态的，每一个对象自有，互相独立的
            copiedMaterial = new Material(image.material);
            image.material = copiedMaterial;

            Material material = image.material;
            if (material != null) {
                material.renderQueue = rendererQueueValue;
            }
        }
    }

    void OnDestroy()
    {
        if (copiedMaterial != null) {
            // A material made with new Material is not freed along with the GameObject, so it is
            // destroyed here explicitly.
            Destroy(copiedMaterial);
        }
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
	
	}


    public static void setRendererQueue(GameObject gameObject, int rendererQueueValue) {
        Image image = gameObject.GetComponent<Image>();

        if (image != null) {
            // No copy is made here, so the queue value goes onto the material as currently
            // assigned, which may be shared with other Images.
            Material material = image.material;
            if (material != null) {
                material.renderQueue = rendererQueueValue;
            }
        }
    }
}
