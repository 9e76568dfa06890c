/*
 * Declares an empty MonoBehaviour with no fields or behaviour.
 */
using UnityEngine;
using MEC;

public class PopupsHost:MonoBehaviour
{}
