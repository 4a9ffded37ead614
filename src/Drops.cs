/*
 * Moves and shrinks an object toward a target point once SetTarget is called. Each frame, position
 * and scale both step at 2 units per second, the scale toward 0.2 on every axis. The movement
 * keeps running after arrival but changes nothing more.
 */
using UnityEngine;

public class Drops : MonoBehaviour {
    Vector3 target;
    Transform myTrans;
    bool move;
    float speed = 2f;
	// Use this for initialization
    void Awake()
    {
        this.myTrans = transform;
    }
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
        if (move)
        {
            Move();
        }
	}

    public void SetTarget(Vector3 pos)
    {        
        target = pos;
        move = true;
    }

    void Move()
    {
        myTrans.position = Vector3.MoveTowards(myTrans.position, target, Time.deltaTime * speed);
        myTrans.localScale = Vector3.MoveTowards(myTrans.localScale, Vector3.one*0.2f, Time.deltaTime * speed);
    }
}
