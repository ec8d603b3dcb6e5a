/*
 * Click-to-move controller: a left click raycasts from the camera to pick a point. Each frame the
 * object turns toward that point on the horizontal plane and is pushed forward with a velocity
 * change until it is within 0.3 units. An Animator receives grounded and speed values, and an
 * optional marker shows the destination. All motion stops while LevelHandler disallows player
 * control.
 */
using UnityEngine;

public class ClickNGo : MonoBehaviour {

    [SerializeField] private float runSpd = 1f;
    [SerializeField] private float walkSpd = .5f;
    [SerializeField] private float walkDist = 2f;
    private float moveSpd = 3f;
    private Vector3 targetPosition = new Vector3(0f, 0f, 0f);

    private Animator anim;
    private Rigidbody rb;
    [SerializeField] private Camera myCam;
    [SerializeField] private GameObject marker;
    private bool haveTarget;

    private Vector3 directionVector;

    // Use this for initialization
    void Start() {
        // Without an assigned camera, one on this object is used; if that is still missing, the
        // MainCamera-tagged camera is looked up on the first click.
        if (myCam == null) myCam = GetComponent<Camera>();
        anim = GetComponent<Animator>();
        rb = GetComponent<Rigidbody>();

        if (marker != null) marker.SetActive(false);
    }

    // Update is called once per frame
    void Update() {
        if (anim != null && rb != null) {
            //animate based on velocity
            Vector3 myVelocity = rb.velocity;
            //jumping/landing
            if (myVelocity.y < -.25f) {
                anim.SetBool("Grounded", false);
            } else {
                anim.SetBool("Grounded", true);
            }
            //walk/run/idle
            if (haveTarget) {
                anim.SetFloat("Speed", myVelocity.magnitude);
            } else {
                anim.SetFloat("Speed", 0f);
            }
        }

        //check if we are in a state where we allow this movement
        if (LevelHandler.EnablePlayer && !LevelHandler.ScriptEditorOpen && !LevelHandler.InTestModule) {
            if (Input.GetMouseButtonDown(0)) {
                if (myCam == null) myCam = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();

                RaycastHit hit;
                // Hits beyond 300 units are ignored, and clicks on objects tagged Gizmo leave the
                // current target alone, so dragging a gizmo does not move the player.
                if (Physics.Raycast(myCam.ScreenPointToRay(Input.mousePosition), out hit, 300)) {
                    //make sure we aren't dragging a gizmo around
                    if (hit.transform.tag != "Gizmo") {
                        haveTarget = true;
                        targetPosition = hit.point;
                    }
                }
            }
            //move to target
            if (haveTarget) {
                Vector3 myPos = transform.position;
                // Heights are zeroed so distance is measured on the ground plane; e.g. from (0, 5,
                // 0) to (3, 0, 4) it is 5, which is above the default walkDist of 2, so runSpd is
                // used.
                myPos.y = 0;
                Vector3 targPos = targetPosition;
                targPos.y = 0;

                //check distance to destination
                float dist = Vector3.Distance(myPos, targPos);
                if (dist < 0.3f) {
                    haveTarget = false;
                    rb.velocity = new Vector3(0, 0, 0);
                    rb.angularVelocity = new Vector3(0, 0, 0);
                    rb.Sleep();
                } else {
                    //set speed to distance
                    if (dist > walkDist) {
                        moveSpd = runSpd;
                    } else {
                        moveSpd = walkSpd;
                    }

                    //set velocity
                    Vector3 oldEuler = transform.eulerAngles;
                    transform.LookAt(targetPosition);
                    // Only the yaw from LookAt is kept, so a target above or below does not tilt
                    // the body.
                    transform.eulerAngles = new Vector3(oldEuler.x, transform.eulerAngles.y, oldEuler.z);
                    // VelocityChange adds moveSpd straight to the velocity each frame, ignoring
                    // mass.
                    rb.AddForce(transform.forward.normalized * moveSpd, ForceMode.VelocityChange);
                }

                //put marker at clicked destination
                if (marker != null) {
                    marker.transform.position = targetPosition;
                    if (!marker.activeInHierarchy) marker.SetActive(true);
                }
                
            } else {
                //hide marker if no target
                if (marker != null) marker.SetActive(false);
            }
        } else {
            //stop all motion if player disallowed
            rb.velocity = new Vector3(0, 0, 0);
            rb.angularVelocity = new Vector3(0, 0, 0);
            rb.Sleep();

            //hide marker if no target
            if (marker != null) marker.SetActive(false);
        }
    }
}
