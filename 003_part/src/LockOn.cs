/*
 * Turns this object toward a target each frame and throws a ball along its facing on request.
 * Callers set player, throwStrength and makeBall; Update turns, counts timer down and calls
 * throwBall while throwMode is 1.
 */
using UnityEngine;

public class LockOn : MonoBehaviour {

    public float        timer;
    public float        throwStrength;
    public int          throwMode;
    public float        rotationMod;
    public GameObject   player;
    public Quaternion   targetRotation;
    public float        strength = 0.5f, str = 5;
    public int          makeBall;
    GameObject          soccerBall;
    public GameObject   soccerBallClone;
    
    void Start() 
    {
 
    }
     void LockOnPlayer() 
    {
        targetRotation = Quaternion.LookRotation(player.transform.position - transform.position);
        // Lerp fraction per frame: with strength 0.5 at 60 fps it is about 0.083, so the object
        // closes roughly 8% of the remaining angle each frame.
        str = Mathf.Min (strength * Time.deltaTime * 10);
        transform.rotation = Quaternion.Lerp (transform.rotation, targetRotation, str);
    }
    
    void throwBall()
    {
        if (makeBall == 1)
        {
            soccerBall = (GameObject)Instantiate(soccerBallClone, new Vector3(transform.position.x, transform.position.y, transform.position.z - 1), transform.rotation);
            (soccerBall.GetComponent("Rigidbody") as Rigidbody).velocity = transform.TransformDirection(Vector3.forward * throwStrength + Vector3.up * 6);
            Destroy(soccerBall, 1.5f);
        }
        
        // Clearing makeBall limits each request to one ball, although throwBall runs every frame
        // while throwMode is 1.
        makeBall = 0;
        timer = 5;
        
    }
    
    void Update() 
    {
        LockOnPlayer();
        
        timer -= 1 * Time.deltaTime;
        
        if (throwMode == 1)
            throwBall();
    }
}
