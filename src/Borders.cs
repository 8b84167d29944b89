/*
 * Sizes the edge colliders and the play zone to the main camera's visible world area. offset and
 * gameHeight are heights in a 1920-unit reference layout, turned into world units as a share of
 * screen height. GameResizer sets them and calls RefreshBorders; Start also runs it once. Top
 * band, play zone and bottom band stack downward, and GameBounds gives the play zone's world
 * bounds.
 */
using UnityEngine;

public class Borders : MonoBehaviour
{
	public static Borders Instance;

	[SerializeField]
	private BoxCollider2D topCollider;

	[SerializeField]
	private BoxCollider2D botCollider;

	[SerializeField]
	private BoxCollider2D leftCollider;

	[SerializeField]
	private BoxCollider2D rightCollider;

	[SerializeField]
	private BoxCollider2D blockZone;

	public int offset;

	public int gameHeight;

	public Bounds GameBounds => blockZone.bounds;

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		RefreshBorders();
	}

	public void RefreshBorders()
	{
		Vector2 screenSize = new Vector2(ScreenSize.GetScreenWorldWidth(), ScreenSize.GetScreenWorldHeight());
		if (topCollider != null)
		{
			topCollider.size = new Vector2(screenSize.x, offset / 1920f * screenSize.y);
			topCollider.offset = new Vector2(0f, screenSize.y / 2f - topCollider.size.y / 2f);
		}
		if (botCollider != null)
		{
			// Example: screen height 10, offset 192 and gameHeight 1080 give a top of 1.0, a zone
			// of 5.625 and a bottom of 648/1920*10 = 3.375, which fill all 10 units.
			botCollider.size = new Vector2(screenSize.x, (1920 - offset - gameHeight) / 1920f * screenSize.y);
			botCollider.offset = new Vector2(0f, -screenSize.y / 2f + botCollider.size.y / 2f);
		}
		if (leftCollider != null)
		{
			leftCollider.size = new Vector2(1f, screenSize.y);
			// The side walls are 1 unit thick and sit just outside the visible edges.
			leftCollider.offset = new Vector2(-(screenSize.x + leftCollider.size.x) / 2f, 0f);
		}
		if (rightCollider != null)
		{
			rightCollider.size = new Vector2(1f, screenSize.y);
			rightCollider.offset = new Vector2((screenSize.x + rightCollider.size.x) / 2f, 0f);
		}
		// The play zone is placed under the top band, so it needs the top collider's size.
		if (blockZone == null || topCollider == null)
		{
			return;
		}
		blockZone.size = new Vector2(screenSize.x, gameHeight / 1920f * screenSize.y);
		blockZone.offset = new Vector2(0f, screenSize.y / 2f - topCollider.size.y - blockZone.size.y / 2f);
	}
}
