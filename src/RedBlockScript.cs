/*
 * Holds a block's selected flag, which the puzzle manager sets, and Selected() shows that flag by
 * swapping between two serialized materials.
 */
using UnityEngine;

public class RedBlockScript : MonoBehaviour
{
    [SerializeField] private Material redUnselected, redSelected;
    [HideInInspector] public bool selected;
    private MeshRenderer localRenderer;
    // Start is called before the first frame update
    void Start()
    {
        localRenderer = GetComponent<MeshRenderer>();
    }
    public void Selected()
    {
        if (!selected)
        {
            localRenderer.material = redUnselected;
        }
        else
        {
            localRenderer.material = redSelected;
        }
    }


}
