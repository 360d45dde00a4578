/*
 * Fills four child broken-blade renderers with sprites from the current skin, once at start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BrokenBladeSwitcher : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        // Indexes 0 to 3 are read, so the skin must supply at least four sprites, in the order of
        // the child names.
        List<Sprite> spr = SkinManager.instance.skin.GetBrokenBladeSprites();

        transform.Find("brokenBlade0").GetComponent<SpriteRenderer>().sprite = spr[0];
        transform.Find("brokenBlade1").GetComponent<SpriteRenderer>().sprite = spr[1];
        transform.Find("brokenBlade2").GetComponent<SpriteRenderer>().sprite = spr[2];
        transform.Find("brokenBlade3").GetComponent<SpriteRenderer>().sprite = spr[3];
    }
}
