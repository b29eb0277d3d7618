using System;
using UnityEngine;

// A unit turned to stone; UnstonedHandler tells when one is freed, so that the workers are counted again.
public class StonedUnit : MonoBehaviour
{
    public static Action UnstonedHandler;
}
