/*
 * Animates a dropped ball. After a delay, Drop shows the effect and runs a bounce coroutine on
 * height and a move coroutine on the horizontal plane at the same time. Both write nowPosition,
 * which FixedUpdate copies onto the transform. Clearance pulls the ball toward a point before
 * hiding it, and Evaporate hides it at once. SetEffectObject must run before the drop delay ends.
 */
using UnityEngine;
using System.Collections;

public class FaintBallComponent : MonoBehaviour
{
    public bool IsActive { get; private set; }
    //ボールがぴょんぴょん跳ねる回数の最大値
    private static readonly byte MaxBound = 3;
    //ドロップにかかる時間[s]
    private static readonly float DropActionTime = 0.5f;
    //吸い込まれるまでにかかる時間[s]
    private static readonly float ClearanceActionTime = 0.5f;
    //実際に撤去されるまでにかかる時間[s]
    private static readonly float ClearanceHideTime = ClearanceActionTime * 0.9f;
    //重力加速度による落下速度の増加値[m/s]
    private static readonly float gravity = 29.41995f;

    private GameObject ballEffect;
    private Vector2 xzDirection;
    private Vector3 nowPosition;
    private float movedDistance;
    private float fallSpeed;
    private float dropSpeedPerSecond;
    private Vector3 targetPosition;

    public void SetEffectObject(GameObject obj)
    {
        ballEffect = obj;
        ballEffect.transform.SetParentAndReset(transform);
        ballEffect.SetActive(false);
    }

    void FixedUpdate()
    {
        transform.position = nowPosition;
    }

    public void Drop(Vector3 startPosition, Vector3 localTargetPosition, float delayTime)
    {
        transform.position = startPosition;
        targetPosition = startPosition + localTargetPosition;
        nowPosition = startPosition;

        //移動距離[m]。xがx方向の移動距離、yがz方向の移動距離
        Vector3 length = localTargetPosition;
        length.y = 0.0f;
        // Only the horizontal distance drives movement, so a target offset of (3, 5, 4) gives 5 m
        // whatever its height.
        movedDistance = length.magnitude;

        //ドロップ中の、xz成分における1秒あたりの移動距離[m/s]
        dropSpeedPerSecond = movedDistance / DropActionTime;

        length.Normalize();
        xzDirection.x = length.x;
        xzDirection.y = length.z;
        fallSpeed = 0.0f;
        IsActive = true;

        StartCoroutine(DropAction(delayTime));
    }

    private IEnumerator DropAction(float delayTime)
    {
        //着弾までかかる時間分待機する
        yield return new WaitForSeconds(delayTime);
        //着弾したら点火する
        ballEffect.SetActive(true);
        //着弾して動作開始！
        StartCoroutine(BoundAction());
        StartCoroutine(MoveAction());
    }

    private IEnumerator BoundAction()
    {
        //ぴょんぴょん跳ねる回数
        byte boundCount;
        for (boundCount = 0; boundCount < MaxBound; )
        {
            // Starting from zero speed, the ball falls from the start height. When it passes below
            // y = 0 it rebounds at 30% of its speed, so -6 m/s becomes 1.8 m/s, and the loop ends
            // after the third ground hit.
            fallSpeed -= gravity * Time.fixedDeltaTime;
            nowPosition.y += fallSpeed * Time.fixedDeltaTime;

            if (nowPosition.y < 0.0f)
            {
                fallSpeed = -fallSpeed * 0.3f;
                nowPosition.y = 0.0f;
                boundCount++;
            }

            yield return new WaitForFixedUpdate();
        }

        //回数を消化したら、座標のy値を0に固定しておく
        nowPosition.y = 0.0f;
        yield break;
    }

    private IEnumerator MoveAction()
    {
        float offset;
        Vector2 moveVector;

        // With 5 m over 0.5 s the speed is 10 m/s, so a 0.02 s step moves 0.2 m and about 25 steps
        // use up movedDistance. A zero distance skips the loop.
        while (0.0f < movedDistance)
        {
            //今回フレーム中に移動すると決めた移動距離[m]
            offset = dropSpeedPerSecond * Time.fixedDeltaTime;
            movedDistance -= offset;

            //フレーム中に移動するベクトル
            moveVector = xzDirection * offset;
            nowPosition.x += moveVector.x;
            nowPosition.z += moveVector.y;

            yield return new WaitForFixedUpdate();
        }

        //座標をキャストしておく
        nowPosition.x = targetPosition.x;
        nowPosition.z = targetPosition.z;
        yield break;
    }

    public void Clearance(Vector3 targetPosition)
    {
        // Stopping all coroutines also cancels a pending drop delay, bouncing and moving, so from
        // here on only the pull drives nowPosition.
        StopAllCoroutines();
        StartCoroutine(ClearanceAction(targetPosition));
    }

    private IEnumerator ClearanceAction(Vector3 targetPosition)
    {
        Vector3 moveVector = targetPosition - transform.position;
        //moveVectorのmagnitudeはトータルの移動距離なのでfloatに詰めて送る
        float moveSpeedPerSecond = moveVector.magnitude / ClearanceActionTime;
        //吸引していた時間を記録しておく
        float nowTime = 0.0f;
        moveVector.Normalize();

        //吸引中に毎フレーム移動させる
        while (nowTime < ClearanceHideTime)
        {
            // Movement stops at 0.45 s of the 0.5 s the speed is based on, so the ball covers
            // about 90% of the distance before it is hidden.
            nowTime += Time.deltaTime;
            nowPosition += moveVector * (moveSpeedPerSecond * Time.fixedDeltaTime);
            yield return new WaitForFixedUpdate();
        }

        ballEffect.SetActive(false);
        IsActive = false;
        yield break;
    }

    public void Evaporate()
    {
        ballEffect.SetActive(false);
        IsActive = false;
    }
}
