// Stand-in for the NGUI interface kit, not the kit itself: a label's text and a sprite's name, as
// components. Nothing is drawn.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UISprite : MonoBehaviour
{
    public string spriteName = "";
}
