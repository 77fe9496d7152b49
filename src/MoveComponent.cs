/*
 * Moves its object each frame by SpeedDir per second in x and y, leaving z unchanged. When the
 * speed has a vertical part, it also turns the sprite to face the direction of travel.
 */
using UnityEngine;

public class MoveComponent : MonoBehaviour {
    public Vector3 SpeedDir = new Vector3();

    public void SetSpeedDir(Vector3 newspeeddir)
    {
        SpeedDir = newspeeddir;
        // Purely horizontal speed leaves the sprite's rotation unchanged.
        if (SpeedDir.y != 0)
        {
            var scont = gameObject.GetComponent(typeof(ISpriteContainer)) as ISpriteContainer;
            if (scont != null) 
            {
                Vector2 normal = SpeedDir;
                normal.Normalize();
                scont.Sprite.rotation = (RXUtils.GetAngle(normal));
            }
            
        } 
    }

	void Update () 
    {
        gameObject.transform.position += new Vector3(SpeedDir.x * Time.smoothDeltaTime, SpeedDir.y * Time.smoothDeltaTime);
	}
}
