/*
 * Places and scales a border 5 units thick just outside one screen edge, recomputed in Awake and
 * also while editing. With IsVertical it spans the screen width above the screen, or below it when
 * IsInverted is set, shifted by OffsetY. Otherwise it spans the height at the right side, or the
 * left side when inverted.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Border : MonoBehaviour
{
    public bool IsInverted;

    public bool IsVertical;
    
    public float OffsetY;
    
    private void Awake()
    {
        Refresh();
    }

    public void Refresh()
    {
        float thickness = 5;
        
        float width = thickness;
        float height = ScreenSize.GetScreenWorldHeight();

        float invertMultiplier = IsInverted ? -1 : 1;
        
        if(IsVertical)
        {
            height = thickness;
            width = ScreenSize.GetScreenWorldWidth();
            
            // The centre sits half a thickness past the edge, so the inner face touches it: a
            // screen height of 10 gives y = 5 + 2.5 + OffsetY.
            transform.position = new Vector3(0, invertMultiplier * (ScreenSize.GetScreenWorldHeight() / 2 + height / 2 + OffsetY));
        }
        else
        {
            transform.position = new Vector3(invertMultiplier * (ScreenSize.GetScreenWorldWidth() / 2 + width / 2), 0);
        }

        transform.localScale = new Vector3(width, height);
    }
}
