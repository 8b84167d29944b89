/*
 * Sets the assigned box collider's width to the screen's world width on start, keeping its height.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AutoSize : MonoBehaviour
{
    public BoxCollider2D BoxCollider;
    
    private void Start()
    {
        Refresh();
    }

    private void Refresh()
    {
        BoxCollider.size = new Vector2(ScreenSize.GetScreenWorldWidth(), BoxCollider.size.y);
    }
}
