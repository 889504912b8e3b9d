/*
 * Moves one enemy down the field and, once it has entered the player's "Range" trigger, pulls it
 * toward the player each frame. Its walk animation is chosen by whether it is above or below the
 * player. Movement runs only while the round is started and not won, and while the shared static
 * stop is false; otherwise the rigidbody is made kinematic. Touching the player costs one health,
 * marks the round as lost and, after 1.5 seconds, sets stop for every enemy.
 */
using UnityEngine;

public class EnemyAIManager : MonoBehaviour
{
    private Transform player;
    public float speed;
    private Rigidbody _rigidbody;
    private bool attack;
    private bool decreaseSpeed;
    private float firstSpeed;
    /// <summary>
    /// Scales the attack lerp. It grows with speed on each attacking frame and is multiplied or
    /// divided when the enemy crosses the player's height.
    /// </summary>
    private float moveTime = 0.7f;
    public float speedValue;
    /// <summary>
    /// Shared by all enemies, so once it is set, every enemy's Update stops moving its own object.
    /// </summary>
    public static bool stop;
    private Animator _animator;

    private GameManager _gameManager;

    // Use this for initialization
    void Start ()
    {
        firstSpeed = speed;

        player = GameObject.FindWithTag("Player").transform;

        _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

        _animator = GetComponent<Animator>();

        _rigidbody = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update ()
    {
        if (TouchManager.start && !stop && !TouchManager.win)
        {
            if (attack)
            {
                moveTime += Time.deltaTime * speed;
                // The lerp factor is moveTime*deltaTime, so the share of the remaining gap covered
                // per frame rises as moveTime grows; for example, moveTime 2 at 60 fps closes
                // about 3% of the gap per frame.
                transform.position = Vector3.Lerp(transform.position, player.position, moveTime * Time.deltaTime);

            }
            else
            {
                // Spawned enemies are turned -180 degrees about z, so transform.up points to world
                // -y and this step moves them down the screen.
                transform.position += transform.up * Time.deltaTime * speedValue;
            }
                

            // Physics acts on the enemy only while it is moving; the else branch below makes it
            // kinematic again.
            _rigidbody.isKinematic = false;

            if (transform.position.y > player.transform.position.y)
            {
                _animator.SetBool("WalkFront", true);
                _animator.SetBool("WalkBack", false);

                // The decreaseSpeed flag makes each adjustment happen once per crossing. On the
                // first pass above the player, moveTime is multiplied by 1.2, so a starting 0.7
                // becomes 0.84; after passing below while attacking, it is divided by 5 and the
                // flag is cleared.
                if (!decreaseSpeed)
                {
                    moveTime *= 1.2f;
                    decreaseSpeed = true;
                }
            }
            else if (transform.position.y < player.transform.position.y && attack)
            {
                _animator.SetBool("WalkFront", false);
                _animator.SetBool("WalkBack", true);

                if (decreaseSpeed)
                {
                    moveTime /= 5f;
                    decreaseSpeed = false;
                }
            }

        }
        else
        {
            _rigidbody.isKinematic = true;
        }

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Range")
        {
            attack = true;
        }

        if (other.tag == "Player")
        {
            if (stop)
            {
                CancelInvoke("stopTrue");
                return;
            }

            // The effect is destroyed after 4 seconds, so further touches while it exists cost no
            // extra health.
            if (GameObject.Find("CartoonFight" + "(Clone)") == null)
            {
                GameObject obj = Instantiate(Resources.Load("CartoonFight"), new Vector3(other.transform.position.x, other.transform.position.y, -3), Quaternion.identity) as GameObject;
                Camera.main.GetComponent<AudioSource>().PlayOneShot(Resources.Load("punch") as AudioClip);
                Destroy(obj, 4.0f);
                GameManager.health--;
            }
                
            TouchManager.lose = true;
            // This call is skipped when stop is already set, because that path cancels the pending
            // call instead.
            Invoke("stopTrue", 1.5f);
            
        }
    }

    void stopTrue()
    {
        stop = true;
    }
}
