/*
 * Turns drag input on the player's ball into an impulse shot and draws the aiming visuals while
 * dragging. ProxyDrag feeds Drag, which plays a pull sound and checks that play is enabled and
 * that moves or time remain. BuildVectors then turns the drag into a force scaled by the power
 * stat and draws the arrow, aim line and crosshairs. ProxyShoot applies that force if its
 * magnitude reaches minShotForce, and ProxyResetShot drops it. While the body sleeps, Update
 * pulses the glow and can start the arrow tutorial; the first drag ends the tutorial for every
 * instance through the static passedTutorial.
 */
using System;
using UnityEngine;
using Mgl;

public class DragAndShoot : MonoBehaviour
{
    Vector3 drag;
    Vector2 shotVector;
    /// <summary>
    /// This is the share of power that depends on the stat: with 0.7, a stat of 0 still gives 30 %
    /// power and a stat of 10 gives 100 %.
    /// </summary>
    private float powerStatsImpact = 0.7f;
    private float accuracyStatsImpact = 1f;
    private float maxPlayerStat = 10f;
    private float maxAccuracyUnits = 12f;
    /// <summary>
    /// The drag length is clamped to this value, and the force and the arrow size are scaled
    /// against it.
    /// </summary>
    private float maxShotDragUnits = 2f;
    private float shotForceFactor = 120f;
    /// <summary>
    /// Shots whose force magnitude is below this value are not fired, and the arrow is hidden for
    /// them.
    /// </summary>
    private float minShotForce = 5f;
    private float maxArrowScale = 1.2f;
    private float minArrowScale = 0.2f;
    private float aimLineWid = 0.05f;
    public float playerPower;
    public float playerAccuracy;
    [HideInInspector] public Rigidbody2D rb;
    /// <summary>
    /// Holds the largest CircleCollider2D radius on the object, found in Start.
    /// </summary>
    [HideInInspector] public float radius;
    private Transform shotArrow;
    public Transform shotArrowPrefab;
    public GameObject glow;
    private bool dragging;
    private float startTime;
    private bool dragged;
    public bool hasTutorial = false;
    private bool inTutorial = false;
    public Vector2 firstTouch = default(Vector2);
    public Vector2 secondTouch = default(Vector2);
    private LineRenderer aimLine;
    public bool aimLineOn = true;
    public AudioClip pullSound;
    public AudioClip[] launchSound;
    public GameObject crossHairs;
    /// <summary>
    /// -1 means no pull sound is playing; any other value is the id of the delayed call that stops
    /// the sound.
    /// </summary>
    private int soundTweenId = -1;
    public PlayerModel player;

    void Start()
    {
        startTime = Time.time;
        rb = GetComponent<Rigidbody2D>();

        // The arrow is parented to the ball and starts at zero scale, so it stays invisible until
        // a drag draws it.
        shotArrow = Instantiate(shotArrowPrefab, transform.position, Quaternion.identity);
        shotArrow.parent = transform;
        shotArrow.localScale = new Vector3(0f, 0f, 0.1f);

        aimLine = gameObject.GetComponent<LineRenderer>();
        if (aimLine != null)
        {
            aimLine.sortingOrder = 104;
            aimLine.sortingLayerName = "Default";
            aimLine.useWorldSpace = true;
        }

        crossHairs.SetActive(false);

        CircleCollider2D[] cs = GetComponents<CircleCollider2D>();
        if (cs != null && cs.Length > 0)
        {
            foreach (CircleCollider2D c in cs)
            {
                if (radius < c.radius)
                {
                    radius = c.radius;
                }
            }
        }
    }

    private bool glowing = false;

    void GlowOn()
    {
        if (!glowing)
        {
            glowing = true;
            // One ping-pong loop fades the glow in and out over 1.6 s, and the flag blocks an
            // overlapping pulse until it completes.
            LeanTween.alpha(glow, 1f, 0.8f).setLoopPingPong(1).setOnComplete(() =>
            {
                glowing = false;
            });
        }
    }

    public static bool passedTutorial = false;

    private void ControlGlow()
    {
        // This runs only once the allowGlow promise resolves, and it is requested every frame the
        // ball sleeps; GlowOn ignores calls while a pulse is running.
        LevelController.allowGlow.Done(() =>
        {
            if (CurrentLevelModel.i.PlayEnabled && !dragging && !inTutorial)
            {
                GlowOn();
            }
        });
    }

    void Update()
    {
        if (rb.IsSleeping())
        {
            ControlGlow();
            if (hasTutorial)
            {
                RunTutorial();
            }
        }
    }

    private Vector2 startRay;
    private RaycastHit2D rayHit;
    private Vector2 lastDirection;
    private float lastMagnitude;

    void DrawShotLine(Vector3 start, Vector2 vector, Transform line)
    {
        if (line != null)
        {
            line.position = start;
            // The arrow scale grows linearly with the drag length: a vector of length 1.3 gives a
            // factor of 0.65 and a scale of 1.0 × 0.65 + 0.2 = 0.85.
            float scaleFactor = (vector.magnitude / maxShotDragUnits);
            float scale = (maxArrowScale - minArrowScale) * scaleFactor + minArrowScale;
            line.localScale = new Vector3(scale, scale, 0.1f);

            // Vector2.Angle is unsigned, so it is negated for leftward vectors to rotate the arrow
            // to the correct side around z: (1, 0) gives 90° and (-1, 0) gives -90°.
            float angle = Vector2.Angle(new Vector2(0, -1), vector);
            if (vector.x < 0)
            {
                angle *= -1;
            }

            line.eulerAngles = new Vector3(0, 0, angle);

            // Aim Line
            if (aimLineOn)
            {
                // The ray starts one unit from the ball's centre along the aim and has no length
                // limit.
                startRay = new Vector2(transform.position.x, transform.position.y) + vector.normalized;
                rayHit = Physics2D.Raycast(startRay, vector);

                Vector3 to, from, crossHairsPosition;
                // With accuracyStatsImpact at 1 this reduces to playerAccuracy / 10, so an
                // accuracy of 5 limits the aim line to 12 × 0.5 = 6 units.
                float playerAccuracyImpact = 1f - accuracyStatsImpact + accuracyStatsImpact * (playerAccuracy / maxPlayerStat);

                if (aimLine != null)
                {
                    // Both branches clamp the segment from the ray start to the hit point and put
                    // the crosshairs at its clamped far end; they differ only in the order of the
                    // two line positions.
                    if (vector.x >= 0)
                    {
                        from = new Vector3(startRay.x, startRay.y, transform.position.z);
                        to = new Vector3(rayHit.point.x, rayHit.point.y, transform.position.z);
                        Vector3 dir = to - from;
                        // The higher the player stat to higher the maximum range for the aiming line. In other words: The better the player stats, the better is the aiming line.
                        dir = Vector3.ClampMagnitude(dir, maxAccuracyUnits * playerAccuracyImpact);
                        to = from + dir;
                        crossHairsPosition = to;
                    }
                    else
                    {
                        to = new Vector3(startRay.x, startRay.y, transform.position.z);
                        from = new Vector3(rayHit.point.x, rayHit.point.y, transform.position.z);
                        Vector3 dir = from - to;
                        // The higher the player stat to higher the maximum range for the aiming line. In other words: The better the player stats, the better is the aiming line.
                        dir = Vector3.ClampMagnitude(dir, maxAccuracyUnits * playerAccuracyImpact);
                        from = to + dir;
                        crossHairsPosition = from;
                    }

                    aimLine.SetPositions(new Vector3[] { from, to });
                    crossHairs.transform.position = crossHairsPosition;
                }
            }
        }
    }

    private void DrawShotLines(Vector2 vector)
    {
        DrawShotLine(transform.position, vector, shotArrow);
    }

    public void DestroyShotLines()
    {
        if (shotArrow != null)
        {
            shotArrow.localScale = new Vector3(0f, 0f, 0.1f);
            aimLine.SetWidth(0f, 0f);
            crossHairs.gameObject.SetActive(false);
        }
    }

    void ShowHideArrow()
    {
        // This compares the force, not the drag length, so visibility matches the threshold in
        // Shoot: at full power, drags shorter than about 0.41 units stay hidden.
        if (shotVector.magnitude < minShotForce)
        {
            shotArrow.gameObject.SetActive(false);
            aimLine.SetWidth(0f, 0f);
            crossHairs.gameObject.SetActive(false);
        }
        else
        {
            shotArrow.gameObject.SetActive(true);
            aimLine.SetWidth(aimLineWid, aimLineWid);
            crossHairs.gameObject.SetActive(true);
        }

        // Hide the line when the aiming line is turned off.
        if (!aimLineOn)
        {
            aimLine.SetWidth(0f, 0f);
        }
    }

    public void ProxyDrag(Vector2 direction, float magnitude)
    {
        Drag(direction, magnitude);
    }

    private void PlayDragSound()
    {
        // The sound plays once, and a stop is scheduled 1.5 s later that also clears soundTweenId,
        // so at most one pull sound starts per 1.5 s.
        if (soundTweenId == -1)
        {
            AudioCenter.PullSource.PlayOneShot(pullSound);
            StopDragSound();
        }
    }

    private void StopDragSound()
    {
        soundTweenId = LeanTween.delayedCall(1.5f, () =>
        {
            AudioCenter.PullSource.Stop();
            soundTweenId = -1;
        }).id;
    }

    void Drag(Vector2 direction, float magnitude)
    {
        dragged = true;

        StopTutorial();
        if (!dragging)
        {
            if (!CurrentLevelModel.i.isMovesBased || CurrentLevelModel.i.movesLeft > 0)
            {
                if (!CurrentLevelModel.i.isTimeBased || CurrentLevelModel.i.timeLeft > 0)
                {
                    // Only play on beginning clicks - don't stress.
                    if ((direction - lastDirection).magnitude > 0.07f || magnitude - lastMagnitude > 0.07f)
                    {
                        PlayDragSound();
                    }
                }
            }
        }

        lastDirection = direction;
        lastMagnitude = magnitude;

        // In the new rules, clicking / dragging is only allowed when actual play is enabled in the current level. Now check and only proceed in that case.
        if (CurrentLevelModel.i.PlayEnabled)
        {
            if (!CurrentLevelModel.i.isMovesBased || CurrentLevelModel.i.movesLeft > 0)
            {
                if (!CurrentLevelModel.i.isTimeBased || CurrentLevelModel.i.timeLeft > 0)
                {
                    dragging = true;
                    BuildVectors(direction, magnitude);
                }
            }
        }
    }

    // This method receives direction and magnitude of the drag instructions, which are normalized and capped to defined maximum, and generates the vectors
    // Together with logical generation of the vectors, this method requests steering the visualization of the ball movement to follow.
    void BuildVectors(Vector2 direction, float magnitude)
    {
        // Example with playerPower 5: the power impact is 0.3 + 0.7 × 0.5 = 0.65, and a drag of 1
        // unit gives a force of (1 / 2)² × 120 × 0.65 = 19.5, pointing opposite to the drag.
        magnitude = Mathf.Clamp(magnitude, 0f, maxShotDragUnits);

        shotVector = direction;

        // The normalize function cannot really deal with (0, 0) vectors (because there's no direction to speak of); it results in NaN values.
        shotVector.Normalize();

        float playerPowerImpact = 1f - powerStatsImpact + powerStatsImpact * (playerPower / maxPlayerStat);

        // In the new visualization modes, the visualization needs the actual drag vector instead.
        Vector3 end = shotVector * magnitude * -1f * playerPowerImpact;

        shotVector = shotVector * Mathf.Pow((magnitude / maxShotDragUnits), 2) * -1f * shotForceFactor * playerPowerImpact;

        ShowHideArrow();
        DrawShotLines(end);
    }

    public void ProxyShoot()
    {
        Shoot();
    }

    void Shoot()
    {
        // Dragging and the visuals are reset before the checks, so a refused shot still clears the
        // aim.
        dragging = false;
        DestroyShotLines();

        // When moves or time have run out, the method returns early and leaves shotVector as it
        // was.
        if ((CurrentLevelModel.i.isMovesBased && CurrentLevelModel.i.movesLeft <= 0) || (CurrentLevelModel.i.isTimeBased && CurrentLevelModel.i.timeLeft <= 0))
        {
            return;
        }

        if (shotVector.magnitude >= minShotForce)
        {
            DestroyShotLines();
            rb.AddForce(shotVector, ForceMode2D.Impulse);
            LevelController.playEvents.Add(new PlayerShotBallPlayEvent(Time.time, player));
            AudioCenter.AudioSource.PlayOneShot(launchSound[0]);
            if (shootAction != null)
            {
                shootAction.Invoke();
            }
        }

        // shotVector is cleared after every attempt that passes the checks, so a later ProxyShoot
        // without a new drag fires nothing.
        shotVector = Vector2.zero;
    }

    public void ProxyResetShot()
    {
        shotVector = Vector2.zero;
        DestroyShotLines();
    }

    #region TUTORIAL

    private void RunTutorial()
    {
        // passedTutorial is static, so after a drag on any instance the tutorial does not start
        // while the flag stays true.
        if (!passedTutorial && !inTutorial)
        {
            inTutorial = true;

            shotArrow.gameObject.SetActive(true);
            shotArrow.localScale = new Vector3(0, 0, 1);
            // The arrow pulses to a y scale of -0.7, flipped relative to x, and back every 1.8 s
            // until StopTutorial cancels it.
            LeanTween.scale(shotArrow.gameObject, new Vector3(0.7f, -0.7f, 1f), 1.8f).setEase(LeanTweenType.easeInOutCubic).setLoopPingPong();
        }
    }

    private void StopTutorial()
    {
        // Every Drag calls this, so the first drag marks the tutorial as passed and hides a
        // running hint.
        passedTutorial = true;

        if (inTutorial)
        {
            inTutorial = false;
            LeanTween.cancel(shotArrow.gameObject);
            shotArrow.localScale = new Vector3(0, 0, 1);
        }
    }

    public Action shootAction = null;

    #endregion
}
