// Stand-in for EasyTouch 5 (HedgehogTeam): static gesture events carrying a Gesture with the screen
// position and the object picked under it by a ray from Camera.main. The host raises the gestures.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        public Vector2 position;
        public GameObject pickedObject;
    }

    public class EasyTouch
    {
        public delegate void SimpleTapHandler(Gesture gesture);
        public delegate void DoubleTapHandler(Gesture gesture);
        public delegate void DragStartHandler(Gesture gesture);
        public delegate void DragHandler(Gesture gesture);
        public delegate void DragEndHandler(Gesture gesture);

        public static event SimpleTapHandler On_SimpleTap;
        public static event DoubleTapHandler On_DoubleTap;
        public static event DragStartHandler On_DragStart;
        public static event DragHandler On_Drag;
        public static event DragEndHandler On_DragEnd;

        static int pickableLayers = -1;

        public static void Set3DPickableLayer(LayerMask mask) { pickableLayers = mask; }

        static Gesture Make(Vector2 position)
        {
            Gesture g = new Gesture { position = position };
            RaycastHit hit;
            Camera cam = Camera.main;
            if (null != cam && Physics.Raycast(cam.ScreenPointToRay(position), out hit, float.PositiveInfinity, pickableLayers))
            {
                g.pickedObject = hit.collider.gameObject;
            }
            return g;
        }

        /// <summary>
        /// In this stub, gestures come only from these Raise calls, while EasyTouch reads touch
        /// input itself. Nothing here raises On_DoubleTap.
        /// </summary>
        public static void RaiseSimpleTap(Vector2 position) { if (On_SimpleTap != null) On_SimpleTap(Make(position)); }
        public static void RaiseDragStart(Vector2 position) { if (On_DragStart != null) On_DragStart(Make(position)); }
        public static void RaiseDrag(Vector2 position) { if (On_Drag != null) On_Drag(Make(position)); }
        public static void RaiseDragEnd(Vector2 position) { if (On_DragEnd != null) On_DragEnd(Make(position)); }
    }
}
