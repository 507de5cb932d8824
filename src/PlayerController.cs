/*
 * Moves a 2D character sideways by translating its transform from the Horizontal axis, jumps by
 * setting the Rigidbody2D's vertical velocity on Space, and mirrors the sprite to face the input
 * direction. isGrounded is set on touching a Ground-tagged object and cleared on a jump, allowing
 * one jump per landing, and Update passes speed and grounding to the Animator.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public float speed = 5f; 
    public float jumpForce = 5f;
    private float horizontalInput;
    private Rigidbody2D rb;
    private bool isGrounded;
    private Animator animator;
    public AudioSource jumpAudio;

    void Start() {
        rb = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        speed = 5f;
    }

    void Update() {
        float horizontalInput = Input.GetAxis("Horizontal");
        animator.SetFloat("speed", Mathf.Abs(horizontalInput));
        animator.SetBool("IsGrounded", isGrounded);
        Movement();
        if (Input.GetKeyDown(KeyCode.Space) && isGrounded) {
            rb.velocity = new Vector2(rb.velocity.x, jumpForce);
            isGrounded = false;
        }

        if (horizontalInput > 0) {
            // A scale of 2 whose x sign follows the input mirrors the character; zero input keeps
            // the last facing.
            transform.localScale = new Vector3(2f, 2f, 1f);
        } else if (horizontalInput < 0) {
            transform.localScale = new Vector3(-2f, 2f, 1f);
        }
    }

    void OnCollisionEnter2D(Collision2D collision) {
        if (collision.gameObject.CompareTag("Ground")) {
            isGrounded = true;
        }
    }

    void Movement() {
        horizontalInput = Input.GetAxis("Horizontal");

        transform.Translate(new Vector3(horizontalInput, 0, 0) * Time.deltaTime * speed);
    }

    void OnCollisionEnter(Collision collision)
    {
        GameObject otherObject = collision.gameObject;
    }

    void OnTriggerEnter(Collider collider)
    {
        GameObject otherObject = collider.gameObject;
    }
}
