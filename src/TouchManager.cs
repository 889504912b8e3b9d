using UnityEngine;

/// <summary>
/// Moves the player after the held touch; the first touch of an attempt starts play.
/// </summary>
public class TouchManager : MonoBehaviour
{
    public static bool start, win, lose, touchEnabled;
    public Transform player;
    public float speed = 10f;
    /// <summary>
    /// Whether this attempt has started; SpawnEnemies clears it.
    /// </summary>
    public bool stat;

	// Update is called once per frame
	void Update ()
	{
	    if (touchEnabled && !lose && player != null && Input.GetMouseButton(0))
	    {
	        if (!stat)
	        {
	            stat = true;
	            start = true;
	        }

	        Vector3 target = Camera.main.ScreenToWorldPoint(Input.mousePosition);
	        target.z = player.position.z;
	        player.position = Vector3.Lerp(player.position, target, speed * Time.deltaTime);
	    }
	}
}
