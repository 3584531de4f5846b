/*
 * Lets an NGUI widget be dragged across a plane and then moves it toward the dragged point.
 * OnPress captures the touch and builds a plane through the hit point. OnDrag raycasts each
 * pointer position onto that plane and adds the movement to targetPos. Move, run from the loop
 * chosen by moveType, steps the transform toward targetPos.
 */
using UnityEngine;

public class SWPSDrag : MonoBehaviour
{
  public UIPanel    panel;
  public enum MoveType  { Update, LateUpdate, FixedUpdate };
  public MoveType   moveType      = MoveType.Update;
  /// <summary>
  /// Scales the drag offset along the object's local axes; the default z of zero stops movement
  /// along its local z.
  /// </summary>
  public Vector3    scale         = new Vector3(1f, 1f, 0f);
  public float      moveSpeed     = 1f;

  /// <summary>
  /// Only the touch that started the press can drag or release; other touches are ignored while
  /// isPressed is true.
  /// </summary>
  public int        touchId;

  public bool       dragStarted;
  public bool       isPressed     = false;

  public Vector3    targetPos;
  public Vector3    lastPos;
  public Plane      plane;
  
  private Vector3   nextPos;

  void OnPress (bool pressed)
  {
    if (!this.enabled)  return;
    if (pressed)
    {
      if (!isPressed)
      {
        touchId           = UICamera.currentTouchID;
        isPressed         = true;
        dragStarted       = false;
        
        Transform trans   = UICamera.currentCamera.transform;
        // The plane faces the panel's back direction and passes through the point the press ray
        // hit, so drag points stay in the panel's plane.
        plane             = new Plane(panel.cachedTransform.rotation * Vector3.back, UICamera.lastHit.point);

        targetPos         = this.transform.position;
      }
    }
    else if (isPressed && touchId == UICamera.currentTouchID)
    {
      isPressed = false;
    }
  }

  void OnDrag (Vector2 delta)
  {
        
    if (isPressed && touchId == UICamera.currentTouchID && enabled && NGUITools.GetActive(gameObject))
    {
      UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;
      Ray   ray         = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
      float dist        = 0f;

      // A ray parallel to the plane or pointing away from it gets no hit, and that drag event is
      // dropped.
      if (!plane.Raycast(ray, out dist))  return;
      
      Vector3 currentPos = ray.GetPoint(dist);
      Vector3 offset     = currentPos - lastPos;
      lastPos            = currentPos;

      // lastPos still holds the previous drag's last point, so the first offset is discarded to
      // avoid a jump.
      if (!dragStarted)
      {
        dragStarted   = true;
        offset        = Vector3.zero;
      }

      Transform t = transform;

      // Adjust the position to be local coordinates
      
      if (offset.x != 0f || offset.y != 0f)
      {
        offset = t.InverseTransformDirection(offset);
        offset.Scale(scale);
        offset = t.TransformDirection(offset);
      }

      // Adjust the position
      targetPos  += offset;
    } 
  }

  void Move()
  {
    // The object stays put until the first drag. dragStarted is cleared only by the next press, so
    // the object keeps moving toward targetPos after release.
    if (dragStarted == false) return;
    float factor  = ((Time.time - Time.fixedTime) / Time.fixedDeltaTime);
    transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime);
  }
  
  void Awake ()
  {
    panel = NGUITools.FindInParents<UIPanel>(gameObject);
  }

  void FixedUpdate ()
  {
    if (moveType != MoveType.FixedUpdate) return;

    // moveType picks which loop moves the object. Each step moves at most Time.deltaTime world
    // units.
    Move();
  }

  void Update ()
  {
    if (moveType != MoveType.Update) return;

    Move();
  }

  void LateUpdate ()
  {
    if (moveType != MoveType.LateUpdate) return;

    Move();
  }

  void OnDrawGizmos ()
  {
    Gizmos.matrix     = transform.localToWorldMatrix;
    Gizmos.color      = Color.magenta;

    if (Application.isPlaying)
    {
      // Gizmos.matrix is local-to-world, so targetPos is converted to local space before drawing.
      Gizmos.DrawSphere(transform.InverseTransformPoint(targetPos), 10f);
    }
    else
    {
      // The object's own position is the origin of its local space.
      Gizmos.DrawSphere(Vector3.zero, 10f);
    }
  }
}
