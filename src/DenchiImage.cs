/*
 * Swaps the sprite on this object's UI Image among five battery pictures by fill level; Start must
 * cache the Image before SetFill is first called.
 */
using UnityEngine;
using UnityEngine.UI;

public class DenchiImage : MonoBehaviour
{

    public Sprite denchi100;
    public Sprite denchi75;
    public Sprite denchi50;
    public Sprite denchi25;
    public Sprite denchi0;
    Image image;


    void Start()
    {
        image = GetComponent<Image>();
    }

    /// <summary>
    /// Each bound is exclusive, so 0.04 shows empty, 0.3 shows the 50% sprite, and anything from
    /// 0.85 up shows full.
    /// </summary>
    public void SetFill(float val) {

        if (val < 0.05)
        {
            image.sprite = denchi0;
        }
        else if (val < 0.3)
        {
            image.sprite = denchi25;
        }
        else if (val < 0.6)
        {
            image.sprite = denchi50;
        }
        else if (val < 0.85)
        {
            image.sprite = denchi75;
        }
        else
        {
            image.sprite = denchi100;
        }
        
    }
}
