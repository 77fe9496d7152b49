/*
 * When Start runs, builds the object's PolygonCollider2D from the local rectangle of its
 * FSpriteComponent's sprite, expanded by -1.
 */
using UnityEngine;

public class FSpriteToPolygonComponent : MonoBehaviour {
    
	// Use this for initialization
	void Start () 
    {
        SetupColliderFromSprite();
	}

    public void SetupColliderFromSprite()
    {
        FSpriteComponent sprite = gameObject.GetComponent<FSpriteComponent>();
        PolygonCollider2D poly = gameObject.GetComponent<PolygonCollider2D>();
        
        Rect rect = sprite.Sprite.localRect.CloneWithExpansion(-1);
        Vector2[] points = new Vector2[4];
        // The corners run top-left, top-right, bottom-right, bottom-left and form one closed
        // rectangle.
        points[0] = new Vector2(rect.xMin, rect.yMax);
        points[1] = new Vector2(rect.xMax, rect.yMax);
        points[2] = new Vector2(rect.xMax, rect.yMin);
        points[3] = new Vector2(rect.xMin, rect.yMin);
        poly.points = points;
    }
}
