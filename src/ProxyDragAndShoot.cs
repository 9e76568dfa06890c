using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// This controller selects the closest unit to the mouse catch location
/// Then, it proxy drags the selected unit to the number of times the minUnitStrength and maxUnitStrength settings allow
/// Future goal: make this agnostic to controls so it can be used with touch
/// </summary>
public class ProxyDragAndShoot : MonoBehaviour
{

	public static DragAndShoot unit = null;

	private static bool isTouch;

	// How close you must be to a unit in order to to pick it up
	private float pickUnitRadius = 1f;
	private LevelController ctrl;

	private Vector3 dragOffset = Vector3.zero;		// distance of initial touch pos from unit pos
	private bool isDragging;
	private Vector3 lastPos1 = Vector3.zero;			// previous frame touch pos 1
	private Vector3 lastPos2 = Vector3.zero;			// previous frame touch pos 2
	private Vector3 anchor = Vector3.zero;			// unit pos on second touch
	private bool is2Finger;			// whether using one finger or two to strength
	private float magnitude1 = 0;
	private float magnitude2 = 0;

	public static Action onUnitChosen;
	public static Action onShoot;

	// Use this for initialization
	void Start()
	{
		// With isTouch set, a press is detected from touches only, never from the mouse button.
		isTouch = true;
		ctrl = this.GetComponent<LevelController>();
	}

	/// <summary>
	/// Choose the closest unit within pickUnitRadius of dragStart
	/// </summary>
	/// <param name="dragStart">Drag start.</param>
	void ChooseUnit(Vector3 dragStart)
	{
		try
		{
			// Single touch dragging settings
			is2Finger = false;
			magnitude1 = 0;
			magnitude2 = 0;

			// Units 100 or more away are never picked, even within their radius.
			float minDist = 100f;
			DragAndShoot closestUnit = null;

			foreach (DragAndShoot player in ctrl.players)
			{
				try
				{
					// Every unit's shot is reset on each pick attempt, not only the chosen one.
					player.ProxyResetShot();

					// Find the closest unit to the touch position
					Vector3 dist = dragStart - player.transform.position;
					// Drops Z so only the screen-plane distance is compared against radius plus
					// pickUnitRadius.
					dist = dist - new Vector3(0f,0f,dist.z);
					float distMag = dist.magnitude;
					if (distMag < minDist && distMag <= player.radius + pickUnitRadius)
					{
						closestUnit = player;
						minDist = distMag;
					}
				}
				catch (System.Exception e)
				{
					// A failure on one unit is tracked and the loop carries on with the rest.
					Coola.TrackEvent(new ErrorEvent(ErrorType.client_error, "ChooseUnit-Loop", e, new Hashtable() {
						{"player is null", player == null},
						{"ctrl is null", ctrl == null},
					}));
				}

			}

			unit = closestUnit;

			// Unit found
			if (unit != null)
			{
				if (onUnitChosen != null)
				{
					onUnitChosen();
				}

				// Anchors the unit where it was picked on two-finger shot
				anchor = unit.transform.position;

				// Set dragOffset to be distance of initial touch pos from unit
				dragStart = dragStart + new Vector3(0, 0, unit.transform.position.z);
				dragOffset = dragStart - unit.transform.position;
			}
		}
		catch (System.Exception e)
		{
			Coola.TrackEvent(new ErrorEvent(ErrorType.client_error, "ChooseUnit", e, new Hashtable() {

			}));
		}
	}

	void Update()
	{
		// Don't touch if adding units, etc
		if (CurrentLevelModel.i.PlayEnabled)
		{
			Drag();
		}

	}

	Vector3 OffsetToUnit(Vector3 pos)
	{
		return pos - dragOffset;
	}

	void Shoot()
	{
		// Proxy shoot as long as user dragged at least a little bit
		if (isDragging && unit != null)
		{
			is2Finger = false;

			// Fires only after a drag with a chosen unit. isDragging is cleared either way.
			unit.ProxyShoot();
			unit = null;

			if (onShoot != null)
			{
				onShoot();
			}
		}
		isDragging = false;
	}

	void Drag()
	{
		// Don't touch if adding units, etc
		if (CurrentLevelModel.i.PlayEnabled)
		{
			// Handle touch controls
			// Choose a unit when the screen is pressed down

			bool isTouching = false;
			if (isTouch)
			{
				isTouching = Input.touchCount > 0;
			}
			else
			{
				isTouching = Input.GetMouseButton(0);
			}

			if (isTouching)
			{	
				isDragging = true;
				Vector3 dragPos = Vector3.zero;

				// On the second finger's first frame the anchor is taken there. Power then grows
				// with its movement relative to that anchor.
				if (Input.touchCount == 2)
				{
					dragPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(1).position);
					if (!is2Finger)
					{
						anchor = dragPos;
						is2Finger = true;
					}

					lastPos2 = dragPos;
				}
				else
				{
					// One finger dragging
					if (Input.touchCount == 1)
					{
						dragPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
					}
					else
					{
						dragPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					}

					// Initialize lastPos to avoid a blurring effect with first drag position
					if (!is2Finger)
					{
						// While single-finger, both last positions follow the drag, so switching
						// to two fingers starts from the current point.
						lastPos1 = dragPos;
						lastPos2 = dragPos;
					}
					else if ((dragPos - lastPos1).magnitude > 0.7f)
					{
						// Moved finger too fast on screen; reset shot power back to zero
						magnitude2 = 0;
						// A jump over 0.7 units from lastPos1 after two-finger use drops back to
						// one finger, anchored on the unit.
						is2Finger = false;
						anchor = unit.transform.position;
					}
				}

				Vector3 moveDir = Vector3.zero;

				if (unit == null)
				{
					// Each frame without a unit retries the pick at the current position.
					ChooseUnit(dragPos);
				}

				if (unit != null)
				{
					if (is2Finger)
					{
						Vector3 dist2 = lastPos2 - unit.transform.position;
						Vector3 start = anchor - unit.transform.position;
						dist2 -= new Vector3(0,0,dist2.z);
						start -= new Vector3(0,0,start.z);

						// Extra distance of the second finger from the unit beyond the anchor's,
						// in XY. For example, anchor 1 away and finger 3 away gives 2.
						magnitude2 = dist2.magnitude - start.magnitude;
						// Points from the finger to the unit, the reverse of the one-finger
						// direction.
						moveDir = (unit.transform.position - lastPos2);
					}
					else
					{
						// Fix seek cursor bug by calcuating magnitude independently of Z axis
						magnitude1 = (dragPos - unit.transform.position - new Vector3(0f,0f,(dragPos - unit.transform.position).z)).magnitude;
						moveDir = dragPos - unit.transform.position;
					}

					// magnitude1 keeps its one-finger value, so two-finger power adds on top of
					// it.
					float mag = magnitude1 + magnitude2;

					// A negative two-finger term can lower the sum, but the result stays within 0
					// to 1000.
					mag = Mathf.Clamp(mag, 0, 1000);

					Vector2 dir = new Vector2(moveDir.x, moveDir.y);
					unit.ProxyDrag(dir, mag);
				}
			}
			else
			{
				// Shoot unit if released
				Shoot();
			}
		}
	}

}
