/*
 * Moves, rotates and scales this object toward targets over a set time in fixed-timestep steps.
 * RegisterHandler and RegisterScaleHandler compute per-step deltas and start a countdown.
 * FixedUpdate applies one delta per step, recomputes it from what remains, and snaps exactly to
 * the target once the countdown has passed zero. Position and rotation run on one timer and flag,
 * and scale on its own.
 */
using UnityEngine;

public class MovementHandler : MonoBehaviour
{
    public Vector3 targetLocation { get; set; }
    public Vector3 targetRotation { get; set; }
    public Vector3 deltaLocation { get; set; }
    public Vector3 deltaRotation { get; set; }

    public float time { get; set; }
    public float timeLeft { get; set; }

    public bool active { get; set; }

    public float stime { get; set; }
    public float stimeLeft { get; set; }
    public bool sactive { get; set; }
    public Vector3 deltaScale { get; set; }
    public Vector3 targetScale { get; set; }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void FixedUpdate()
    {
        if(timeLeft >= 0)
        {
            timeLeft -= Time.fixedDeltaTime;

            try 
            { 
                // The step that brings timeLeft to zero or below adds no movement; a later step
                // takes the else branch and snaps.
                if(timeLeft > 0)
                {
                    if(deltaLocation.x != 0 || deltaLocation.y != 0 || deltaLocation.z != 0)
                    {
                        if(gameObject.transform != null)
                        {
                            gameObject.transform.position = new Vector3(gameObject.transform.position.x + deltaLocation.x, gameObject.transform.position.y + deltaLocation.y, gameObject.transform.position.z + deltaLocation.z);
                        }                        
                    }
                    
                }
            } 
            catch(UnityEngine.UnityException e)
            {
                // A UnityException from the move is logged, and the rotation step still runs.
                Debug.Log(e.Message);
            }

            // Rotation advances by deltaRotation on every step of the countdown, including the one
            // that ends it, before the final snap to targetRotation.
            gameObject.transform.rotation = Quaternion.Euler(
                                                gameObject.transform.rotation.eulerAngles.x + deltaRotation.x,
                                                gameObject.transform.rotation.eulerAngles.y + deltaRotation.y,
                                                gameObject.transform.rotation.eulerAngles.z + deltaRotation.z
                                                );
            // Dividing the remaining distance by the remaining whole steps spreads any rounding
            // error over the rest of the move instead of leaving a gap at the end.
            deltaLocation =  new Vector3((targetLocation.x - gameObject.transform.position.x) / ((int)(timeLeft / Time.fixedDeltaTime)), (targetLocation.y - gameObject.transform.position.y) / ((int)(timeLeft / Time.fixedDeltaTime)), (targetLocation.z - gameObject.transform.position.z) / ((int)(timeLeft / Time.fixedDeltaTime)));
        }
        else if(timeLeft <= 0 && active)
        {
            gameObject.transform.position = targetLocation;
            gameObject.transform.rotation = Quaternion.Euler(
                targetRotation.x,
                targetRotation.y,
                targetRotation.z
            );
            active = false;
        }


        if (stimeLeft >= 0)
        {
            stimeLeft -= Time.fixedDeltaTime;
            
            if (stimeLeft > 0)
            {
                gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x + deltaScale.x, gameObject.transform.localScale.y + deltaScale.y, gameObject.transform.localScale.z + deltaScale.z);
            }


            deltaScale = new Vector3((targetScale.x - gameObject.transform.localScale.x) / (stimeLeft / Time.fixedDeltaTime), (targetScale.y - gameObject.transform.localScale.y) / (stimeLeft / Time.fixedDeltaTime), (targetScale.z - gameObject.transform.localScale.z) / (stimeLeft / Time.fixedDeltaTime));
        }
        else if (stimeLeft <= 0 && sactive)
        {
            gameObject.transform.localScale = targetScale;
            sactive = false;
        }
    }


    public void RegisterHandler(Vector3 tl, Vector3 tr, float t)
    {

        //reassign
        targetLocation = tl;
        // tl is an absolute position and tr a rotation offset in Euler degrees. While a move is
        // active, tr adds to the pending targetRotation so chained calls accumulate; otherwise it
        // adds to the current rotation.
        if(active)
        {
            targetRotation = new Vector3(
                targetRotation.x + tr.x,
                targetRotation.y + tr.y,
                targetRotation.z + tr.z
            );
        } else
        {
            targetRotation = new Vector3(
                gameObject.transform.rotation.eulerAngles.x + tr.x,
                gameObject.transform.rotation.eulerAngles.y + tr.y,
                gameObject.transform.rotation.eulerAngles.z + tr.z
            );
        }
        
        time = t;
        timeLeft = t;

        // The deltas split the change over whole fixed steps: t = 1 with fixedDeltaTime 0.02 gives
        // 50 steps, so a tr.z of 90 turns 1.8 degrees per step.
        deltaLocation =  new Vector3((targetLocation.x - gameObject.transform.position.x) / ((int)(time / Time.fixedDeltaTime)), (targetLocation.y - gameObject.transform.position.y) /( (int)(time / Time.fixedDeltaTime)), (targetLocation.z - gameObject.transform.position.z) / ((int)(time / Time.fixedDeltaTime)));
        deltaRotation = new Vector3(tr.x / ((int)(time / Time.fixedDeltaTime)), tr.y /((int)(time / Time.fixedDeltaTime)), tr.z / ((int)(time / Time.fixedDeltaTime)));


        active = true;
    }

    public void RegisterScaleHandler(Vector3 scale,  float t)
    {
        stime = t;
        stimeLeft = t;

        // Unlike the move, the step count here is not truncated to a whole number: scaling from 1
        // to 2 over 0.5 s at 0.02 s per step adds 0.04 per step.
        deltaScale = new Vector3((scale.x - gameObject.transform.localScale.x) / (stime / Time.fixedDeltaTime), (scale.y - gameObject.transform.localScale.y) / (stime / Time.fixedDeltaTime), (scale.z - gameObject.transform.localScale.z) / (stime / Time.fixedDeltaTime));        
        targetScale = scale;

        sactive = true;
    }
}
