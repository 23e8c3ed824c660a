/*
 * Flies the object in two LeanTween legs while RootAnimation plays: 0.25 seconds to a lift point
 * above the start, then 0.4 seconds to the target.
 */
using System;
using UnityEngine;

public class RedPacketFlyAnimation : MonoBehaviour
{
    public Animation RootAnimation;

    public void StartFly(Vector3 targetPosition, Action arrivedCallback)
    {
        //沿着一个起点终点固定的贝塞尔曲线飞行
        var startPosition = transform.position;
        Vector3 offset = startPosition - targetPosition;
        // For example, with an offset of (5, -2), subX is 2 and stays within 0..3, while addY is
        // 3.5 + 1 = 4.5, which is clamped to 3.
        float subX = Mathf.Clamp(offset.x * 0.4f, 0, 3);
        float addY = Mathf.Clamp(3.5f - offset.y * 0.5f, 1.5f, 3);
        Vector3 endPos = new Vector3(startPosition.x - subX, startPosition.y + addY, startPosition.z);

        LeanTween.moveX(gameObject, endPos.x, 0.25f);
        LeanTween.moveY(gameObject, endPos.y, 0.25f).setEaseOutQuad().setOnComplete(() =>             
        {
            LeanTween.moveX(gameObject, targetPosition.x, 0.4f).setOnComplete(arrivedCallback);
            LeanTween.moveY(gameObject, targetPosition.y, 0.4f).setEaseInQuad();
        });
        RootAnimation.Play();
    }
}
