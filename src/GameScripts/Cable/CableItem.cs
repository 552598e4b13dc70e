/*
 * One link of a cable: it caches its Rigidbody2D and HingeJoint2D on Awake and counts 2D contacts
 * in progress, so isColliding holds while any contact remains.
 */
using UnityEngine;

public class CableItem : MonoBehaviour
{
    public Rigidbody2D rb2d { get; private set; }
    public HingeJoint2D hingeJoint2D { get; private set; }

    int collisionCount;

    public bool isColliding
    {
        get { return collisionCount > 0; }
    }

    void Awake()
    {
        rb2d = GetComponent<Rigidbody2D>();
        hingeJoint2D = GetComponent<HingeJoint2D>();
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        collisionCount++;
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        collisionCount--;
    }
}
