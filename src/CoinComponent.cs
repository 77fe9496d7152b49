/*
 * Tracks a falling coin: its first drop below y zero resets the game page's coin combo, and once
 * it falls below -100 the coin is destroyed.
 */
using UnityEngine;

public class CoinComponent : MonoBehaviour {
    protected bool missed = false;
    protected GamePage gamepage;

	// Use this for initialization
	void Start () 
    {
        gamepage = Main.Instance.Gamepage.GetComponent<GamePage>();
	}
	
	// Update is called once per frame
	void Update () 
    {
        // The missed flag limits the combo reset to one call per coin.
        if (!missed)
        {
            if (gameObject.transform.position.y < 0)
            {
                missed = true;
                gamepage.ResetCoinCombo();
            }
        }
        if (gameObject.transform.position.y < -100)
        {
            Object.Destroy(gameObject);
        }
	}
}
