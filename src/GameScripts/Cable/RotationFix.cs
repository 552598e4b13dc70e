/*
 * Each physics step removes whole turns from this body's rotation so that it stays within 180
 * degrees of a partner. The partner is the cable's startItem if that item's hinge connects to this
 * body, else endItem. E.g. a difference of 370 loses 360, leaving 10.
 */
using UnityEngine;

public class RotationFix : MonoBehaviour
{
    Rigidbody2D rb2d;
    Rigidbody2D partner;

    void Start()
    {
        rb2d = GetComponent<Rigidbody2D>();
        Cable cable = GetComponentInParent<Cable>();
        GameObject end = cable.startItem.GetComponent<HingeJoint2D>().connectedBody == rb2d ? cable.startItem : cable.endItem;
        partner = end.GetComponent<Rigidbody2D>();
    }

    void FixedUpdate()
    {
        float diff = rb2d.rotation - partner.rotation;
        if (diff > 180f || diff < -180f)
            rb2d.rotation -= Mathf.Round(diff / 360f) * 360f;
    }
}
