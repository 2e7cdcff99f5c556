/*
 * Player controller steered by tilt and touch. Start registers the static instance and parents the
 * main camera to the hero so that it follows. FixedUpdate jumps on any touch and turns tilt into a
 * velocity change: x tilt normally, y tilt when Game reports gravity inverted. It also reports
 * defeat below y = -50. Update caps the speed, and touching a Bloc trigger calls its DoAction.
 */
using UnityEngine;
public class Hero : MonoBehaviour {
    public static Hero instance;
    private Vector3 acceleration = Vector3.zero;
    public AudioClip jumpSound;
    private float VMAX = 20F;
    private float previousJump;
    private void Start() {
        instance = this;
        Camera.main.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, -10);
        Camera.main.transform.parent = this.transform;
    }

    void OnTriggerEnter(Collider collider) {
        if (collider.gameObject.GetComponent<Bloc>() != null) {
            collider.gameObject.GetComponent<Bloc>().DoAction();
        }
    }

    private void FixedUpdate() {
        if (Input.touchCount > 0)
        {
            Jump();
        }
        if (Game.instance.gravityInversed)
        {
            acceleration.y = Input.acceleration.y * 1.2F;
        }
        else 
        {
        	acceleration.x = Input.acceleration.x * 1.2F;
        }
        this.transform.rigidbody.AddRelativeForce(50 * acceleration * Time.deltaTime, ForceMode.VelocityChange);
        // Only one axis is rewritten each step, so halving decays the other axis left over from
        // before a gravity switch: 0.6 becomes 0.3, then 0.15.
        acceleration *= 0.5F;
        if (transform.position.y < -50F)
        {
            Game.instance.Defaite();
        }
    }

    public void Jump() {
        // Jumps only with normal gravity, ground within 0.6 units below the centre, and more than
        // 0.2 s since the last jump.
        if (!Game.instance.gravityInversed && Physics.Raycast(new Ray(this.transform.position, Vector3.down), 0.6F) && Time.time - previousJump > 0.2F) {	
            if (this.audio.clip != jumpSound || this.audio.clip == null) {
                this.audio.clip = jumpSound;
            }
            if (Game.instance.soundActivated) {
                this.audio.Play();
            }
            previousJump = Time.time;
            this.transform.rigidbody.AddRelativeForce(500 * Vector3.up * Time.deltaTime, ForceMode.VelocityChange);
        }
    }

    private void Update() {
        // Keeps the direction but caps the length at VMAX, so a speed of 25 becomes 20.
        rigidbody.velocity = rigidbody.velocity.normalized * Mathf.Clamp(rigidbody.velocity.magnitude, 0, VMAX);
    }

    private void OnDrawGizmos() {
        Gizmos.DrawRay(new Ray(this.transform.position, Vector3.down));
    }
}
