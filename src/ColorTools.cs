/*
 * Builds an opaque Unity color from a 0xRRGGBB integer, e.g. 0xFF8000 gives (1, 128/255, 0).
 */
using UnityEngine;
 
public static class ColorTools {
	public static Color ColorFromHexa(uint hexa) {
	    float r = (hexa >> 16) & 0xFF;
	    float g = (hexa >>  8) & 0xFF;
	    float b = (hexa >>  0) & 0xFF;
	    return new Color (r/255f, g/255f, b/255f);
	}
}
