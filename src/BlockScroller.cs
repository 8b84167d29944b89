/*
 * Moves the block spawner each frame by the shared static speeds. Each time the travelled distance
 * crosses 1/rateOverDistance units, it asks the level system for a new block.
 */
using UnityEngine;

public class BlockScroller : MonoBehaviour {
    public static float VerticalScrollingSpeed = 0;
    public static float HorizontalScrollingSpeed;

    [SerializeField]
    BlockSpawner blockSpawner;

    [SerializeField]
    LevelSystem levelSystem;

    [SerializeField]
    bool scrollingEnabled;

    [SerializeField]
    int rateOverDistance;

    float positionMoved = 0;

    void Update() {
        if (scrollingEnabled) {
            float verticalDist = VerticalScrollingSpeed * Time.deltaTime;
            float horizontalDist = HorizontalScrollingSpeed * Time.deltaTime;
            Vector3 move = Vector3.up * verticalDist + Vector3.right * horizontalDist;
            blockSpawner.transform.position += move;
            positionMoved += move.magnitude;

            // The leftover distance is kept, and at most one block is created per frame. With
            // rateOverDistance 4 a block comes every 0.25 units, while a rate of zero makes the
            // threshold infinite.
            if (positionMoved >= 1f / rateOverDistance) {
                positionMoved = positionMoved - 1f / rateOverDistance;
                levelSystem.CreateBlock();
            }
        }
    }
}
