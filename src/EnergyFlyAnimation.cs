/*
 * Tweens the object to a target along a bowed Bezier path over 0.5 seconds, then runs the
 * callback.
 */
using System;
using UnityEngine;

public class EnergyFlyAnimation : MonoBehaviour
{
    public void StartFly(Vector3 targetPosition, Action arrivedCallback)
    {
        var startPosition = transform.position;
        var direction = (targetPosition - startPosition).normalized;
        // Both control points sit 2 units in from the ends and are shifted sideways along this
        // cross product, which bows the path.
        var offsetX = Vector3.Cross(direction, Vector3.forward);
        var p1 = startPosition + direction * 2;
        var p2 = p1 + offsetX;
        p1 = targetPosition - direction * 2;
        var p3 = p1 + offsetX;
        LTBezierPath ltbPath = new LTBezierPath(new Vector3[] { startPosition,p3,p2, targetPosition });
        LeanTween.move(this.gameObject, ltbPath, .5f).setOnComplete(arrivedCallback);
    }
}
