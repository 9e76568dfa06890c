/*
 * An empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;
using Slash.Unity.DataBind.Core.Presentation;
using Slash.Unity.DataBind.Core.Data;
using DG.Tweening;
using C = StringConstants;

public class UnitCollisionEvents : MonoBehaviour
{
}
