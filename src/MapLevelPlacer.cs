/*
 * Spawns a level marker under this object at start, passes it the level number, the previous
 * marker and this placer, and then initialises it.
 */
using UnityEngine;
using System;

public class MapLevelPlacer : MonoBehaviour
{
    public int level;
    public GameObject prevLevel;

    void Start()
    {
        try
        {
            var marker = Instantiate(Resources.Load("Prefabs/LevelMarker"), new Vector3(0f, 0f, 5f), Quaternion.identity) as GameObject;
            // With worldPositionStays false, the spawn point (0,0,5) becomes a local offset from
            // this placer.
            marker.transform.SetParent(this.gameObject.transform, false);
            var mapLevel = marker.GetComponent<MapLevelController>();
            mapLevel.levelNumber = level;
            mapLevel.prevLevelMarker = prevLevel;
            mapLevel.placer = this;
			// Init runs last so it sees all three fields already set.
			mapLevel.Init();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
        finally
        {

        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(this.transform.position, 15f);
    }

}
