/*
 * Stretches this object's sprite every frame to fill the main orthographic camera's view, with
 * small margins on each axis and a smaller height for the object named "bckgr2". Objects without a
 * SpriteRenderer are left alone.
 */
using UnityEngine;

public class ResizeSprite : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		Resize();
	}
	
	// Update is called once per frame
	void Update ()
	{
        Resize();
	}

    void Resize()
    {
        var spriteRender = GetComponent<SpriteRenderer>();

        if (spriteRender == null)
            return;

        transform.localScale = new Vector3(1,1,1);

        float width = spriteRender.sprite.bounds.size.x;
        float height = spriteRender.sprite.bounds.size.y;

        float worldScreenHeight = Camera.main.orthographicSize * 2.0f;

        // For example, an orthographic size of 5 on a 1080x1920 screen gives a view height of 10
        // and a width of 5.625 plus 0.01.
        var worldScreenWidth = worldScreenHeight/Screen.height*Screen.width + 0.01f;

        Vector3 v1 = transform.localScale;
        v1.x = worldScreenWidth/width + 0.006f;
        transform.localScale = v1;

        Vector3 v2 = transform.localScale;
        if(transform.name == "bckgr2")
            v2.y = worldScreenHeight/height - 0.03f;
        else
            v2.y = worldScreenHeight/height + 0.01f;
        transform.localScale = v2;
    }
}
