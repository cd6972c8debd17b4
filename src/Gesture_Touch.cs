/*
 * Turns EasyTouch taps and drags into player commands. A floor tap moves the player to that point
 * and shows the HUD marker, and a tap on a visible dropped bubble captures it. A drag records up
 * to 64 points projected into the world and draws them with the line renderer. On release, a
 * stroke of at least six points is matched against the gesture library to set a named formation or
 * make the player follow the drawn shape. Points are captured only while the player has team
 * agents.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;
using System.Collections.Generic;

public class Gesture_Touch : MonoBehaviour
{
    [SerializeField] protected GameObject FloorObject;
    [SerializeField] private LineRenderer gestureLineRenderer;
    [SerializeField] private HUDIndicator hudIndicator;
    private Vector3 worldCoordPoint = Vector3.zero;
    private int NumPoints = 0;
    /// <summary>
    /// Fixed 64-slot buffer reused across drags; NumPoints says how many slots hold the current
    /// stroke.
    /// </summary>
    private List<Vector3> Points = null;
    private List<Vector3> FmtPoints = null;

    private void OnEnable()
    {
        EasyTouch.On_SimpleTap += On_SimpleTap;
        EasyTouch.On_DoubleTap += On_DoubleTap;
        EasyTouch.On_DragStart += On_DragStart;
        EasyTouch.On_DragEnd += On_DragEnd;
        EasyTouch.On_Drag += On_Drag;
    }

    void OnDisable()
    {
        UnsubscribeEvent();
    }

    void OnDestroy()
    {
        UnsubscribeEvent();
    }

    void UnsubscribeEvent()
    {
        EasyTouch.On_SimpleTap -= On_SimpleTap;
        EasyTouch.On_DoubleTap -= On_DoubleTap;
        EasyTouch.On_DragStart -= On_DragStart;
        EasyTouch.On_DragEnd -= On_DragEnd;
        EasyTouch.On_Drag -= On_Drag;
    }

    void On_SwipeStart(Gesture gesture)
    {
        Debug.Log("On_SwipeStart = " + Time.time);
    }

    void On_DragStart(Gesture gesture)
    {
        AIController player = MonoSingleton<GameManager>.Instance.thisPlayer;
        if (0 < player.TeamAgentCount)
        {
            this.NumPoints = 0;
            this.worldCoordPoint = Vector3.zero;
            // Filled with 64 entries up front, because On_Drag writes through the indexer and the
            // indexer cannot grow a List.
            if (null == this.Points)
            {
                this.Points = new List<Vector3>();
                for (int t = 0; t < 64; t++)
                {
                    this.Points.Add(Vector3.zero);
                }
            }
        }
    }

    void On_DragEnd(Gesture gesture)
    {
        AIController player = MonoSingleton<GameManager>.Instance.thisPlayer;
        if (6 <= this.NumPoints && 0 < player.TeamAgentCount)
        {
            this.doFormationPoints(this.Points, this.NumPoints);
        }

        // Cleared on every release, recognised or not, so the drawn stroke disappears.
        this.gestureLineRenderer.numPositions = 0;
    }

    void On_Drag(Gesture gesture)
    {
        AIController player = MonoSingleton<GameManager>.Instance.thisPlayer;
        if (0 < player.TeamAgentCount)
        {
            // Points after the 64th are dropped, so a long stroke keeps only its start.
            if (64 > this.NumPoints)
            {
                Vector3 pos = WorldCoordinateForGesturePoint(gesture.position);
                pos.y = 0.5f;
                this.Points[this.NumPoints] = pos;
                // NumPoints is bumped inside the argument, so the renderer's count includes the
                // point just stored.
                this.doCapturePoints(this.Points, this.NumPoints += 1);
            }
        }
    }

    void On_SimpleTap(Gesture gesture)
    {
        if (!MonoSingleton<GameManager>.Instance.thisPlayer.IsPauseAI)
        {
            // Anything other than the floor is checked for a bubble; a tapped floor moves the
            // player. Nothing happens while the player's AI is paused.
            if (FloorObject != gesture.pickedObject)
            {
                DroppedPickup_Bubble a = (null != gesture.pickedObject) ? gesture.pickedObject.GetComponent<DroppedPickup_Bubble>() : null;
                if (null != a && !a.HasHidden)
                {
                    MonoSingleton<GameManager>.Instance.thisPlayer.CaptureSoldier(a);
                }
            }
            else
            {
                Vector3 pos = WorldCoordinateForGesturePoint(gesture.position);
                pos.y = 0.5f;
                doMoveToPosition(pos);
            }
        }
    }

    void On_DoubleTap(Gesture gesture)
    {
    }

    void doMoveToPosition(Vector3 destPos)
    {
        this.hudIndicator.transform.position = destPos;
        this.hudIndicator.DoStart();
        MonoSingleton<GameManager>.Instance.thisPlayer.MoveToDestination(destPos);
    }

    void doFormationPoints(List<Vector3> points, int nums)
    {
        List<Vector2> gestureList = new List<Vector2>();

        // Only x and z are kept, so the recogniser sees the stroke as a flat 2D shape.
        for (int t = 0; t < nums; t++)
        {
            Vector3 pos = points[t];
            Vector2 v2 = new Vector2(pos.x, pos.z);
            gestureList.Add(v2);
        }
        Gesture_Recognize gesture = new Gesture_Recognize(gestureList, -1, string.Empty);
        List<Vector2> points2L = gesture.Resample(64);
        gesture.Normalize();
        Gesture_Recognize.Result r = gesture.Recognize(Gesture_Library.Instance, false);
        Debug.Log(r.ToString());
        // A negative ID means no library match. The resampled stroke is rebased to start at the
        // origin and passed as a path, with the first point as anchor. Example: first point (3, 7)
        // and a later point (5, 9) give the offset (2, 0.5, 2).
        if (0 > r.ID)
        {
            List<Vector3> points3L = new List<Vector3>();
            Vector2 v1st = points2L[0];
            for (int t = 0; t < points2L.Count; t++)
            {
                Vector2 point = (points2L[t] - v1st);
                points3L.Add(new Vector3(point.x, 0.5f, point.y));
            }

            MonoSingleton<GameManager>.Instance.thisPlayer.SetFormation(EFORMATION.GESTURE, false);
            MonoSingleton<GameManager>.Instance.thisPlayer.GestureToDestination(points3L, new Vector3(v1st.x, 0.5f, v1st.y));
        }
        else
        {
            // Library IDs are cast straight to EFORMATION, so they must line up with its values.
            // The player is sent to the centre of the raw stroke's bounding box.
            Rect prect = MathUtility.GetBoundingRect(points, nums);
            Vector2 center = prect.center;

            MonoSingleton<GameManager>.Instance.thisPlayer.SetFormation((EFORMATION)r.ID, true);
            MonoSingleton<GameManager>.Instance.thisPlayer.MoveToDestination(new Vector3(center.x, 0.5f, center.y));
        }

        // Collects garbage only when the frame count happens to be a multiple of 30.
        if (0 == Time.frameCount % 30)
        {
            System.GC.Collect();
        }
    }

    void doCapturePoints(List<Vector3> points, int nums)
    {
        this.gestureLineRenderer.numPositions = nums;
        for (int t = 0; t < nums; t++)
        {
            Vector3 point = points[t];

            this.gestureLineRenderer.SetPosition(t, point);
        }
    }

    Vector3 WorldCoordinateForGesturePoint(Vector2 gesturePoint)
    {
        this.worldCoordPoint.x = gesturePoint.x;
        this.worldCoordPoint.y = gesturePoint.y;
        // For ScreenToWorldPoint, z is the distance from the camera, so points land 6 units in
        // front of the main camera. Callers then force y to 0.5.
        this.worldCoordPoint.z = 6.0f;

        return Camera.main.ScreenToWorldPoint(this.worldCoordPoint);
    }
}
