/*
 * When the player enters this trigger, the round ends as a win. It shows the "Green" effect once,
 * clears TouchManager.start, sets win, adds one to GameManager.hak, plays two clips on the "Sound"
 * object, turns touch input off and clears the TouchManager's player reference.
 */
using UnityEngine;

public class Finish : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            if (GameObject.Find("Green" + "(Clone)") == null)
                Instantiate(Resources.Load("Green"), new Vector3(-1.1f, 3.52f, 0.0f), Quaternion.identity);
            TouchManager.start = false;
            TouchManager.win = true;
	        GameManager.hak++;
            GameObject.Find("Sound").GetComponent<AudioSource>().PlayOneShot(Resources.Load("crowd") as AudioClip);
            GameObject.Find("Sound").GetComponent<AudioSource>().PlayOneShot(Resources.Load("football_hit") as AudioClip);
	        TouchManager.touchEnabled = false;
            other.GetComponent<TouchManager>().player = null;
        }
    }
}
