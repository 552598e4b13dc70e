/*
 * Holds references to two InteractiveObjects; it has no behaviour of its own.
 */
using UnityEngine;

public class Chain : MonoBehaviour
{
    public InteractiveObject singlePlayer;
    public InteractiveObject loop;

}
