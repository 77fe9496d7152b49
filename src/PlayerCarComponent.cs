/*
 * Moves the player's car between numslot horizontal lanes with iTween and tilts it during each
 * lane change. nextslot holds the lane index, starting at 2, and ChangeSlot turns it into a screen
 * x. A collision spawns explosions at new contact points, shakes the camera and reports the
 * player's death once through EventManager. Entering any trigger counts as collecting a coin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerCarComponent : MonoBehaviour
{
    protected int nextslot = 2;    //actually the current slot, but when it is in motion it should be the next slot during that time
    public int numslot = 5;
    protected int slotsize = 16;
    protected bool dead;
    protected float y;

    protected GamePage gamepage;

    private static Action fx;
    private static Action fy;
    
    protected List<ContactPoint2D> contacts = new List<ContactPoint2D>();

    public PlayerCarComponent()
    {

    }

    private void Start()
    {
        gamepage = Main.Instance.Gamepage.GetComponent<GamePage>();
    }

    private void Update()
    {
    }

    private void ChangeCar(object car)
    {
        string newcarname = car as string;

        FSpriteComponent spritecomp = gameObject.GetComponent<FSpriteComponent>();
        FSpriteToPolygonComponent polycomp = gameObject.GetComponent<FSpriteToPolygonComponent>();

        spritecomp.ChangeSprite(newcarname);
        polycomp.SetupColliderFromSprite();

        // In screenshot mode the collider is disabled, so the car cannot crash.
        if (Data.screenshotmode)
        {
            gameObject.collider2D.enabled = false;
        }

        // ChangeSlot moves only horizontally and reuses this height; until ChangeCar runs, y is 0.
        y = transform.position.y;
    }

    private void MoveLeft()
    {
        if (dead) return;

        int temp = nextslot;
        // Clamping keeps the lane within 0 to numslot - 1; at lane 0 the value does not change, so
        // the move ends with no tilt or sound.
        nextslot = Mathf.Clamp(nextslot - 1, 0, numslot - 1);
        if (nextslot == temp) return; //no change

        // Stopping the tweens cancels an unfinished move or tilt, so the new one starts from where
        // the car is now.
        iTween.Stop(gameObject);

        iTween.RotateTo(gameObject, iTween.Hash(
            "rotation", new Vector3(0, 0, 30),
            "time", 0.1f,
            "easetype", iTween.EaseType.easeInOutCirc));

        // The 0.1 delay starts the return to level just as the 30-degree tilt finishes.
        iTween.RotateTo(gameObject, iTween.Hash(
            "rotation", new Vector3(0, 0, 0),
            "time", 0.1f,
            "delay", 0.1f,
            "easetype", iTween.EaseType.easeInOutCirc));

        ChangeSlot();
    }

    private void MoveRight()
    {
        if (dead) return;

        int temp = nextslot;
        nextslot = Mathf.Clamp(nextslot + 1, 0, numslot - 1);
        if (nextslot == temp) return; //no change
        
        iTween.Stop(gameObject);

        iTween.RotateTo(gameObject, iTween.Hash(
            "rotation", new Vector3(0, 0, -30),
            "time", 0.1f,
            "easetype", iTween.EaseType.easeInOutCirc));

        iTween.RotateTo(gameObject, iTween.Hash(
            "rotation", new Vector3(0, 0, 0),
            "time", 0.1f,
            "delay", 0.1f,
            "easetype", iTween.EaseType.easeInOutCirc));

        ChangeSlot();
    }

    private void RotateTowards()
    {
        iTween.RotateTo(gameObject, iTween.Hash(
            "rotation", new Vector3(0, 0, 0),
            "time", 0.1f,
            "easetype", iTween.EaseType.easeInOutCirc));
    }

    private void ChangeSlot()
    {
        FSoundManager.PlaySound("Flap");

        // Lane 2 is the screen centre; with slotsize 16, lane 0 sits 32 units left of it and lane
        // 4 sits 32 units right.
        iTween.MoveTo(gameObject, iTween.Hash(
            "position", new Vector3(Futile.screen.halfWidth + (nextslot - 2) * slotsize, y),
            "time", 0.2f
        ));
    }

    private void OnCollisionEnter2D(Collision2D c)
    {
        // Objects tagged Explosion are ignored, so they neither stop the car nor spawn further
        // explosions.
        if (c.gameObject.tag == "Explosion") return;

        iTween.Stop(gameObject);

        foreach (ContactPoint2D p in c.contacts)
        {
            // A contact equal to one already recorded is skipped, so each point gets one explosion
            // and one shake; the list is never cleared.
            if (contacts.Contains(p)) continue;

            contacts.Add(p);

            ConsoleLog.Log("Contact normal: " + p.normal.ToString());

            EntityFactory.CreatePrefab(gamepage.Container, "Explosion", p.point);

            CameraShake.Instance.StartShake(0.5f, 20f, 150f);
        }

        if (!dead)
        {
            // dead makes the death report fire once and blocks further lane moves.
            dead = true;

            if (Data.screenshotmode)
            {
                // Screenshot mode slows time to 0.01, then waits for a key press before restoring
                // normal time and reporting the death.
                Time.timeScale = 0.01f;

                EventManager.Instance.InvokeInTime(0.5f, () =>
                {
                    EventManager.Instance.InvokeOnKeyPressed(() =>
                    {
                        Time.timeScale = 1f;

                        EventManager.Instance.PlayerDie();
                    });
                });
            }
            else
            {
                EventManager.Instance.PlayerDie();
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        // Every trigger the car enters is treated as a coin: it plays the sound, destroys the
        // other object and notifies the game page.
        FSoundManager.PlaySound("coin_11");

        Destroy(collider.gameObject);

        gamepage.CoinCollected();
    }
}
