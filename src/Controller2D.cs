using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class Controller2D : MonoBehaviour
{
	public int collisionMask;								//layers that the rays hit
	public int horizontalRayCount = 4;						//rays cast along x, spread over the collider's height
	public int verticalRayCount = 4;						//rays cast along y, spread over the collider's width
	public CollisionInfo collisions;						//the sides that hit something in the last Move

	const float skinWidth = 0.015f;							//rays start this far inside the collider
	float horizontalRaySpacing;
	float verticalRaySpacing;
	BoxCollider2D boxCollider;

	public struct CollisionInfo
	{
		public bool above, below, left, right;
		public string belowTag;								//tag of the collider hit below, empty when none

		public void Reset()
		{
			above = below = left = right = false;
			belowTag = string.Empty;
		}
	}

	void Start()
	{
		boxCollider = GetComponent<BoxCollider2D>();
		CalcRaySpacing();
	}

	//Moves by moveAmount, shortened to the nearest hit along x and along y.
	public void Move(Vector3 moveAmount, Vector2 input, bool standingOnPlatform)
	{
		collisions.Reset();
		Bounds bounds = SkinBounds();

		if (moveAmount.x != 0)
		{
			float directionX = Mathf.Sign(moveAmount.x);
			float rayLength = Mathf.Abs(moveAmount.x) + skinWidth;
			for (int i = 0; i < horizontalRayCount; i++)
			{
				Vector2 rayOrigin = new Vector2(directionX == -1 ? bounds.min.x : bounds.max.x, bounds.min.y + horizontalRaySpacing * i);
				RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.right * directionX, rayLength, collisionMask);
				if (hit)
				{
					moveAmount.x = (hit.distance - skinWidth) * directionX;
					rayLength = hit.distance;
					collisions.left = directionX == -1;
					collisions.right = directionX == 1;
				}
			}
		}

		if (moveAmount.y != 0)
		{
			float directionY = Mathf.Sign(moveAmount.y);
			float rayLength = Mathf.Abs(moveAmount.y) + skinWidth;
			for (int i = 0; i < verticalRayCount; i++)
			{
				Vector2 rayOrigin = new Vector2(bounds.min.x + verticalRaySpacing * i + moveAmount.x, directionY == -1 ? bounds.min.y : bounds.max.y);
				RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.up * directionY, rayLength, collisionMask);
				if (hit)
				{
					moveAmount.y = (hit.distance - skinWidth) * directionY;
					rayLength = hit.distance;
					collisions.below = directionY == -1;
					collisions.above = directionY == 1;
					if (collisions.below)
					{
						collisions.belowTag = hit.collider.tag;
					}
				}
			}
		}

		if (standingOnPlatform)
		{
			collisions.below = true;
		}
		transform.Translate(moveAmount);
	}

	//Spreads the rays over the collider; called again whenever its size changes.
	public void CalcRaySpacing()
	{
		Bounds bounds = SkinBounds();
		horizontalRaySpacing = bounds.size.y / (horizontalRayCount - 1);
		verticalRaySpacing = bounds.size.x / (verticalRayCount - 1);
	}

	Bounds SkinBounds()
	{
		Bounds bounds = boxCollider.bounds;
		bounds.Expand(skinWidth * -2);
		return bounds;
	}
}
