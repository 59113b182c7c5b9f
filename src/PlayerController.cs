/*
 * Turns this object about its vertical axis from horizontal input, scaled by rotationRate and
 * frame time, and passes vertical input to the Animator every frame.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public float speed = 10.0f;
    public float rotationRate = 100.0f;
    public float verticalInput;
    public Transform playerCamera;
    private Animator animator;

    private void Start()
    {
        animator = gameObject.GetComponent<Animator>();
    }

    private void Update()
    {
        PlayerMovement();
    }

    private void PlayerMovement()
    {
        float rotationInput = Input.GetAxis("Horizontal");
        float verticalInput = Input.GetAxis("Vertical");

        animator.SetFloat("verticalInput", verticalInput);

        // Multiplying by Time.deltaTime makes rotationRate a rate in degrees per second, whatever
        // the frame rate.
        transform.Rotate(0, rotationInput * rotationRate * Time.deltaTime, 0);
    }

    private void Move(float input)
    {

    }

    private void Turn(float input)
    {

    }
}
