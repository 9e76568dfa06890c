/*
 * Describes and runs a ball's movement through a list of nodes, loaded from a level object's
 * patrol property. DoPatrol deserializes it and hooks StartPatroling to level start. Once play is
 * enabled and the delay has passed, the nodes are converted to world positions and the body is
 * sent toward the first node. DoUpdate, called from the ball's Update, picks the next node when
 * the body is within 0.1 units of its target or asleep, and a hit stops the patrol unless
 * resumeAfterHit is set.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

[Serializable]
public class Patrol
{
    private bool wasHit;
    /// <summary>
    /// Runtime flags are excluded from JSON, so saved patrols carry only the settings and the
    /// nodes.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public bool WasHit
    {
        get { return wasHit; }
        set { wasHit = value; }
    }

    private bool isActive = true;
    [Newtonsoft.Json.JsonIgnore]
    public bool IsActive
    {
        get { return isActive; }
    }

    public float speed = 1.5f;
    public bool kinematic = false;
    public bool resumeAfterHit;
    public PatrolType type;
    public float delay;
    public PositionModel[] nodes;
    private Rigidbody2D rb;
    [Newtonsoft.Json.JsonIgnore]
    [HideInInspector]
    public Vector2 nextPatrolDest = invalidDest;
    public static Vector2 invalidDest = new Vector2(-100f, 0f);
    private GameObject obj;
    /// <summary>
    /// This starts at -1 so that the first step of GoNextPoint lands on node 0.
    /// </summary>
    private int point = -1;
    private bool isPingPongForward = true;

    public static bool IsValid(Patrol patrol)
    {
        return patrol != null && patrol.nodes != null && patrol.nodes.Length > 0;
    }

    public static Patrol DoPatrol(GameObject lvlObj, LevelObjectModel obj, LevelController ctrl)
    {
        Patrol patrol = null;
        JObject json = obj.GetJObjectProp("patrol");
        // A property holding a JSON object is parsed from its text; otherwise the property is read
        // as a Patrol directly.
        if (json != null)
        {
            patrol = Utils.FromJson<Patrol>(json.ToString());
        }
        else
        {
            patrol = obj.GetObjectProp<Patrol>("patrol");
        }

        if (patrol != null && patrol.nodes != null && patrol.nodes.Length > 0)
        {
            ctrl.onLevelStart += () =>
            {
                patrol.StartPatroling(lvlObj);
            };
        }

        return patrol;
    }
    
    public static void DrawLines(Patrol patrol, Transform transform)
    {
       
        Gizmos.color = Color.red;
        if (patrol != null && patrol.nodes != null)
        {
            for (int i = 0; i < patrol.nodes.Length; i++)
            {
                PositionModel point = patrol.nodes[i];
                Gizmos.DrawSphere(point.Vector3() + transform.position, 0.2f);
                // Draws a line between each node and the one before it, plus a closing line back
                // to node 0 for loop patrols.
                if (i > 0 && i <= patrol.nodes.Length - 1)
                {
                    PositionModel previous = patrol.nodes[i - 1];
                    Gizmos.DrawLine(point.Vector3() + transform.position, previous.Vector3() + transform.position);
                }
                if (patrol.type == PatrolType.loop && i == patrol.nodes.Length - 1)
                {
                    PositionModel first = patrol.nodes[0];
                    Gizmos.DrawLine(first.Vector3() + transform.position, point.Vector3() + transform.position);
                }
            }
        }
    }

    public static void DoUpdate(Patrol patrol, Transform transform)
    {
        // A hit on a non-resuming patrol marks it inactive, and no further node is chosen while
        // wasHit stays set.
        if (patrol != null && patrol.wasHit && !patrol.resumeAfterHit)
        {
            patrol.isActive = false;
        }

        // Only StartPatroling sets rb, so nothing moves before the patrol has started.
        if (patrol != null && patrol.rb != null)
        {
            if (!patrol.wasHit || (patrol.wasHit && patrol.resumeAfterHit))
            {
                if ((patrol.nextPatrolDest - new Vector2(transform.position.x, transform.position.y)).magnitude < 0.1f || patrol.rb.IsSleeping())
                {
                    // Reaching the node, or the body coming to rest (for example after a hit),
                    // clears the hit and moves on to the next node.
                    patrol.wasHit = false;
                    patrol.GoNextPoint();
                }
            }
        }
    }

    private void normalizeNodes(GameObject obj)
    {
        foreach (PositionModel node in nodes)
        {
            Vector2 vec = node.Vector2();
            // Nodes are offsets from the object; this rewrites them in place as world positions,
            // using the object's position when patrolling starts.
            vec = vec + new Vector2(obj.transform.position.x, obj.transform.position.y);
            node.ResetTo(vec);
        }
    }

    public void StartPatroling(GameObject obj)
    {
        // Waits for play to be enabled, then waits delay seconds, before anything moves.
        CurrentLevelModel.i.playEnabledPromise.Done(() =>
        {
            LeanTween.delayedCall(delay, () =>
            {
                this.obj = obj;
                normalizeNodes(obj);
                point = -1;
                rb = obj.GetComponent<Rigidbody2D>();
                if (rb != null)
                {
                    rb.velocity = Vector2.zero;
                    GoNextPoint();
                }
                else
                {
                    nextPatrolDest = invalidDest;
                }
            });
        });
    }

    public void GoNextPoint()
    {
        if (nodes != null && nodes.Length > 0)
        {
            if (type == PatrolType.loop)
            {
                point++;
                if (point > nodes.Length - 1)
                {
                    point = 0;
                }
            }
            else if (type == PatrolType.pingpong)
            {
                // A ping-pong patrol with three nodes visits 0, 1, 2, 1, 0, 1 and so on, with the
                // direction flipping at either end.
                if (point <= 0)
                {
                    isPingPongForward = true;
                }
                else if (point >= nodes.Length - 1)
                {
                    isPingPongForward = false;
                }

                if (isPingPongForward)
                {
                    point++;
                }
                else
                {
                    point--;
                }
            }

            try
            {
                Vector3 pos = nodes[point].Vector3();
                Vector2 current = new Vector2(obj.transform.position.x, obj.transform.position.y);
                Vector2 end = new Vector2(pos.x, pos.y);
                // The velocity is proportional to the remaining distance, so with no other forces
                // a leg takes about 1 / speed seconds, which is 0.67 s at the default of 1.5.
                rb.velocity = (end - current)*speed;
                nextPatrolDest = end;
            }
            catch (Exception)
            {
                // nothing
            }
        }
    }
}
